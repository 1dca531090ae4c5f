/*
 * Starts and stops order tracking for the loyalty module. Run subscribes to order changes through
 * this namespace's PluginContext, so Initialize must run first, and it leaves the subscription on
 * the caller's stack for the caller to dispose. Stop only clears a shared flag, which silences the
 * handler.
 */
using System;
using System.Collections.Generic;
using Resto.Front.Api;

namespace Plugin.SailPlay
{
    /// <summary>
    /// Модуль лояльности SailPlay.
    /// </summary>
    public static class Main
    {
        /// <summary>
        /// Volatile, because notifications can call the handler on another thread, and that thread
        /// must see the write made in Stop.
        /// </summary>
        private static volatile bool running;

        /// <summary>
        /// Запуск модуля.
        /// </summary>
        public static void Run(Stack<IDisposable> subscriptions, string projectName, string releaseType, string releaseVersion)
        {
            running = true;
            subscriptions.Push(PluginContext.Notifications.OrderChanged.Subscribe(OnOrderChanged));
            PluginContext.Log.Information("Loyalty module of {ProjectName} runs, version:{ReleaseVersion}, env:{ReleaseType}",
                projectName, releaseVersion, releaseType);
        }

        /// <summary>
        /// Остановка модуля.
        /// </summary>
        public static void Stop()
        {
            running = false;
            PluginContext.Log.Information("Loyalty module stopped");
        }

        private static void OnOrderChanged(Order order)
        {
            // Stop leaves the subscription in place, so orders keep arriving until the stack is
            // disposed; this flag drops them.
            if (running)
                PluginContext.Log.Information("Order {Number} changed", order.Number);
        }
    }
}
