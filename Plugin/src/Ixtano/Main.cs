using System;
using System.Collections.Generic;
using Serilog;

namespace Plugin.Ixtano
{
    /// <summary>
    /// The module that EntryPoint starts and stops: it logs each order change the host reports.
    /// </summary>
    public static class Main
    {
        private static bool running;

        public static void Run(Stack<IDisposable> subscriptions)
        {
            running = true;
            subscriptions.Push(PluginContext.Notifications.OrderChanged.Subscribe(order =>
            {
                if (running)
                    Log.Information("Order changed: {OrderNumber}", order.Number);
            }));
        }

        public static void Stop()
        {
            running = false;
        }
    }
}
