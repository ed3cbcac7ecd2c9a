/*
 * Checks the static Logger, UserMessager and UIServices front ends against recording
 * implementations. It covers the level and source that each Logger helper passes on, and how
 * UserMessager forwards each message to the installed messager while also logging some of them
 * with a prefix. It also checks how UIServices answers before and after a host is installed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Melmedex.Prireza.CoreDotNet.Services;
using Xunit;

namespace Melmedex.Prireza.CoreDotNet.Tests
{
    /// <summary>
    /// Logger, UserMessager and UIServices hold static state, so every test that sets them runs in
    /// this one collection and sets them back to null.
    /// </summary>
    [Collection("Static services")]
    public class ServicesTests
    {
        /// <summary>
        /// Each message gets a kind prefix, so kind and order can be checked in one list.
        /// </summary>
        private class RecordingMessager : IUserMessager
        {
            public List<string> Received = new List<string>();
            public void AddErrorMessage(string msg) { Received.Add("error:" + msg); }
            public void AddWarningMessage(string msg) { Received.Add("warning:" + msg); }
            public void AddInfoMessage(string msg) { Received.Add("info:" + msg); }
            public void AddFatalMessage(string msg) { Received.Add("fatal:" + msg); }
        }

        /// <summary>
        /// Counts calls to HandleQuitApplication so the test can see that the call was forwarded.
        /// </summary>
        private class QuitHost : IUIServices
        {
            public int Handled;
            public bool IsQuitApplicationAllowed() { return true; }
            public void HandleQuitApplication() { Handled++; }
        }

        [Fact]
        public void LogsAtLevels()
        {
            using (var log = RecordingLogger.Install())
            {
                // The expected levels are error 1, warning 2, debug 3, info 4, an explicit 7, and
                // 1 for an exception. Helpers called without a source pass null.
                Logger.LogError("e");
                Logger.LogWarning("w", "src");
                Logger.LogDebug("d");
                Logger.LogInfo("i", "src");
                Logger.Log("m", 7, "src");
                // The exception overload logs at level 1, and its message contains the exception's
                // message.
                Logger.Log(new InvalidOperationException("boom"), "src");
                Assert.Equal(new[] { 1, 2, 3, 4, 7, 1 }, log.Entries.Select(e => e.Level));
                Assert.Equal(new[] { null, "src", null, "src", "src", "src" }, log.Entries.Select(e => e.Source));
                Assert.Contains("boom", log.Entries.Last().Message);
            }
        }

        [Fact]
        public void MessagesReachTheUserAndTheLog()
        {
            var messager = new RecordingMessager();
            using (var log = RecordingLogger.Install())
            {
                // Set inside the using block so the messager and the logger are both live, and
                // reset in finally so a failure cannot leave it installed for later tests.
                UserMessager.SetMessagerImpl(messager);
                try
                {
                    UserMessager.AddErrorMessage("e");
                    UserMessager.AddWarningMessage("w");
                    UserMessager.AddInfoMessage("i");
                    UserMessager.AddFatalMessage("f");
                    // The exception's message and the source are joined with " ----- ".
                    UserMessager.AddErrorMessage(new Exception("x"), "Loader");
                }
                finally
                {
                    UserMessager.SetMessagerImpl(null);
                }
                Assert.Equal(new[] { "error:e", "warning:w", "info:i", "fatal:f", "error:x ----- Loader" }, messager.Received);
                // Five messages produce only four log entries because the info message is not
                // logged. Errors get a leading space and the "ERROR:" prefix, and fatals get
                // "FATAL ERROR:".
                Assert.Equal(new[] { " ERROR: e", "WARNING: w", "FATAL ERROR: f", " ERROR: x ----- Loader" },
                             log.Entries.Select(e => e.Message));
            }
        }

        [Fact]
        public void QuitHandling()
        {
            // This only holds if no host is set, which relies on every test in the collection
            // resetting it to null.
            Assert.False(UIServices.IsQuitApplicationAllowed());
            var host = new QuitHost();
            UIServices.SetUIServicesImpl(host);
            try
            {
                Assert.True(UIServices.IsQuitApplicationAllowed());
                UIServices.HandleQuitApplication();
                Assert.Equal(1, host.Handled);
            }
            finally
            {
                UIServices.SetUIServicesImpl(null);
            }
        }
    }
}
