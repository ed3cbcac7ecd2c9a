using System;
using System.Collections.Generic;
using System.Text;
using System.Reflection;
using System.IO;
using System.Runtime.InteropServices;
using Melmedex.Prireza.CoreDotNet.Services;

namespace Melmedex.Prireza.CoreDotNet.Util
{
    /// <summary>
    /// AssemblyUtil helps us to load an assembly while (hopefully) avoiding load exceptions
    /// that obscure the actual cause of the problem.
    /// </summary>
    public class AssemblyUtil
    {
        public static Assembly VerifyAndLoadFrom(string assemblyPathOrName)
        {
            // This HRESULT, or a message mentioning "expected manifest", marks the file as not
            // being a .NET assembly, and is reported as a plain Exception naming the assembly. Any
            // other bad-image error is rethrown unchanged.
            int assemblyExpectedHResult = unchecked((int)0x80131018);
            try
            {
                // An existing file is loaded from its path. Otherwise only the file name without
                // extension is kept, and Assembly.Load resolves it by name.
                if (File.Exists(assemblyPathOrName))
                    return Assembly.LoadFrom(assemblyPathOrName);
                if (assemblyPathOrName.EndsWith(".dll", StringComparison.OrdinalIgnoreCase))
                    assemblyPathOrName = Path.GetFileNameWithoutExtension(assemblyPathOrName);
                return Assembly.Load(assemblyPathOrName);
            }
            catch (BadImageFormatException bie)
            {
                if (Marshal.GetHRForException(bie) == assemblyExpectedHResult ||
                    bie.Message.Contains("expected manifest"))
                    throw new Exception(assemblyPathOrName + " is not a .NET assembly");
                throw;
            }

        }

        /// <summary>
        /// Gets a Tokenized Environment path into a list of strings. Paths on windows
        /// are separated by ';' so we split along these tokens
        /// </summary>
        /// <param name="envVarName"> String Name of an environment variable </param>
        /// <param name="appendToThis"> A list of strings to which the resulting strings
        /// from the environment variable will be appended. </param>
        /// <remarks> Conditionally appends all tokenized strings from the specified environment variable to the appendToThis
        /// param. Only paths that exist are acceptable </remarks>
        public static List<string> GetAppendTokenizedEnvPaths(string envVarName, List<string> appendToThis = null)
        {
            // When a list is passed in, it is changed in place and also returned.
            var existingPaths = appendToThis == null ? new List<string>() : appendToThis;
            try
            {
                string envValue = Environment.GetEnvironmentVariable(envVarName);
                if (envValue == null)
                    return existingPaths;
                string[] tokenizedResults = envValue.Split(';');
                foreach (var s in tokenizedResults)
                {
                    // Empty segments, such as from ";;" or a trailing ";", are skipped, and only
                    // existing directories are added, as full paths. An exception part way through
                    // keeps the paths added before it.
                    if (s.Length > 0 && Directory.Exists(Path.GetFullPath(s)))
                        existingPaths.Add(Path.GetFullPath(s));
                }
            }
            catch
            {
                // Ignore exceptions since there is some chance that the environment variable
                // has bad data which will throw some unexpected exception.
            }
            return existingPaths;
        }

        /// <summary>
        /// Given an environment varibale name and a path, appends the new path to the
        /// current path if the new path isn't already present in the specified env var
        /// </summary>
        /// <param name="envVarName"> The environment path to append to </param>
        /// <param name="appendToEnv"> The path to conditionally append to the environment path </param>
        /// <returns> True iff a change in the env path occurred (i.e. the path was appended) </returns>
        public static bool AppendToEnvPathsIfNeeded(string envVarName, string appendToEnv)
        {
            try
            {
                string existingEnv = Environment.GetEnvironmentVariable(envVarName);
                var existingPaths = new HashSet<string>();
                // Get the full path since on windows the path can be pretty rough (C:/this/./is/it/../is/it)
                string appendThisFullpath = Path.GetFullPath(appendToEnv);
                if (existingEnv != null)
                {
                    // Paths on windows are separated by ;
                    foreach (var singleEnv in existingEnv.Split(';'))
                    {
                        // The comparison is culture-sensitive and case-sensitive, so the same
                        // Windows path in different letter case counts as absent and is appended
                        // again.
                        if (singleEnv.Length > 0 &&
                            Path.GetFullPath(singleEnv).CompareTo(appendThisFullpath) == 0)
                            return false;
                    }
                }
                // The change affects only this process's environment. Child processes started
                // afterwards inherit it, but the user or machine setting is untouched.
                Environment.SetEnvironmentVariable(envVarName, existingEnv == null
                                                                    ? appendThisFullpath
                                                                    : existingEnv
                                                                      + ";" + appendThisFullpath);
                return true;
            }
            catch
            {
                // Ignore exceptions since there is some chance that the environment variable
                // has bad data which will throw some unexpected exception.
            }
            return false;
        }


