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

    /// <summary>
    /// A socat process and the pseudo-terminal links it makes; Dispose stops it and what it started.
    /// </summary>
    internal sealed class Socat : IDisposable
    {
        private readonly Process _process;
        private readonly string[] _links;

        public Socat(string fileName, string arguments, params string[] links)
        {
            _links = links;
            _process = Process.Start(new ProcessStartInfo(fileName, arguments) { UseShellExecute = false });
            Assert.True(SpinWait.SpinUntil(() => links.All(System.IO.File.Exists), TimeSpan.FromSeconds(10)),
                "socat made no " + string.Join(", ", links));
        }

        /// <summary>
        /// The resistance tester's stand-in on a new link, answering Single with the readings in turn.
        /// </summary>
        public static Socat Tester(out string link, params string[] readings)
        {
            link = NewLink();
            return new Socat("bash", $"\"{Repo.File("stubs", "tester.sh")}\" {link} {string.Join(" ", readings)}", link);
        }

        public static string NewLink() => Path.Combine(Path.GetTempPath(), "tty" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            _process.Kill(true);
            _process.WaitForExit();
            _process.Dispose();
            foreach (var link in _links)
                System.IO.File.Delete(link);
        }
    }
}
