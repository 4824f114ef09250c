using System;
using System.IO;
using UnityEngine;

//Reads commands, one a line, from the file named or the terminal
public static class Program
{
    public static void Main(string[] args)
    {
        Host host = new Host();
        TextReader input = args.Length > 0 ? File.OpenText(args[0]) : Console.In;
        string line;
        while (!Application.quitting && (line = input.ReadLine()) != null)
        {
            host.Run(line);
        }
    }
}
