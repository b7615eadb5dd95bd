/*
 * A Serilog sink that renders each event's message text and forwards it to the host's
 * PluginContext.Log, choosing Error, Info or Warn by the event level.
 */
namespace Plugin.Extension.LogEventSinks;

using System;
using Resto.Front.Api;
using Serilog.Core;
using Serilog.Events;

public class IikoSink : ILogEventSink
{
    private readonly IFormatProvider? _formatProvider;

    public IikoSink(IFormatProvider? formatProvider) => _formatProvider = formatProvider;

    public void Emit(LogEvent logEvent)
    {
        // Fills the template with the event's property values. The exception is not part of this
        // text, so it is passed separately below.
        var message = logEvent.RenderMessage(_formatProvider);

        // Error and Fatal go to the host's error log; Warning, Debug and Verbose fall through to Warn.
        if (logEvent.Level >= LogEventLevel.Error && logEvent.Exception is not null)
        {
            // Passing the exception as its own argument gives the host both the message and the
            // exception.
            PluginContext.Log.Error(message, logEvent.Exception);
            return;
        }

        if (logEvent.Level >= LogEventLevel.Error)
        {
            PluginContext.Log.Error(message);
            return;
        }

        if (logEvent.Level == LogEventLevel.Information)
        {
            PluginContext.Log.Info(message);
            return;
        }

        // Example: a Debug event ends up here and is written as a warning entry.
        PluginContext.Log.Warn(message);
    }
}
