using System;
using System.Collections.Generic;
using Melmedex.Prireza.CoreDotNet.Services;

namespace Melmedex.Prireza.CoreDotNet.Tests
{
    /// <summary>
    /// Plays the calling program's ILogger: records each call, and hands Logger back to null when
    /// disposed.
    /// </summary>
    public class RecordingLogger : ILogger, IDisposable
    {
        public List<(string Message, int Level, string Source)> Entries = new List<(string, int, string)>();

        public static RecordingLogger Install()
        {
            var logger = new RecordingLogger();
            Logger.SetLoggerImpl(logger);
            return logger;
        }

        public void Log(string debugMsg, int logLevel, string logSource)
        {
            Entries.Add((debugMsg, logLevel, logSource));
        }

        public void Dispose()
        {
            Logger.SetLoggerImpl(null);
        }
    }
}
