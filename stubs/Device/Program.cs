// Stand-in for an Android device: the console program.
//   dotnet run --project stubs/Device [-- --tablet] [--data DIR]
// starts the app's launcher activity, then reads one command a line from standard input
// (screen, tap, long, type, pick, check, menu, tab, button, item, date, time, back, gps, alarms,
// fire, picked FILE, quit) and prints what the device shows as it happens. A view inside row N of a list is
// named ID@N (e.g. tap btnEdit@2); a view without an id by the type the screen shows for it
// (e.g. check CheckBox).
using System;

namespace StandIn
{
    static class Program
    {
        static int Main(string[] args)
        {
            bool tablet = false;
            string data = null;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--tablet")
                    tablet = true;
                else if (args[i] == "--data" && i + 1 < args.Length)
                    data = args[++i];
                else
                {
                    Console.Error.WriteLine("usage: Device [--tablet] [--data DIR]");
                    return 2;
                }
            }
            var device = new Device(tablet, data, Console.WriteLine);
            string line;
            while (!device.Killed && (line = Console.ReadLine()) != null && line.Trim() != "quit")
                device.Run(line);
            return 0;
        }
    }
}
