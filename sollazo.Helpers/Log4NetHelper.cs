/*
 * Routes messages and exceptions to four log4net loggers named Info, Warning, Debug and Error.
 * Each logger is fetched from LogManager on first use and cached in its own static field. Each
 * group of three overloads forwards a message, an exception, or both to the level matching its
 * name, with the Warning group using Warn. The log4net configuration decides which appenders
 * receive each logger's output.
 */
using System;

namespace sollazo.Helpers
{
    public class Log4NetHelper
    {
        private static log4net.ILog _infoLog;
        private static log4net.ILog InfoLogger
        {
            get
            {
                // Lazy fetch with no locking; two threads racing here both get the logger for the
                // same name from LogManager.
                if (_infoLog == null)
                    _infoLog = log4net.LogManager.GetLogger("Info");
                return _infoLog;
            }
        }

        public static void Info(Exception ex)
        {
            // An exception passed alone becomes the logged message object, unlike the two-argument
            // overload, which attaches it as the exception.
            InfoLogger.Info(ex);
        }
        public static void Info(string msg)
        {
            InfoLogger.Info(msg);
        }
        public static void Info(string msg, Exception ex)
        {
            InfoLogger.Info(msg, ex);
        }

        private static log4net.ILog _warningLog;
        private static log4net.ILog WarningLogger
        {
            get
            {
                if (_warningLog == null)
                    _warningLog = log4net.LogManager.GetLogger("Warning");
                return _warningLog;
            }
        }
        public static void Warning(Exception ex)
        {
            WarningLogger.Warn(ex);
        }
        public static void Warning(string msg)
        {
            WarningLogger.Warn(msg);
        }
        public static void Warning(string msg, Exception ex)
        {
            WarningLogger.Warn(msg, ex);
        }

        private static log4net.ILog _debugLog;
        private static log4net.ILog DebugLogger
        {
            get
            {
                if (_debugLog == null)
                    _debugLog = log4net.LogManager.GetLogger("Debug");
                return _debugLog;
            }
        }
        public static void Debug(Exception ex)
        {
            DebugLogger.Debug(ex);
        }
        public static void Debug(string msg)
        {
            DebugLogger.Debug(msg);
        }
        public static void Debug(string msg, Exception ex)
        {
            DebugLogger.Debug(msg, ex);
        }

        private static log4net.ILog _errorLog;
        private static log4net.ILog ErrorLogger
        {
            get
            {
                if (_errorLog == null)
                    _errorLog = log4net.LogManager.GetLogger("Error");
                return _errorLog;
            }
        }
        public static void Error(Exception ex)
        {
            ErrorLogger.Error(ex);
        }
        
        public static void Error(string msg)
        {
            ErrorLogger.Error(msg);
        }
        public static void Error(string msg, Exception ex)
        {
            ErrorLogger.Error(msg, ex);
        }
    }
}
