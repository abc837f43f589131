using System;
using System.Linq;
using ComLibraryForShell;

namespace Example
{
    /// <summary>
    /// The extension's start as Explorer drives it: usage is Example.exe PATH... [--click N]. It
    /// lists the menu for the paths and, with --click, picks item N as the user would.
    /// </summary>
    internal static class Program
    {
        private static void Main(string[] args)
        {
            var click = Array.IndexOf(args, "--click");
            var paths = click < 0 ? args : args.Take(click).Concat(args.Skip(click + 2)).ToArray();
            var menu = new CompressShellContextComLY().ShowMenu(paths);
            for (var i = 0; i < menu.Items.Count; i++)
                Console.WriteLine($"{i + 1}. {menu.Items[i].Text}{(menu.Items[i].Image != null ? " [icon]" : "")}");
            if (click >= 0)
                menu.Items[int.Parse(args[click + 1]) - 1].PerformClick();
        }
    }
}
