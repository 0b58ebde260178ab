/*
 * Checks the plug-in's start and unload against test doubles of the host. Most tests put a
 * RecordingLog and a HostOperations into PluginContext, construct EntryPoint, and assert on the
 * recorded entries, their order and what reaches Sentry. The last test builds a bare Serilog
 * logger to check IikoSink's level mapping on its own. The host context and Serilog's logger are
 * static and outlive each test, so every test sets the context it relies on afresh.
 */
using System;
using Plugin.Extensions;
using Resto.Front.Api;
using Sentry;
using Serilog;
using Xunit;

namespace Plugin.Tests
{
    // One class, so the tests run one at a time over the plug-in's static state.
    public class EntryPointTests
    {
        /// <summary>
        /// Compared whole through tuple equality, so the level, the exact text and a null exception
        /// must all match.
        /// </summary>
        private static readonly (string, string, Exception) StartWarning = ("Warn",
            $"Start project:\"{Consts.ProjectName}\", version:\"{Consts.ReleaseVersion}\", env:\"{Consts.ReleaseType}\"", null);

        /// <summary>
        /// xUnit builds a new class instance for each test, so every test starts with an empty log.
        /// </summary>
        private readonly RecordingLog log = new();

        /// <summary>
        /// Both static properties are set before the plug-in is constructed, replacing whatever an
        /// earlier test left. A non-null failure makes only GetHostTerminal throw.
        /// </summary>
        private EntryPoint Start(string terminalName, Exception failure = null)
        {
            PluginContext.Log = log;
            PluginContext.Operations = new HostOperations { Name = terminalName, Failure = failure };
            return new EntryPoint();
        }

        [Fact]
        public void Start_LogsIntegrationStartWithTerminalThenStartWarning()
        {
            using (Start("Bar 1"))
            {
                var started = log.Entries.FindIndex(e => e.Level == "Info" && e.Message.StartsWith("SailPlay started")
                    && e.Message.EndsWith("terminal:\"Bar 1\""));
                // The start line must exist and come before the warning. If the warning is
                // missing, IndexOf gives -1 and the upper bound becomes -2, so the range fails
                // even when the start line was found.
                Assert.InRange(started, 0, log.Entries.IndexOf(StartWarning) - 1);
                Assert.DoesNotContain(log.Entries, e => e.Level == "Error");
            }
        }

        [Fact]
        public void Start_WithoutTerminalGroupOrRestaurant_StillStarts()
        {
            // A null name makes HostOperations return null for the terminal, the terminals group
            // and the restaurant.
            using (Start(null))
            {
                Assert.DoesNotContain(log.Entries, e => e.Level == "Error");
                Assert.Contains(StartWarning, log.Entries);
            }
        }

        [Fact]
        public void Start_WhenHostThrows_LogsErrorAndThrowsNothing()
        {
            var failure = new InvalidOperationException("terminal unavailable");
            using (Start("Bar 1", failure))
            {
                // Exception compares by reference, so the error entry must carry this very
                // exception instance as well as its message.
                Assert.Contains(("Error", failure.Message, failure), log.Entries);
            }
        }

        [Fact]
        public void Dispose_StopsIntegrationThenLogsPluginStopped()
        {
            Start("Bar 1").Dispose();

            // The upper bound of Count - 2 keeps "SailPlay stopped." off the final entry, which
            // the next assertion reserves for "Plugin stopped.".
            Assert.InRange(log.Entries.FindIndex(e => e.Message == "SailPlay stopped."), 0, log.Entries.Count - 2);
            Assert.Equal(("Info", "Plugin stopped.", null), log.Entries[^1]);
            var count = log.Entries.Count;
            // After Dispose, the static Serilog logger must no longer reach the host log, so this
            // warning leaves the count unchanged.
            Log.Warning("after unload");
            Assert.Equal(count, log.Entries.Count);
        }

        [Fact]
        public void Start_SendsWarningsToSentryTaggedWithHost()
        {
            using (Start("Bar 1"))
            {
                SentryEvent captured = null;
                // The processor sees each captured event, so captured stays null until one is
                // raised.
                SentrySdk.ConfigureScope(scope => scope.AddEventProcessor(e =>
                {
                    captured = e;
                    return null; // observed, not sent
                }));

                Log.Information("breadcrumb only");
                // Information must not raise an event; the breadcrumb assertion below shows it was
                // still kept and attached to the warning's event.
                Assert.Null(captured);
                Log.Warning("drawer open");
                Assert.Equal("drawer open", captured.Message.Message);
                Assert.Equal("Bar 1", captured.Tags["TerminalName"]);
                Assert.Equal((Consts.ReleaseVersion, Consts.ReleaseType), (captured.Release, captured.Environment));
                Assert.Contains(captured.Breadcrumbs, b => b.Message == "breadcrumb only");
            }
        }

        [Fact]
        public void IikoSink_MapsSerilogLevelsOntoHostLog()
        {
            PluginContext.Log = log;
            var failure = new Exception("boom");
            // Disposing the logger at the end of the using block flushes it before the entries are
            // checked.
            using (var logger = new LoggerConfiguration().MinimumLevel.Verbose().WriteTo.IikoSink().CreateLogger())
            {
                logger.Error(failure, "e");
                logger.Error("e");
                logger.Information("i");
                logger.Verbose(failure, "v");
                logger.Debug("d");
                logger.Warning(failure, "w");
                logger.Fatal(failure, "f");
            }

            // Verbose, Debug and Warning all become Warn and drop the exception. Error and Fatal
            // keep it, and Information becomes Info. Entries appear in call order.
            Assert.Equal(new (string, string, Exception)[]
            {
                ("Error", "e", failure), ("Error", "e", null), ("Info", "i", null),
                ("Warn", "v", null), ("Warn", "d", null), ("Warn", "w", null), ("Error", "f", failure),
            }, log.Entries);
        }
    }
}
