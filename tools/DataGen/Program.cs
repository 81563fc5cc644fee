using System;
using System.Diagnostics;
using System.IO;

namespace DataGen
{
    /// <summary>
    /// Writes the nine SQLite files that MainActivity copies from the assets into the folder given
    /// as the only argument (the build passes the repository's Assets/). Files that already exist
    /// are kept, so a run makes only the missing ones.
    /// </summary>
    static class Program
    {
        static int Main(string[] args)
        {
            if (args.Length != 1)
            {
                Console.Error.WriteLine("usage: DataGen <output folder>");
                return 2;
            }
            var dir = Directory.CreateDirectory(args[0]).FullName;
            var watch = Stopwatch.StartNew();
            Ephemeris.Write(dir);
            Zones.Write(dir);
            Texts.Write(dir);
            Console.WriteLine("DataGen: {0} ready in {1:F1} s", dir, watch.Elapsed.TotalSeconds);
            return 0;
        }
    }
}
