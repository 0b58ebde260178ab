using System;
using Resto.Front.Api;
using Serilog.Core;
using Serilog.Events;

namespace Plugin.LogEventSinks
{
    public class IikoSink : ILogEventSink
    {
        private readonly IFormatProvider _formatProvider;

        public IikoSink(IFormatProvider formatProvider)
        {
            _formatProvider = formatProvider;
        }

        /// <summary>
        /// Maps Serilog levels onto the host log. Error and Fatal go to Error, Information to Info;
        /// Verbose, Debug and Warning all go to Warn.
        /// </summary>
        public void Emit(LogEvent logEvent)
        {
            var renderedMessage = logEvent.RenderMessage(_formatProvider);

            // The exception is passed on only at Error and Fatal levels; at other levels it is
            // dropped and only the rendered message is kept.
            if (logEvent.Level >= LogEventLevel.Error && logEvent.Exception != null)
            {
                PluginContext.Log.Error(renderedMessage, logEvent.Exception);
            }
            else if (logEvent.Level >= LogEventLevel.Error)
            {
                PluginContext.Log.Error(renderedMessage);
            }
            else if (logEvent.Level == LogEventLevel.Information)
            {
                PluginContext.Log.Info(renderedMessage);
            }
            else
            {
                PluginContext.Log.Warn(renderedMessage);
            }
        }
    }
}
