using System;
namespace Melmedex.Prireza.CoreDotNet.Services
{
    /// <summary>
    /// User feedback services available within a single application domain of Common Functionality.
    /// </summary>
    public class UserMessager
    {
        /// <summary>
        /// Sets the delegate that is used to relay messages to the User, i.e. The description in the 
        /// status line, and the message manager. The default value for this delegate is null, which means no 
        /// user messages actions are taken.
        /// </summary>
        /// <param name="delegateMessager"> Can be null which results in no user messages actions being taken.
        /// Should be set by the application domain's AppControl instance </param>
        public static void SetMessagerImpl(IUserMessager delegateMessager)
        {
            gDelegate = delegateMessager;
        }
        
        /// <summary>
        /// Add an error message.
        /// </summary>
        /// <param name="msg"> The message that is the error message </param>
        public static void AddErrorMessage(string msg)
        {
            // Messages always go to the log as well, even when no messager is set.
            if (gDelegate != null)
                gDelegate.AddErrorMessage(msg);
            // The leading space is part of the logged text.
            Logger.LogError(" ERROR: " + msg);
        }
        /// <summary>
        /// Adds an error message based upon an exception.
        /// </summary>
        /// <param name="e"> The exception that is the source of the error message. </param>
        public static void AddErrorMessage(Exception e) { AddErrorMessage(e, null); }
        /// <summary>
        /// Adds an error message based upon an exception and log source.
        /// </summary>
        /// <param name="e"> The exception that is the source of the error message </param>
        /// <param name="logSource"> The log source of the error message. </param>
        public static void AddErrorMessage(Exception e, string logSource)
        {
            // The source is appended after a dash separator, for example "Bad value ----- Loader".
            if (logSource != null)
                AddErrorMessage(e.Message + " ----- " + logSource);
            else
                AddErrorMessage(e.Message);
        }

        /// <summary>
        /// Add a warning message
        /// </summary>
        /// <param name="msg"> The message that is the warning message </param>
        public static void AddWarningMessage(string msg)
        {
            if (gDelegate != null)
                gDelegate.AddWarningMessage(msg);
            Logger.LogWarning("WARNING: " + msg);
        }

        /// <summary>
        /// Add an informational message
        /// </summary>
        /// <param name="msg"> The message that is the information message </param>
        public static void AddInfoMessage(string msg)
        {
            // Unlike the error, warning and fatal methods, info messages are not sent to the log.
            if (gDelegate != null)
                gDelegate.AddInfoMessage(msg);
        }

        /// <summary>
        /// Add fatal error message.
        /// </summary>
        /// <param name="msg"> The message that is the fatal error message </param>
        public static void AddFatalMessage(string msg)
        {
            if (gDelegate != null)
                gDelegate.AddFatalMessage(msg);
            Logger.LogError("FATAL ERROR: " + msg);
        }

        private static IUserMessager gDelegate = null;
    }
}
