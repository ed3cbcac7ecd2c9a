namespace Melmedex.Prireza.CoreDotNet.Services
{
    /// <summary>
    /// Defines an interface that can be used by classes to write debug info to a log stream.
    /// </summary>
    public interface ILogger
    {
        /// <summary>
        /// Logs the specified debugMsg with the specified log level.
        /// </summary>
        /// <param name="debugMsg">The debug MSG.</param>
        /// <param name="logLevel">The log level.</param>
        /// <param name="logSource">The log source.</param>
        void Log(System.String debugMsg, int logLevel, System.String logSource);
    }
}
