// The phone's stand-in, its start: dotnet run --project stubs/Host -- [--platform Android|iOS] [--data DIR]
// Starts App and reads commands, one a line, printing the screen after each.
using System;
using System.IO;

namespace AlvoNix.Host
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var platform = "Android";
            var data = Path.Combine(Path.GetTempPath(), "alvonix-phone-" + Guid.NewGuid().ToString("N").Substring(0, 8));
            for (var i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--platform")
                {
                    platform = args[i + 1];
                }
                else if (args[i] == "--data")
                {
                    data = args[i + 1];
                }
            }
            Console.WriteLine("phone: " + platform + ", data in " + Path.GetFullPath(data));
            using (var phone = new Phone(data, platform))
            {
                Console.WriteLine(phone.Screen());
                string line;
                while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
                {
                    Console.WriteLine("> " + line);
                    Console.WriteLine(phone.Run(line));
                }
            }
        }
    }
}
