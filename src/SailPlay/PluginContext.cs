using Resto.Front.Api;
using Serilog;

namespace Plugin.SailPlay
{
    /// <summary>
    /// Контекст модуля лояльности.
    /// </summary>
    public static class PluginContext
    {
        /// <summary>
        /// Логгер модуля.
        /// </summary>
        public static ILogger Log { get; private set; }

        /// <summary>
        /// Уведомления iiko.
        /// </summary>
        public static HostNotifications Notifications { get; private set; }

        /// <summary>
        /// Инициализация контекста.
        /// </summary>
        public static void Initialize()
        {
            Log = Serilog.Log.Logger;
            Notifications = Resto.Front.Api.PluginContext.Notifications;
        }
    }
}
