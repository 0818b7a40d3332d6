// The start: a console host that plays the engine's part. Reads one command a line until `quit` or the end.
using System;

public static class Program
{
    public static int Main(string[] args)
    {
        bool edit = false;
        string data = null;
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--edit") edit = true;
            else if (args[i] == "--data" && i + 1 < args.Length) data = args[++i];
        }
        Host.Start(edit, data);
        string line;
        while (!UnityEngine.EngineHost.QuitRequested && (line = Console.ReadLine()) != null)
        {
            if (line.Trim() == "quit") break;
            Host.Execute(line);
        }
        return 0;
    }
}
