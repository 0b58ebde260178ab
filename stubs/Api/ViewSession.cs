// Stand-in for the Awesome.Iiko.ViewSession library (the host's screen sessions): a no-op that lets EntryPoint run.
namespace Awesome.Iiko.ViewSession
{
    public static class ViewSession
    {
        public static void Initialize()
        {
        }

        public static void Shutdown()
        {
        }
    }
}
