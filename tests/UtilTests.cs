/*
 * Checks the utility classes. Numbers are parsed and formatted invariantly even under a culture
 * that uses a decimal comma. The library assembly is found and loaded by file name, path and
 * search directory, semicolon-separated environment path lists are read and appended to, and a
 * shell command is run with its output and error written to one stream.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Melmedex.Prireza.CoreDotNet.Collections;
using Melmedex.Prireza.CoreDotNet.Util;
using Xunit;

namespace Melmedex.Prireza.CoreDotNet.Tests
{
    /// <summary>
    /// In this collection because one test installs a RecordingLogger into the static Logger.
    /// </summary>
    [Collection("Static services")]
    public class UtilTests
    {
        [Fact]
        public void InvariantNumbersUnderADecimalCommaCulture()
        {
            CultureInfo saved = CultureInfo.CurrentCulture;
            // de-DE uses a comma as its decimal separator, so these helpers must ignore the
            // current culture. The saved culture is restored in finally.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                Assert.Equal(1.5, GlobalizationUtil.ToDoubleIC("1.5"));
                Assert.Equal(2.25f, GlobalizationUtil.ToFloatIC("2.25"));
                Assert.Equal(3.5m, GlobalizationUtil.ToDecimalIC("3.5"));
                Assert.Equal("1.5", GlobalizationUtil.ToStringIC(1.5));
                Assert.Equal("0.25", GlobalizationUtil.ConvertObjectToStringIC(0.25f));
                // On success, validateIC returns the input string itself, and it returns null when
                // parsing fails.
                Assert.Equal("1e3", GlobalizationUtil.validateIC<double>("1e3", double.TryParse));
                Assert.Null(GlobalizationUtil.validateIC<double>("1.2.3", double.TryParse));
                // "nan" parses to NaN, while "abc" throws FormatException.
                Assert.True(double.IsNaN(GlobalizationUtil.ToDoubleIC("nan")));
                Assert.Throws<FormatException>(() => GlobalizationUtil.ToDoubleIC("abc"));
            }
            finally
            {
                CultureInfo.CurrentCulture = saved;
            }
        }

        [Fact]
        public void FindsAndLoadsAssemblies()
        {
            Assembly library = typeof(Set).Assembly;
            Assert.Same(library, AssemblyUtil.VerifyAndLoadFrom("Melmedex.Prireza.CoreDotNet.dll"));
            string path = AssemblyUtil.GetAssemblyPath(library);
            Assert.Equal(library.Location, path);
            string directory = Path.GetDirectoryName(path);
            Assert.Contains(directory, AssemblyUtil.IronPythonSearchPaths());
            Assert.Same(library, AssemblyUtil.SearchAndLoadAssembly("Melmedex.Prireza.CoreDotNet", new[] { directory }));
            string copy = Path.Combine(Path.GetTempPath(), "prireza-library.bin");
            File.Copy(path, copy, true);
            // Even a copy with another file name yields the library's already-loaded Assembly
            // instance.
            Assert.Same(library, AssemblyUtil.VerifyAndLoadFrom(copy));
        }

        [Fact]
        public void MissingAssemblyGivesNullAndIsLogged()
        {
            using (var log = RecordingLogger.Install())
            {
                Assert.Null(AssemblyUtil.SearchAndLoadAssembly("No.Such.Assembly", new[] { Path.GetTempPath() }));
                // The logged message names the file with ".dll" added to the assembly name.
                Assert.Contains(log.Entries, e => e.Level == 1 && e.Message.Contains("No.Such.Assembly.dll"));
            }
        }

        [Fact]
        public void ReadsAndAppendsPathVariables()
        {
            const string kName = "PRIREZA_TEST_PATHS";
            string existing = Path.GetTempPath();
            // The list holds a directory that does not exist, an empty entry and one existing
            // directory, and only the last comes back, as a full path.
            string value = "/no/such/dir;;" + existing;
            Environment.SetEnvironmentVariable(kName, value);
            try
            {
                Assert.Equal(new[] { Path.GetFullPath(existing) }, AssemblyUtil.GetAppendTokenizedEnvPaths(kName));
                string added = Path.Combine(existing, "prireza-added");
                // Returns true when it appends and false when the path is already there. The
                // directory need not exist to be appended.
                Assert.True(AssemblyUtil.AppendToEnvPathsIfNeeded(kName, added));
                Assert.False(AssemblyUtil.AppendToEnvPathsIfNeeded(kName, added));
                // The new entry is joined on with a ";" and the earlier text stays unchanged.
                Assert.Equal(value + ";" + added, Environment.GetEnvironmentVariable(kName));
            }
            finally
            {
                Environment.SetEnvironmentVariable(kName, null);
            }
        }

        [Fact]
        public void ShellCommandOutputAndErrorInOneStream()
        {
            var stream = new MemoryStream();
            ProcessManager.ExecShellCommand("echo \"out  put\"; echo err 1>&2", stream);
            string[] lines = Encoding.UTF8.GetString(stream.ToArray())
                .Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries);
            // Output and error can arrive in either order, so the lines are sorted, and the double
            // space is expected to survive.
            Assert.Equal(new[] { "err", "out  put" }, lines.OrderBy(line => line));
        }
    }
}
