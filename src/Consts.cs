namespace Plugin
{
    /// <summary>
    /// Константы плагина.
    /// </summary>
    public static class Consts
    {
        /// <summary>
        /// ID модуля лицкензии.
        /// </summary>
        public const int PluginLicenseModuleId = 21016318;

        /// <summary>
        /// Sentry DSN.
        /// </summary>
        public const string SentryDsn = "https://<SENTRY_KEY>@sentry.example/15";

        /// <summary>
        /// ELK URL.
        /// </summary>
        public const string ElkUrl = "https://logs.elk.example";

        /// <summary>
        /// Версия.
        /// </summary>
        public const string ReleaseVersion = "10.12.26";

        /// <summary>
        /// Тип релиза.
        /// </summary>
        public const string ReleaseType = "dev";

        /// <summary>
        /// Название проекта.
        /// </summary>
        public const string ProjectName = "iiko-sailplay";

        /// <summary>
        /// Текст для поля Source в Kibana.
        /// </summary>
        public const string SourceName = "plugin";

        /// <summary>
        /// Имя плагина.
        /// </summary>
        public const string PluginName = "Plugin.SailPlayPlugin";
    }
}
