// Stand-in for the companion program (PictureZipMaster.exe) that the context menu starts. It
// compresses nothing: it splits its one argument on '|' as RunCommand joins it, and appends the
// command and each path, one a line, to PictureZipMaster.log beside itself, and prints them.
using System;
using System.IO;

namespace PictureZipMaster
{
    internal static class Program
    {
        private static void Main(string[] args)
        {
            var lines = args[0].Split('|');
            File.AppendAllLines(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PictureZipMaster.log"), lines);
            foreach (var line in lines)
                Console.WriteLine(line);
        }
    }
}
