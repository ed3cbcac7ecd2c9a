/*
 * Runs a shell command and, when an output stream is given, copies the child's standard output and
 * error lines into it. ProcessOutputMonitor must be built before Start, because it turns on
 * redirection and hooks the line events, and its Run is called after Start. Run and the two event
 * callbacks take turns through two AutoResetEvents, so one line at a time passes through the
 * shared _data field. ExecShellCommand blocks until both streams end and the process exits.
 */
using System;
using System.Threading;
using System.Diagnostics;
using System.IO;

namespace Melmedex.Prireza.CoreDotNet.Util
{
    public class ProcessManager
    {
        public class ProcessOutputMonitor
        {
            private Process _process;
            private StreamWriter _outputStream;
            /// <summary>
            /// Run sets this when it is ready for the next line; a callback waits on it before
            /// overwriting _data, so no line is replaced before Run writes it.
            /// </summary>
            private AutoResetEvent _readyWaitHandle;
            /// <summary>
            /// A callback sets this once _data holds a new line or an end marker, waking Run.
            /// </summary>
            private AutoResetEvent _dataWaitHandle;
            private String _data;
            private bool _stderrClosed;
            private bool _stdoutClosed;

            public ProcessOutputMonitor(Process p, Stream stream)
            {
                this._process = p;
                this._process.StartInfo.RedirectStandardOutput = true;
                this._process.StartInfo.RedirectStandardError = true;
                this._process.OutputDataReceived += new DataReceivedEventHandler(this.OnOutputDataReceived);
                this._process.ErrorDataReceived += new DataReceivedEventHandler(this.OnErrorDataReceived);
                this._outputStream = new StreamWriter(stream);
                this._readyWaitHandle = new AutoResetEvent(false);
                this._dataWaitHandle = new AutoResetEvent(false);
            }
            public void Run()
            {
                this._stdoutClosed = (this._stderrClosed = false);
                this._process.BeginOutputReadLine();
                this._process.BeginErrorReadLine();
                while (true)
                {
                    this._readyWaitHandle.Set();
                    this._dataWaitHandle.WaitOne();
                    lock (this._outputStream)
                    {
                        // A null _data marks the end of one stream and is not written.
                        if (this._data != null)
                        {
                            this._outputStream.WriteLine(this._data);
                        }
                        // Each stream sends one null line at its end; stopping before both have
                        // arrived could drop lines and leave a callback waiting on the ready
                        // handle.
                        if (this._stdoutClosed && this._stderrClosed)
                        {
                            this._outputStream.Flush();
                            break;
                        }
                    }
                }
                // Both streams have ended, so no callback waits on the handles any more.
                this._readyWaitHandle.Dispose();
                this._dataWaitHandle.Dispose();
            }
            private void OnErrorDataReceived(object sender, DataReceivedEventArgs args)
            {
                // Waits until Run has taken the previous line, then stores this line, or null at
                // the end of stderr, and signals Run.
                this._readyWaitHandle.WaitOne();
                lock (this._outputStream)
                {
                    this._data = args.Data;
                    if (args.Data == null)
                    {
                        this._stderrClosed = true;
                    }
                    this._dataWaitHandle.Set();
                }
            }
            private void OnOutputDataReceived(object sender, DataReceivedEventArgs args)
            {
                this._readyWaitHandle.WaitOne();
                lock (this._outputStream)
                {
                    this._data = args.Data;
                    if (args.Data == null)
                    {
                        this._stdoutClosed = true;
                    }
                    this._dataWaitHandle.Set();
                }
            }
        }
        public static void ExecShellCommand(string cmd, Stream outputStream)
        {
            Process process = new Process();
            ProcessManager.ProcessOutputMonitor outputMonitor = null;
            if (outputStream != null)
            {
                outputMonitor = new ProcessManager.ProcessOutputMonitor(process, outputStream);
            }
            // Redirection, which the monitor turns on, needs UseShellExecute to be false.
            process.StartInfo.UseShellExecute = false;
            if (Environment.OSVersion.Platform == PlatformID.Unix)
            {
                process.StartInfo.FileName = Environment.GetEnvironmentVariable("SHELL");
                // The command is handed over as one argument, so quotes inside cmd reach the
                // shell unchanged.
                process.StartInfo.ArgumentList.Add("-c");
                process.StartInfo.ArgumentList.Add(cmd);
            }
            else
            {
                process.StartInfo.FileName = Environment.GetEnvironmentVariable("COMSPEC");
                // On Windows the command is passed to COMSPEC after /C, wrapped in quotes.
                process.StartInfo.Arguments = "/C \"" + cmd + "\"";
            }
            process.Start();
            if (outputMonitor != null)
            {
                // Run returns only after both streams have ended, so every line is written before
                // WaitForExit.
                outputMonitor.Run();
            }
            process.WaitForExit();
            process.Close();
        }
    }
}
