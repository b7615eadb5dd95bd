/*
 * Adds an extension so Serilog setup can attach IikoSink through configuration.WriteTo.IikoSink(),
 * returning the LoggerConfiguration for further chaining.
 */
namespace Plugin.Extension;

using System;
using LogEventSinks;
using Serilog;
using Serilog.Configuration;
using Serilog.Core;
using Serilog.Events;

public static class LoggerSinkConfigurationExtensions
{
    public static LoggerConfiguration IikoSink(
        this LoggerSinkConfiguration loggerConfiguration,
        IFormatProvider? formatProvider = null
    )
    {
        return loggerConfiguration.Sink(new IikoSink(formatProvider));
    }
}
