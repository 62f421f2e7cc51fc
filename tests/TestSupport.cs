using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Xunit;

namespace sollazo.Tests
{
    /// <summary>
    /// Tests that change the process-wide App settings (the Com setting among them) run one at a time.
    /// </summary>
    [CollectionDefinition("App settings", DisableParallelization = true)]
    public class AppSettingsCollection
    {
    }

    internal static class Repo
    {
        /// <summary>
        /// The checkout's root: the first folder above the test's output that holds the solution.
        /// </summary>
        public static string Root
        {
            get
            {
                var dir = new DirectoryInfo(AppContext.BaseDirectory);
                while (!System.IO.File.Exists(Path.Combine(dir.FullName, "sollazo.sln")))
                    dir = dir.Parent;
                return dir.FullName;
            }
        }

        public static string File(params string[] parts) => Path.Combine(new[] { Root }.Concat(parts).ToArray());
    }
}
