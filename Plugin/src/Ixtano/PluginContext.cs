using Resto.Front.Api;

namespace Plugin.Ixtano
{
    /// <summary>
    /// The host services that the module uses, taken from the host when the plugin starts.
    /// </summary>
    public static class PluginContext
    {
        public static INotificationService Notifications { get; private set; }

        public static void Initialize()
        {
            Notifications = Resto.Front.Api.PluginContext.Notifications;
        }
    }
}
