using System;

namespace Melmedex.Prireza.CoreDotNet.Services
{
    /// <summary>
    /// Logging services available within a single application domain of Common Functionality.
    /// </summary>
    /// <example> To turn on logging, you need only set the logging delegate to a non-null instance of a Logger
    /// as follows: </example>
    /// <code>
    ///          Logger.SetLoggerImpl(new BisrepLogger()); // BisrepLogger implements ILogger
    /// </code>
    /// <remarks> Internally, this object is merely a wrapper around the ILogger interface. </remarks>
    public class Logger
    {
        /// <summary>
        /// Levels passed to ILogger.Log; a lower number is more severe.
        /// </summary>
        private const int LOG_ERROR = 1;
        private const int LOG_WARNING = 2;
        private const int LOG_DEBUG = 3;
        private const int LOG_INFO = 4;

        /// <summary>
        /// Sets the delegate that is used to handle logging. The default value for this delegate
        /// is null, which means no logging action is taken.
        /// </summary>
        /// <param name="delegateLogger"> The logger to be used from within the scope of this application domain.
        /// Can be null which results in no action being taken regarding logging.
        /// </param>
        public static void SetLoggerImpl(ILogger delegateLogger)
        {
            // Replaces the logger for all callers in this application domain; there is no locking.
            gDelegate = delegateLogger;
        }

        /// <summary>
        /// Log an error message - Capable of logging information about the logging class
        /// being used.
        /// </summary>
        /// <param name="errMsg"> The string that is the error message </param>
        public static void LogError(string errMsg)
        {
            if (gDelegate != null)
                gDelegate.Log(errMsg, LOG_ERROR, null);
        }
        /// <summary>
        /// Log an error message with a specific source of the error message.
        /// </summary>
        /// <param name="errMsg"> The string that is the error message </param>
        /// <param name="source"> The calling class that recognized the error condition. </param>
        public static void LogError(string errMsg, string source)
        {
            if (gDelegate != null)
                gDelegate.Log(errMsg, LOG_ERROR, source);
        }
        /// <summary>
        /// Log a warning message - Capable of logging information about the logging 
        /// class being used.
        /// </summary>
        /// <param name="msg"> The string that is the warning message </param>
        public static void LogWarning(string msg)
        {
            if (gDelegate != null)
                gDelegate.Log(msg, LOG_WARNING, null);
        }
        /// <summary>
        /// Log a warning message with a specific source of the message.
        /// </summary>
        /// <param name="msg"> The warning message </param>
        /// <param name="source"> The source of the warning message.</param>
        public static void LogWarning(string msg, string source)
        {
            if (gDelegate != null)
                gDelegate.Log(msg, LOG_WARNING, source);
        }
        /// <summary>
        /// Log a debug message - Capable of logging information about the logging 
        /// class being used.
        /// </summary>
        /// <param name="debugMsg"> The string that is the debug message</param>
        public static void LogDebug(string debugMsg)
        {
            if (gDelegate != null)
                gDelegate.Log(debugMsg, LOG_DEBUG, null);
        }
        /// <summary>
        /// Log a debug message with an explicit source of the debug message.
        /// </summary>
        /// <param name="debugMsg"> The debug message </param>
        /// <param name="source"> The individual object that is logging the message. </param>
        public static void LogDebug(string debugMsg, string source)
        {
            if (gDelegate != null)
                gDelegate.Log(debugMsg, LOG_DEBUG, source);
        }
        /// <summary>
        /// Log an informational message - Capable of logging information about the logging
        /// class being used.
        /// </summary>
        /// <param name="infoMsg"> The informational message </param>
        public static void LogInfo(string infoMsg)
        {
            if (gDelegate != null)
                gDelegate.Log(infoMsg, LOG_INFO, null);
        }
        /// <summary>
        /// Log an an informational message with an explicit source.
        /// </summary>
        /// <param name="infoMsg"> The informational message </param>
        /// <param name="source"> The object or class that is logging the message. </param>
        public static void LogInfo(string infoMsg, string source)
        {
            if (gDelegate != null)
                gDelegate.Log(infoMsg, LOG_INFO, source);
        }
        /// <summary>
        /// Log a message with a specified log level and with an explicit source.
        /// </summary>
        /// <param name="msg"> The message to log </param>
        /// <param name="logLevel"> The desired log level for the message (i.e. 1 for an error) </param>
        /// <param name="source"> The source of the log message </param>
        public static void Log(string msg, int logLevel, string source)
        {
            if (gDelegate != null)
                gDelegate.Log(msg, logLevel, source);
        }

        /// <summary>
        /// Log an exception assuming a LogError level of logging, with no logging source specificed.
        /// </summary>
        /// <param name="e"> The exception to log. </param>
        public static void Log(Exception e)
        {
            Log(e, null);
        }
        /// <summary>
        /// Log an exception assuming a LogError level of logging.
        /// </summary>
        /// <param name="e"> The exception to log </param>
        /// <param name="logSource"> The source of the logged message </param>
        public static void Log(Exception e, string logSource)
        {
            if (gDelegate != null)
                gDelegate.Log(e.ToString() + "[" + e.StackTrace + "]", LOG_ERROR, logSource);
        }

        private static ILogger gDelegate = null;
    }
}
