/*
 * Puts log4net behind the program's own ILog, so callers depend only on this interface.
 * LogManager.GetLogger fetches the log4net logger for a type and wraps it in the private
 * Log4NetLog adapter. Each adapter method passes its arguments unchanged to the log4net method of
 * the same name.
 */
using System;

namespace RalraTra.Logging_Core
{
    /// <summary>
    /// The logging calls the program makes; each one is handed on to log4net.
    /// </summary>
    public interface ILog
    {
        void Debug(object message, Exception exception);
        void Info(object message);
        void InfoFormat(string format, params object[] args);
        void Warn(object message);
        void Error(object message);
        void Error(object message, Exception exception);
        void ErrorFormat(string format, params object[] args);
    }

    public static class LogManager
    {
        public static ILog GetLogger(Type type)
        {
            // Each call makes a new adapter. log4net names the logger after the type's full name,
            // so its configuration decides what gets written.
            return new Log4NetLog(log4net.LogManager.GetLogger(type));
        }

        private sealed class Log4NetLog : ILog
        {
            /// <summary>
            /// The wrapped logger, set once in the constructor and used by every method.
            /// </summary>
            private readonly log4net.ILog _log;

            public Log4NetLog(log4net.ILog log)
            {
                _log = log;
            }

            public void Debug(object message, Exception exception) { _log.Debug(message, exception); }
            public void Info(object message) { _log.Info(message); }
            public void InfoFormat(string format, params object[] args) { _log.InfoFormat(format, args); }
            public void Warn(object message) { _log.Warn(message); }
            public void Error(object message) { _log.Error(message); }
            public void Error(object message, Exception exception) { _log.Error(message, exception); }
            public void ErrorFormat(string format, params object[] args) { _log.ErrorFormat(format, args); }
        }
    }
}
