using System;
using System.IO;
using System.Linq;

/// <summary>
/// Starts the game at the boot scene and reads commands, one a line, from the file given as the
/// argument or from standard input. --lite builds the lite version's scenes.
/// </summary>
static class Program
{
    static int Main(string[] args)
    {
        GameHost host = new GameHost(args.Contains("--lite"));
        string file = args.FirstOrDefault(a => !a.StartsWith("--"));
        TextReader input = file != null ? new StreamReader(file) : Console.In;
        string line;
        while ((line = input.ReadLine()) != null)
            if (!host.Run(line)) return 0;
        return 0;
    }
}
