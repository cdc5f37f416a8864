// Starts the game on the stand-ins: `dotnet run --project example [-- --four-scenes] [--target image|udt|objectreco]
// [--language English|Korean|Chinese|...]`, then reads host events from stdin (see README).
using System;
using UnityEngine;

namespace Example
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            // Without flags, the game runs the two-scene build with image targets.
            bool four = false;
            var type = VuforiaSDKHandler.TargetType.ImageTarget;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--four-scenes") four = true;
                else if (args[i] == "--target" && i + 1 < args.Length)
                {
                    // The value after --target is taken by pre-incrementing i, so the loop does
                    // not read it again as a flag. Matching ignores case, and any other value,
                    // such as "foo", falls back to ImageTarget.
                    string t = args[++i].ToLowerInvariant();
                    type = t == "udt" ? VuforiaSDKHandler.TargetType.UserDefinedType
                        : t == "objectreco" ? VuforiaSDKHandler.TargetType.ObjectReco : VuforiaSDKHandler.TargetType.ImageTarget;
                }
                else if (args[i] == "--language" && i + 1 < args.Length)
                    Application.systemLanguage = (SystemLanguage)Enum.Parse(typeof(SystemLanguage), args[++i], true);
            }

            // Host events are read only after the game has booted and the start-up frames have
            // run.
            Host.Boot(four, type);
            Host.RunUntilStarted();
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                // Each input line is echoed so the output pairs every event with its effects.
                Console.WriteLine("> " + line);
                if (!Host.Execute(line)) break;
            }
            // A "quit" event or the end of stdin ends the loop without the game quitting, which
            // prints "host stopped".
            Console.WriteLine(EngineHost.QuitRequested ? "the program quit" : "host stopped");
            return 0;
        }
    }
}
