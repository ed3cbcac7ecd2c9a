namespace Melmedex.Prireza.CoreDotNet.Services
{
    /// <summary>
    /// this interface provides a mechanism to send messages to the user
    /// </summary>
    public interface IUserMessager
    {
        /// <summary>
        /// adds an error messages to the error queue
        /// </summary>
        /// <param name="msg">the error message</param>
        void AddErrorMessage(string msg);

        /// <summary>
        /// adds an warning messages to the error queue
        /// </summary>
        /// <param name="msg">the warning message</param>
        void AddWarningMessage(string msg);

        /// <summary>
        /// adds an informational messages to the error queue
        /// </summary>
        /// <param name="msg">the informational message</param>
        void AddInfoMessage(string msg);

        /// <summary>
        /// adds a fatal messages to the error queue
        /// </summary>
        /// <param name="msg">the fatal message</param>
        void AddFatalMessage(string msg);
    }
}
