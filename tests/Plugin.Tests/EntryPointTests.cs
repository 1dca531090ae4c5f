/*
 * These tests load the plug-in the way the host does: they set the host's PluginContext statics
 * and then construct EntryPoint. They collect the host log in a StringWriter and compare it line
 * by line. Parallel runs are disabled because the host context and Serilog.Log are process-wide
 * statics, which concurrent tests would overwrite.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Resto.Front.Api;
using Sentry;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Plugin.Tests
{
    public class EntryPointTests
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so each test gets its own log writer and
        /// notification source.
        /// </summary>
        private readonly StringWriter hostLog = new StringWriter();
        private readonly HostNotifications notifications = new HostNotifications();

        private static HostOperations HostObjects() => new HostOperations(
            new Terminal { Name = "Касса 1" }, new Terminal { Name = "Зал" }, new Restaurant { Name = "Кафе" });

        private EntryPoint Load(HostOperations operations)
        {
            // The host services are set before EntryPoint is constructed, because the plug-in
            // reads them while it is being created.
            PluginContext.Log = new HostLog(hostLog);
            PluginContext.Operations = operations;
            PluginContext.Notifications = notifications;
            return new EntryPoint();
        }

        /// <summary>
        /// RemoveEmptyEntries drops the empty string that comes after the final newline.
        /// </summary>
        private string[] Lines() => hostLog.ToString().Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries);

        [Fact]
        public void LoadFollowsOrdersUntilUnload()
        {
            var plugin = Load(HostObjects());
            notifications.RaiseOrderChanged(new Order { Number = 101 });
            notifications.RaiseOrderChanged(new Order { Number = 102 });
            plugin.Dispose();
            notifications.RaiseOrderChanged(new Order { Number = 103 });

            // String properties come out quoted because Serilog renders them that way. Order 103
            // is missing because it was raised after Dispose.
            Assert.Equal(new[]
            {
                $"INFO Loyalty module of \"{Consts.ProjectName}\" runs, version:\"{Consts.ReleaseVersion}\", env:\"{Consts.ReleaseType}\"",
                $"WARN Start project:\"{Consts.ProjectName}\", version:\"{Consts.ReleaseVersion}\", env:\"{Consts.ReleaseType}\"",
                "INFO Order 101 changed",
                "INFO Order 102 changed",
                "INFO Loyalty module stopped",
                "INFO Plugin stopped."
            }, Lines());
        }

        [Fact]
        public void FailedLoadGoesToHostLog()
        {
            // With null host operations the load throws, and the expected single ERROR line shows
            // that the failure reaches the host log instead of escaping the constructor.
            Load(null);

            Assert.Matches("^ERROR .* NullReferenceException: ", Assert.Single(Lines()));
        }

        [Fact]
        public void IikoSinkWritesEachLevel()
        {
            var plugin = Load(HostObjects());
            // Clears the startup lines, so only the five entries below are compared.
            hostLog.GetStringBuilder().Clear();
            Serilog.Log.Error(new InvalidOperationException("boom"), "error {Number}", 1);
            Serilog.Log.Error("error {Number}", 2);
            Serilog.Log.Information("info");
            Serilog.Log.Warning("warning");
            // Fatal appears as an ERROR line, as the last expected entry shows.
            Serilog.Log.Fatal(new InvalidOperationException("lost"), "fatal");

            Assert.Equal(new[]
            {
                "ERROR error 1 InvalidOperationException: boom",
                "ERROR error 2",
                "INFO info",
                "WARN warning",
                "ERROR fatal InvalidOperationException: lost"
            }, Lines());
            plugin.Dispose();
        }

        [Fact]
        public void WarningReachesSentryWithIikoTags()
        {
            var sentryEvent = CaptureWarning(HostObjects());
            Assert.Equal("Касса 1", sentryEvent.Tags["TerminalName"]);
            Assert.Equal("Зал", sentryEvent.Tags["TerminalsGroupName"]);
            Assert.Equal("Кафе", sentryEvent.Tags["RestaurantName"]);
            Assert.Contains(sentryEvent.Breadcrumbs, breadcrumb => breadcrumb.Message == "info");

            // Missing host objects are expected to give null tags, not a failed capture.
            sentryEvent = CaptureWarning(new HostOperations(null, null, null));
            Assert.Null(sentryEvent.Tags["TerminalName"]);
            Assert.Null(sentryEvent.Tags["TerminalsGroupName"]);
            Assert.Null(sentryEvent.Tags["RestaurantName"]);
        }

        private SentryEvent CaptureWarning(HostOperations operations)
        {
            var plugin = Load(operations);
            var events = new List<SentryEvent>();
            // The processor drops each event it sees, so nothing is sent.
            SentrySdk.ConfigureScope(scope => scope.AddEventProcessor(sentryEvent =>
            {
                events.Add(sentryEvent);
                return null;
            }));
            Serilog.Log.Information("info");
            Serilog.Log.Warning("warning");
            plugin.Dispose();
            var captured = Assert.Single(events);
            // Only the warning becomes an event; the info entry is expected only as a breadcrumb.
            Assert.Equal("warning", captured.Message.Message);
            return captured;
        }
    }
}
