using System;
using Plugin.LogEventSinks;
using Serilog;
using Serilog.Configuration;

namespace Plugin.Extensions
{
    /// <summary>
    /// Расширения для конфигурации Serilog.
    /// </summary>
    public static class LoggerSinkConfigurationExtensions
    {
        /// <summary>
        /// iiko Serilog приемник.
        /// </summary>
        /// <param name="loggerConfiguration"></param>
        /// <param name="formatProvider"></param>
        /// <returns></returns>
        public static LoggerConfiguration IikoSink(
            this LoggerSinkConfiguration loggerConfiguration,
            IFormatProvider formatProvider = null)
        {
            // Sinks added this way receive every event the logger passes, since no level filter is
            // set here.
            return loggerConfiguration.Sink(new IikoSink(formatProvider));
        }
    }
}
