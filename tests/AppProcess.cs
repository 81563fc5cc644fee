using System;
using System.IO;
using System.Reflection;
using System.Runtime.Loader;
using Xunit;

// The app keeps its chart state in statics, as a phone keeps it for the life of the app's process, and the
// stand-in device and the app share one looper and one personal folder: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AstrologicalChartsPro.Tests
{
    /// <summary>
    /// One start of the app's process on the stand-in device: the app, the Android stand-in and the device are
    /// loaded afresh (their statics start anew, as a new process would), the launcher activity runs, and the
    /// device's typed commands go through StandIn.Device. A second AppProcess on the same data folder is the
    /// next start of the app, with the settings and files the first one left there.
    /// </summary>
    public sealed class AppProcess : IDisposable
    {
        static readonly string bin = Path.GetDirectoryName(typeof(AppProcess).Assembly.Location);
        readonly AssemblyLoadContext context = new ProcessContext();
        readonly object device;
        readonly MethodInfo run;
        readonly bool ownsData;

        public AppProcess(bool tablet = false, string dataDir = null)
        {
            ownsData = dataDir == null;
            DataDir = dataDir ?? Path.Combine(Path.GetTempPath(), "astro-test-" + Guid.NewGuid().ToString("N"));
            var type = context.LoadFromAssemblyPath(Path.Combine(bin, "Device.dll")).GetType("StandIn.Device");
            run = type.GetMethod("Run");
            device = Activator.CreateInstance(type, tablet, DataDir, null);
        }

        public string DataDir { get; }

        /// <summary>Everything the device printed so far.</summary>
        public string Transcript => (string)device.GetType().GetProperty("Transcript").GetValue(device);

        /// <summary>The app's process ended (Process.KillProcess).</summary>
        public bool Killed => (bool)device.GetType().GetProperty("Killed").GetValue(device);

        /// <summary>Types one command line on the device and returns what it printed.</summary>
        public string Run(string line) => (string)run.Invoke(device, new object[] { line });

        /// <summary>Types several command lines; returns what the last one printed.</summary>
        public string Run(params string[] lines)
        {
            string result = "";
            foreach (var line in lines)
                result = Run(line);
            return result;
        }

        public string Screen() => Run("screen");

        public void Dispose()
        {
            context.Unload();
            if (ownsData)
                try { Directory.Delete(DataDir, true); } catch (IOException) { }
        }

        /// <summary>Loads the device, the stand-in, the app and its packages from the test's folder.</summary>
        sealed class ProcessContext : AssemblyLoadContext
        {
            public ProcessContext() : base(isCollectible: true) { }

            protected override Assembly Load(AssemblyName name)
            {
                string path = Path.Combine(bin, name.Name + ".dll");
                if (name.Name.StartsWith("System.") || name.Name.StartsWith("Microsoft.") || name.Name.StartsWith("xunit") || !File.Exists(path))
                    return null;
                return LoadFromAssemblyPath(path);
            }
        }
    }
}
