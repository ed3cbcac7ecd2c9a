/*
 * Installs a console logger into the static Logger, builds a "Solver" block that holds a nested
 * "Setup" block, and prints the whole block as text. The Setup block carries scalar, dictionary,
 * string-list and multi-line values.
 */
using System;
using System.Collections.Generic;
using Melmedex.Prireza.CoreDotNet.IO;
using Melmedex.Prireza.CoreDotNet.Services;

namespace Melmedex.Prireza.CoreDotNet.Example
{
    /// <summary>
    /// Does the calling program's part: hands Logger an ILogger and prints a settings block.
    /// </summary>
    public class Program
    {
        private class ConsoleLogger : ILogger
        {
            public void Log(string debugMsg, int logLevel, string logSource)
            {
                // The source argument is dropped, so only the level and the message reach the
                // console.
                Console.WriteLine("[log " + logLevel + "] " + debugMsg);
            }
        }

        public static void Main()
        {
            // This runs before any block is built, so a log call made while values are added, such
            // as the level 2 entry for a null value, already reaches the console.
            Logger.SetLoggerImpl(new ConsoleLogger());

            var solver = new DirectBuildBlock("Solver");
            solver.Add("Tolerance", 0.001);
            var setup = new DirectBuildBlock("Setup");
            setup.Add("Name", "Setup1");
            setup.Add("Enabled", true);
            setup.AddDictionary("Limits", new Dictionary<string, int> { { "Min", 1 }, { "Max", 10 } });
            setup.AddStringList("Variables", new[] { "x", "y" });
            // As BlockTests shows, this wraps the text in $begin_cdata$ and $end_cdata$ markers
            // and turns bare LF into CRLF, so both lines stay inside a single value.
            setup.Add("Notes", BlockUtil.ModifyStrWith_LF_toVerbatimStr("first line\nsecond line"));
            solver.Add(setup);

            Console.Write(solver.ToString());
        }
    }
}
