// The example that does the engine's part: builds each scene in code, runs the frame loop and
// takes typed commands, one a line, from standard input or from a file given as argument.
// Options: --tvos starts the tvOS menu and workshop; --test-scene starts the scene of test components.
using System;
using System.IO;
using System.Linq;

public static class Program
{
    public static int Main(string[] args)
    {
        var host = new GameHost(args.Contains("--tvos"));
        string file = args.FirstOrDefault(a => !a.StartsWith("--"));
        TextReader input = file != null ? new StreamReader(file) : Console.In;
        host.Start(args.Contains("--test-scene") ? "Test" : "Start");
        string line;
        while ((line = input.ReadLine()) != null)
        {
            if (line.Trim() == "quit") break;
            string output = host.Run(line);
            if (output.Length > 0) Console.WriteLine(output);
        }
        return 0;
    }
}
