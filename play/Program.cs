using System;
using UnityEngine;

namespace Play
{
    /// <summary>
    /// Starts the game on the Splash scene and reads commands until quit or the end of input:
    /// click NAME | click X Y | press NAME | release NAME | wait SECONDS | quit.
    /// </summary>
    public static class Program
    {
        public static int Main()
        {
            Host.Start();
            Console.Write(Host.Screen());
            string line;
            while (!PlayerLoop.QuitRequested && (line = Console.ReadLine()) != null)
            {
                Console.WriteLine("> " + line.Trim());
                Console.Write(Host.Execute(line));
            }
            return 0;
        }
    }
}
