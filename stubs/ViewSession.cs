// Stand-in for the view-session library that hosts the plugin's windows on the terminal; its UI
// is not rebuilt.
using Serilog;

namespace Awesome.Iiko.ViewSession
{
    public static class ViewSession
    {
        public static void Initialize() => Log.Information("View session started");

        public static void Shutdown() => Log.Information("View session stopped");
    }
}
