using Resto.Front.Api;

namespace Plugin.SailPlay
{
    public static class PluginContext
    {
        // The integration's one way to the host.
        public static IOperationService Operations { get; private set; }

        public static void Initialize()
        {
            Operations = Resto.Front.Api.PluginContext.Operations;
        }
    }
}
