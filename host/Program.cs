using System;
using UnityEngine;

// Reads one command a line from standard input and runs frames between them.
public static class Program
{
    public static void Main()
    {
        GameHost.Start(Environment.GetEnvironmentVariable("GAME_DATA_PATH"));
        string line;
        while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null)
        {
            if (line.Trim() == "quit")
            {
                break;
            }
            string output = GameHost.Run(line);
            if (output.Length > 0)
            {
                Console.WriteLine(output);
            }
        }
    }
}
