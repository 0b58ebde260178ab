/*
 * Compile-time constants for the plugin: the license module id, logging endpoints, and the
 * project, source and release values that the logger attaches to its events.
 */
namespace Plugin
{
    public static class Consts
    {
        public const int PluginLicenseModuleId = 21016318;
        public const string SentryDsn = "https://SENTRY_PUBLIC_KEY@sentry.example/15";
        public const string ElkUrl = "https://logs.elk.example";

        public const string ReleaseVersion = "10.12.54";
        public const string ReleaseType = "dev";
        public const string ProjectName = "iiko-sailplay";
        public const string SourceName = "plugin";

        public const string PluginName = "Plugin.SailPlayPlugin";
    }
}
