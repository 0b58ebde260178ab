// Stand-in for the POS host: hands in its log and loads the plug-in only behind the licence check.
using System;
using System.Reflection;
using Plugin;
using Resto.Front.Api;
using Resto.Front.Api.Attributes;

namespace Host
{
    public static class Program
    {
        public static void Main()
        {
            PluginContext.Log = new ConsoleLog();

            var moduleId = typeof(EntryPoint).GetCustomAttribute<PluginLicenseModuleIdAttribute>().ModuleId;
            if (!LicenseServer.IsGranted(moduleId))
            {
                PluginContext.Log.Error($"Licence refused for module {moduleId}; the plug-in is not loaded.");
                return;
            }

            using (new EntryPoint())
            {
                Console.ReadLine();
            }
        }
    }

    // Stand-in for the host's licence server: it refuses every module.
    public static class LicenseServer
    {
        public static bool IsGranted(int moduleId)
        {
            return false;
        }
    }

    public sealed class ConsoleLog : ILog
    {
        public void Info(string message)
        {
            Console.WriteLine($"INFO {message}");
        }

        public void Warn(string message)
        {
            Console.WriteLine($"WARN {message}");
        }

        public void Error(string message)
        {
            Console.WriteLine($"ERROR {message}");
        }

        public void Error(string message, Exception exception)
        {
            Console.WriteLine($"ERROR {message} {exception}");
        }
    }
}
