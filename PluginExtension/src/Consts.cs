/*
 * Compile-time constants shared across the plugin. Being C# const values, they are copied into
 * each assembly that reads them at build time, so changing one requires rebuilding those
 * assemblies.
 */
namespace Plugin.Extension;

public static class Consts
{
    public const int PluginLicenseModuleId = 21016318;

    public const string IikoUserPin = "YOUR_IIKO_USER_PIN";

    public const string SentryDsn = "https://YOUR_SENTRY_KEY@sentry.braleria.example/49";

    public const string ElkUrl = "https://crm4rest.elk.braleria.example";

    public const string ReleaseVersion = "0.5.8";

    public const string ReleaseType = "dev";

    public const string ProjectName = "iiko-ixtano";

    public const string SourceName = "plugin";

    public const string PluginName = "IxtanoPlugin";
}
