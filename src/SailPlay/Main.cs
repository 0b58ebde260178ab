/*
 * Logs the SailPlay integration's start and stop through Serilog's static logger, with project,
 * version, environment and the host terminal's name on start. Run reads the terminal through
 * PluginContext.Operations, which stays null until PluginContext.Initialize has run.
 */
using System;
using System.Collections.Generic;
using Serilog;

namespace Plugin.SailPlay
{
    public static class Main
    {
        /// <summary>
        /// What the integration opens and must release at unload goes onto subscriptions.
        /// </summary>
        public static void Run(Stack<IDisposable> subscriptions, string projectName, string releaseType,
            string releaseVersion)
        {
            // A host exception here is not caught and goes to Run's caller; a null terminal is
            // allowed, and the terminal?.Name below then logs a null name.
            var terminal = PluginContext.Operations.GetHostTerminal();
            Log.Information(
                "SailPlay started: project:{ProjectName}, version:{ReleaseVersion}, env:{ReleaseType}, terminal:{TerminalName}",
                projectName,
                releaseVersion,
                releaseType,
                terminal?.Name
            );
        }

        public static void Stop()
        {
            Log.Information("SailPlay stopped.");
        }
    }
}
