// Stand-in for Android: the Android.OS types that the app uses.
using System.IO;

namespace Android.OS
{
    /// <summary>Saved instance state; the app only passes it on (always null here).</summary>
    public sealed class Bundle : Java.Lang.Object
    {
    }

    public static class Build
    {
        public static class VERSION
        {
            /// <summary>The stand-in is an Android 7.0 device.</summary>
            public static BuildVersionCodes SdkInt => BuildVersionCodes.N;
        }
    }

    public enum BuildVersionCodes
    {
        M = 23,
        N = 24
    }

    /// <summary>External storage is the folder sdcard/ inside the device's data folder.</summary>
    public static class Environment
    {
        public static string DirectoryDownloads => "Download";

        public static string DirectoryPictures => "Pictures";

        public static Java.IO.File GetExternalStoragePublicDirectory(string type)
        {
            var path = Path.Combine(Host.DataDir, "sdcard", type);
            Directory.CreateDirectory(path);
            return new Java.IO.File(path);
        }
    }

    public static class Process
    {
        public static int MyPid() => System.Environment.ProcessId;

        /// <summary>Ends the app's process, as on a phone: the device stops.</summary>
        public static void KillProcess(int pid) => Host.Kill();
    }

    public static class SystemClock
    {
        /// <summary>Milliseconds since the device started.</summary>
        public static long ElapsedRealtime() => Host.Uptime;
    }
}
