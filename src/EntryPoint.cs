/*
 * Starts and stops the plugin inside the iiko Front host. The constructor configures the global
 * Serilog logger to write to Sentry and to the host log. It then initializes the plugin context
 * and the view session, and passes Main the subscriptions stack with the project name, release
 * type and version. Dispose runs in reverse: it stops Main, disposes the stacked subscriptions
 * newest first, shuts down the view session and flushes Serilog. Each risky step is caught and
 * logged, so a failure does not escape the constructor or skip later shutdown steps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Awesome.Iiko.ViewSession;
using Plugin.Extensions;
using Plugin.SailPlay;
using Resto.Front.Api;
using Resto.Front.Api.Attributes;
using Sentry;
using Sentry.Serilog;
using Serilog;
using Serilog.Events;
using PluginContext = Resto.Front.Api.PluginContext;
using SailPlayPluginContext = Plugin.SailPlay.PluginContext;

namespace Plugin
{
    /// <summary>
    /// Основной класс плагина.
    /// </summary>
    [PluginLicenseModuleId(Consts.PluginLicenseModuleId)]
    public sealed class EntryPoint : IFrontPlugin
    {
        /// <summary>
        /// Dispose pops this stack, so whatever was pushed last is disposed first.
        /// </summary>
        private readonly Stack<IDisposable> subscriptions = new Stack<IDisposable>();

        /// <summary>
        /// Конструктор плагина.
        /// </summary>
        public EntryPoint()
        {
            try
            {
                InitializeComponents();

                ViewSession.Initialize();

                Main.Run(subscriptions, Consts.ProjectName, Consts.ReleaseType, Consts.ReleaseVersion);

                // Logged at Warning so it reaches the Sentry minimum event level and is sent as an
                // event, not only as a breadcrumb.
                Serilog.Log.Warning("Start project:{ProjectName}, version:{ReleaseVersion}, env:{ReleaseType}",
                    Consts.ProjectName, Consts.ReleaseVersion, Consts.ReleaseType);
            }
            catch (Exception ex)
            {
                // Uses the host log because the failure may have happened before or during Serilog
                // setup.
                PluginContext.Log.Error(ex.Message, ex);
            }
        }

        private void InitializeComponents()
        {
            InitializeLogger();
            SailPlayPluginContext.Initialize();
        }

        private static void InitializeLogger()
        {
            Serilog.Log.Logger = new LoggerConfiguration()
                .Enrich.WithProperty("ProjectName", Consts.ProjectName)
                .Enrich.WithProperty("SourceName", Consts.SourceName)
                .Enrich.WithProperty("ReleaseVersion", Consts.ReleaseVersion)
                .Enrich.WithProperty("ReleaseType", Consts.ReleaseType)
                .WriteTo.Sentry(options =>
                {
                    options.Dsn = Consts.SentryDsn;
                    options.SendDefaultPii = true;
                    options.StackTraceMode = StackTraceMode.Enhanced;
                    options.MaxBreadcrumbs = 200;
                    options.Environment = Consts.ReleaseType;
                    options.Release = Consts.ReleaseVersion;
                    // Information events only become breadcrumbs attached to later events; Warning
                    // and above are sent as Sentry events.
                    options.MinimumBreadcrumbLevel = LogEventLevel.Information;
                    options.MinimumEventLevel = LogEventLevel.Warning;
                    AddIikoTags(options);
                })
                .WriteTo.IikoSink()
                .CreateLogger();
        }

        private static void AddIikoTags(SentrySerilogOptions options)
        {
            var terminal = PluginContext.Operations.GetHostTerminal();
            // Each tag is null when the host returns no terminal, terminals group or restaurant.
            options.DefaultTags.Add("TerminalId", terminal != null ? terminal.Id.ToString() : null);
            options.DefaultTags.Add("TerminalName", terminal != null ? terminal.Name : null);

            var terminalsGroup = PluginContext.Operations.GetHostTerminalsGroup();
            options.DefaultTags.Add("TerminalsGroupId", terminalsGroup != null ? terminalsGroup.Id.ToString() : null);
            options.DefaultTags.Add("TerminalsGroupName", terminalsGroup != null ? terminalsGroup.Name : null);

            var restaurant = PluginContext.Operations.GetHostRestaurant();
            options.DefaultTags.Add("RestaurantName", restaurant != null ? restaurant.Name : null);
            options.DefaultTags.Add("DepartmentCode", restaurant != null ? restaurant.DepartmentCode : null);
            options.DefaultTags.Add("CompanyName", restaurant != null ? restaurant.CompanyName : null);
            options.DefaultTags.Add("DepartmentId", restaurant != null ? restaurant.DepartmentId.ToString() : null);
        }

        public void Dispose()
        {
            try
            {
                // Main is stopped before its subscriptions are disposed. An
                // InvalidComObjectException is ignored here, and any other exception is logged to
                // the host.
                Main.Stop();
            }
            catch (InvalidComObjectException)
            {
            }
            catch (Exception ex)
            {
                PluginContext.Log.Error(ex.Message, ex);
            }

            while (subscriptions.Any())
            {
                try
                {
                    // Each disposal has its own try, so one failing subscription does not leave
                    // the rest undisposed.
                    subscriptions.Pop().Dispose();
                }
                catch (InvalidComObjectException)
                {
                }
                catch (Exception ex)
                {
                    PluginContext.Log.Error(ex.Message, ex);
                }
            }

            try
            {
                ViewSession.Shutdown();
            }
            catch (Exception ex)
            {
                PluginContext.Log.Error(ex.Message, ex);
            }

            // Flushed last so messages logged during shutdown still reach the sinks. The final
            // message goes straight to the host log because Serilog is closed by then.
            Serilog.Log.CloseAndFlush();
            PluginContext.Log.Info("Plugin stopped.");
        }
    }
}
