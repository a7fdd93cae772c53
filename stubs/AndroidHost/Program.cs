// The host program: starts an app on the Android stand-in and reads the user's commands, one a
// line, from standard input (README: "Running on the Android stand-in").
using System;
using System.IO;
using System.Reflection;
using MonoAndroid;

namespace AndroidHost
{
    static class Program
    {
        static void Main(string[] args)
        {
            var app = "Quadarix.Mobile.AndroidApp";
            var phone = Path.Combine(AppContext.BaseDirectory, "phone.json");
            for (var i = 0; i < args.Length; i++)
            {
                if (args[i] == "--phone")
                    phone = args[++i];
                else
                    app = args[i];
            }

            using (var host = new Host(Phone.Load(phone)) { Echo = Console.Out })
            {
                host.Start(Assembly.Load(app));
                string line;
                while (!host.Quit && (line = Console.ReadLine()) != null)
                {
                    if (Console.IsInputRedirected)
                        Console.WriteLine("> " + line);
                    host.Run(line);
                }
            }
            // As Android ends an app's process, with whatever threads the app left running.
            Environment.Exit(0);
        }
    }
}