        /// <summary>
        /// Acquires the fully qualified path to the given assembly.
        /// </summary>
        /// <param name="assy"> The assembly to query </param>
        /// <returns> A path to the assembly </returns>
        public static string GetAssemblyPath(Assembly assy)
        {
            // CodeBase is a file URI. UNC paths use LocalPath to keep the server name; other paths
            // unescape AbsolutePath, so "%20" becomes a space.
            var uri = new Uri(assy.CodeBase);
            string path = uri.IsUnc ? uri.LocalPath :
                        Path.GetFullPath(Uri.UnescapeDataString(uri.AbsolutePath));
            Logger.LogDebug("Locating path of assembly " + assy.ToString() + " as \"" + path + "\"\n",
                            "AssemblyUtil.GetAssemblyPath");
            return path;
        }

        /// <summary>
        /// Shared cache for IronPythonSearchPaths; it is never reset, and nothing here synchronizes
        /// access from more than one thread.
        /// </summary>
        private static List<string> gIronPySearchPaths = new List<string>();

        /// <summary>
        /// Gets a hard-coded list of paths that are the potential assembly paths for
        /// PrirezaScript assemblies for IronPython.
        /// </summary>
        /// <param name="includeCallingAssyPath"> Iff true, includes the calling assembly
        /// path in the returned search path </param>
        /// <returns></returns>
        /// <remarks> Regarding the environment variable "IRONPYTHONPATH," user supplied
        /// environment variable queries that result in existing directories
        /// will be appended to the result. The result is computed once and cached. </remarks>
        public static IEnumerable<string> IronPythonSearchPaths(bool includeCallingAssyPath = true)
        {
            // The first call fixes the result. A later call with a different
            // includeCallingAssyPath gets the cached list unchanged.
            if (gIronPySearchPaths.Count > 0)
                return gIronPySearchPaths;

            // Check the environment variable for a tokenized string of paths to include
            // in the search path
            gIronPySearchPaths.AddRange(GetAppendTokenizedEnvPaths("IRONPYTHONPATH"));
            string installDir = Path.GetDirectoryName(GetAssemblyPath(Assembly.GetExecutingAssembly()));
            if (includeCallingAssyPath)
                gIronPySearchPaths.Add(installDir);
            // Extension DLLs will likely be found in these specific paths relative from
            // the application install directory
            string[] suffixPaths = { "common/Framework/bin/", "common/ACT/bin/" };
            foreach (var suffixPath in suffixPaths)
            {
                var sb = new StringBuilder();
                sb.Append(Path.Combine(installDir, suffixPath));
                sb.Append(Environment.OSVersion.Platform == PlatformID.Unix ? "Linux" : "Win");
                sb.Append(IntPtr.Size == 8 ? "64" : "32");
                gIronPySearchPaths.Add(Path.GetFullPath(sb.ToString()));
            }
            if (Environment.OSVersion.Platform == PlatformID.Unix)
            {
                GetAppendTokenizedEnvPaths("MONO_PATH", gIronPySearchPaths);
                GetAppendTokenizedEnvPaths("LD_LIBRARY_PATH", gIronPySearchPaths);
            }
            // PATH is searched last, so the application and IRONPYTHONPATH directories take
            // precedence over system-wide ones.
            GetAppendTokenizedEnvPaths("PATH", gIronPySearchPaths);

            foreach (var path in gIronPySearchPaths)
                Logger.LogDebug("Added \"" + path + "\" to IronPythonSearchPath list\n", "AssemblyUtil");

            return gIronPySearchPaths;
        }

        /// <summary>
        /// Searches for an engine assembly (DLL) and loads it if found
        /// </summary>
        /// <param name="assyName">name of assembly(with or without .dll extension)</param>
        /// <returns>the loaded C# Assembly</returns>
        public static Assembly SearchAndLoadAssembly(string assyName, string[] additionalPaths = null)
        {
            // add ".dll" to assyName if not already there
            if (!assyName.ToLower().EndsWith(".dll"))
                assyName += ".dll";

            // try additional paths first if given
            Assembly ret = DoSearchAndLoadAssembly(assyName, additionalPaths);

            if (ret != null)
                return ret;

            // otherwise, try the normal IronPython paths...
            ret = DoSearchAndLoadAssembly(assyName, IronPythonSearchPaths());
            if (ret == null)
                Logger.LogError("Unable to resolve Assembly:\"" + assyName + "\n", "AssemblyUtil.SearchAndLoadAssembly");

            return ret;
        }

        private static Assembly DoSearchAndLoadAssembly(string assyName, IEnumerable<string> searchPaths)
        {
            if (searchPaths != null)
            {
                foreach (var searchPath in searchPaths)
                {
                    string testPath = Path.Combine(searchPath, assyName);
                    if (File.Exists(testPath))
                    {
                        Logger.LogDebug("Resolved \"" + assyName + "\" as \"" + testPath + "\"\n",
                                        "AssemblyUtil.DoSearchAndLoadAssembly");
                        // The first path that contains the file wins. A file that exists but fails
                        // to load throws here, and the remaining paths are not tried.
                        return Assembly.LoadFrom(testPath);
                    }
                }
            }
            return null;
        }
    }
}
