/*
 * Starts the plugin when the host constructs it and tears it down in Dispose. Startup builds a
 * Serilog logger that writes to Sentry and to the host's sink, initializes the plugin context and
 * the view session, and then lets the main module push its disposables onto a shared stack.
 * Dispose reverses this order: it stops the main module, pops and disposes each subscription,
 * shuts down the view session and flushes the logger. Each step catches its own exceptions and
 * writes them to the host log, so one failure does not block the later steps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Awesome.Iiko.ViewSession;
using Plugin.Ixtano;
using Serilog;
using Plugin.Extension;
using Resto.Front.Api;
using Resto.Front.Api.Attributes;
using Sentry.Serilog;

namespace Plugin
{
    /// <summary>
    /// This is an entry point of IikoFront plugin
    /// </summary>
    /// <remarks>IMPORTANT! Pay attention that Dispose() method
    /// of this class plays critically important role.
    /// </remarks>
    [PluginLicenseModuleId(21016318)]
    public sealed class EntryPoint : IFrontPlugin
    {
        /// <summary>
        /// Main.Run pushes its subscriptions here, and Dispose pops them, so the last one
        /// registered is released first.
        /// </summary>
        private readonly Stack<IDisposable> subscriptions;

        public EntryPoint()
        {
            subscriptions = new Stack<IDisposable>();

            // Any startup exception is caught and written to the host log, so construction never
            // throws. Steps after the failing one are skipped, but Dispose still releases whatever
            // was already pushed.
            try
            {
                InitializeComponents();
                ViewSession.Initialize();
                Plugin.Ixtano.Main.Run(subscriptions);
                // Logged at Warning so that it passes the Sentry minimum event level below and is
                // sent as an event, not kept only as a breadcrumb.
                Log.Warning("Start project:{ProjectName}, version:{ReleaseVersion}, env:{ReleaseType}", "iiko-ixtano", "0.5.8", "dev");
            }
            catch (Exception e)
            {
                Resto.Front.Api.PluginContext.Log.Error(e.Message, e);
            }
        }

        private void InitializeComponents()
        {
            // The logger is built first so that the initialization steps after it can log through
            // it.
            InitializeLogger();
            Ixtano.PluginContext.Initialize();
        }

        private static void InitializeLogger()
        {
            Log.Logger = new LoggerConfiguration()
                .Enrich.WithProperty("ProjectName", "iiko-ixtano", destructureObjects: false)
                .Enrich.WithProperty("SourceName", "plugin", destructureObjects: false)
                .Enrich.WithProperty("ReleaseVersion", "0.5.8", destructureObjects: false)
                .Enrich.WithProperty("ReleaseType", "dev", destructureObjects: false)
                .WriteTo.Sentry(item =>
                {
                    item.Dsn = "https://<sentry-key>@sentry.example/49";
                    item.SendDefaultPii = true;
                    item.StackTraceMode = global::Sentry.StackTraceMode.Enhanced;
                    item.MaxBreadcrumbs = 300;
                    item.Environment = "dev";
                    item.Release = "0.5.8";
                    item.MinimumBreadcrumbLevel = Serilog.Events.LogEventLevel.Information;
                    // Entries at Information or above are kept as breadcrumbs, and only Warning or
                    // above are sent as Sentry events.
                    item.MinimumEventLevel = Serilog.Events.LogEventLevel.Warning;
                    item.DefaultTags.Add("ProjectName", "iiko-ixtano");
                    item.DefaultTags.Add("SourceName", "plugin");
                    item.DefaultTags.Add("ReleaseVersion", "0.5.8");
                    item.DefaultTags.Add("ReleaseType", "dev");
                    // These tags are read from the host once, when the logger is created, and stay
                    // fixed for the logger's lifetime.
                    AddIikoTags(item);

                }).WriteTo.IikoSink()
                .CreateLogger();
        }

        private static void AddIikoTags(SentrySerilogOptions item)
        {

            // This needs the host's plugin context to be usable already, because the logger is
            // configured inside the constructor.
            var terminal = Resto.Front.Api.PluginContext.Operations.GetHostTerminal();
            item.DefaultTags.Add("TerminalId", terminal.Id.ToString());
            item.DefaultTags.Add("TerminalName", terminal.Name);

            var rest = Resto.Front.Api.PluginContext.Operations.GetHostRestaurant();
            item.DefaultTags.Add("RestaurantName", rest.Name);
            item.DefaultTags.Add("DepartmentCode", rest.DepartmentCode);
        }

        public void Dispose()
        {
            try
            {
                // Runs before the subscriptions are disposed, so the main module stops while its
                // registrations still exist.
                Plugin.Ixtano.Main.Stop();
            }
            catch (InvalidComObjectException)
            {
                // Жалко, но приходится подавлять.
                // Проблема у Resto.Front.Api V6 при выгрузке плагина, когда он 100% использовал Resto.Front.Api (хотя кажется Dispose() вызывается корректно).
                // На V7 выгружаются нормально.
            }
            catch (Exception e)
            {
                Resto.Front.Api.PluginContext.Log.Error(e.Message, e);
            }


            while (subscriptions.Any())
            {
                try
                {
                    // Pop runs before Dispose, so a subscription whose Dispose throws is still
                    // removed and the loop always ends.
                    subscriptions.Pop().Dispose();
                }
                catch (InvalidComObjectException)
                {
                    // Жалко, но приходится подавлять.
                    // Проблема у Resto.Front.Api V6 при выгрузке плагина, когда он 100% использовал Resto.Front.Api (хотя кажется Dispose() вызывается корректно).
                    // На V7 выгружаются нормально.
                }
                catch (Exception e)
                {
                    Resto.Front.Api.PluginContext.Log.Error(e.Message, e);
                }
            }

            try
            {
                ViewSession.Shutdown();
            }
            catch (Exception e)
            {
                Resto.Front.Api.PluginContext.Log.Error(e.Message, e);
            }

            // Flushed last so that entries logged during teardown are delivered. The final message
            // goes only to the host log because the Serilog logger is already closed.
            Log.CloseAndFlush();
            Resto.Front.Api.PluginContext.Log.Info("Plugin stopped.");
        }
    }
}
