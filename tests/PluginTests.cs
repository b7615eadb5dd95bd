/*
 * Drives EntryPoint as the host would. Each test instance installs itself as the host log,
 * operations and notification services in PluginContext, pushes orders through its own Subject,
 * and asserts on the text lines its ILog methods record. xUnit creates a new instance for each
 * test, so every test gets a fresh entries list. Turning off parallel runs keeps two instances
 * from overwriting the shared static context at once. The last test instead builds its own Serilog
 * logger with IikoSink and checks how each level reaches the host log.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reactive.Subjects;
using Plugin;
using Plugin.Extension;
using Resto.Front.Api;
using Serilog;
using Xunit;

// The tests share the host context, Serilog's Log.Logger, the Sentry SDK and Main.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test is the host: it records what the plugin writes to the host log.
public class PluginTests : ILog, IOperationService, INotificationService
{
    private readonly List<string> entries = new();
    private readonly Subject<Order> orders = new();
    /// <summary>
    /// When set, GetHostTerminal throws, which drives the start-failure path.
    /// </summary>
    private bool terminalFails;

    public PluginTests()
    {
        PluginContext.Log = this;
        PluginContext.Operations = this;
        PluginContext.Notifications = this;
    }

    public IObservable<Order> OrderChanged => orders;

    public Terminal GetHostTerminal() => terminalFails
        ? throw new InvalidOperationException("no terminal")
        : new Terminal { Id = Guid.NewGuid(), Name = "Till" };

    public Restaurant GetHostRestaurant() => new() { Name = "Cafe", DepartmentCode = "D1" };

    /// <summary>
    /// Every entry is the level word, a space, then the text, so assertions compare plain strings.
    /// </summary>
    void ILog.Info(string message) => entries.Add("Info " + message);

    void ILog.Warn(string message) => entries.Add("Warn " + message);

    void ILog.Error(string message) => entries.Add("Error " + message);

    void ILog.Error(string message, Exception exception) => entries.Add($"Error {message} {exception.Message}");

    [Fact]
    public void StartLogsOrderChangesUntilStopped()
    {
        var plugin = new EntryPoint();
        orders.OnNext(new Order { Number = 7 });
        orders.OnNext(new Order { Number = 8 });
        // Stop only clears Main's running flag while the subscription stays, so order 9 still
        // reaches the handler but is not logged.
        Plugin.Ixtano.Main.Stop();
        orders.OnNext(new Order { Number = 9 });
        plugin.Dispose();

        Assert.Contains("Warn Start project:\"iiko-ixtano\", version:\"0.5.8\", env:\"dev\"", entries);
        Assert.Contains("Info Order changed: 7", entries);
        Assert.Contains("Info Order changed: 8", entries);
        Assert.DoesNotContain("Info Order changed: 9", entries);
        // Disposing the plugin must write the final entry.
        Assert.Equal("Info Plugin stopped.", entries[^1]);
    }

    [Fact]
    public void StartFailureGoesToHostLog()
    {
        terminalFails = true;
        var plugin = new EntryPoint();
        plugin.Dispose();

        Assert.Contains("Error no terminal no terminal", entries);
        Assert.Equal("Info Plugin stopped.", entries[^1]);
    }

    [Fact]
    public void SinkMapsLevelsToHostLog()
    {
        var logger = new LoggerConfiguration()
            .WriteTo.IikoSink(CultureInfo.GetCultureInfo("de-DE"))
            .CreateLogger();

        // With de-DE formatting, 1.5 renders as "1,5", and the exception message follows the
        // rendered text.
        logger.Error(new Exception("boom"), "failed at {Value}", 1.5);
        logger.Error("error");
        logger.Information("info");
        // Fatal reaches the host as Error, since ILog has no higher level.
        logger.Fatal(new Exception("crash"), "fatal");
        logger.Warning("warn");

        // Comparing the whole list checks the order of the calls and that nothing else was
        // written; no EntryPoint is created in this test.
        Assert.Equal(new[] { "Error failed at 1,5 boom", "Error error", "Info info", "Error fatal crash", "Warn warn" }, entries);
    }
}
