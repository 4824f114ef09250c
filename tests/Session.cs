using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

//The engine is static state: the tests run one at a time
[assembly: CollectionBehavior(DisableTestParallelization = true)]

//Runs the example's commands on a save of its own, and returns what they print
public class Session
{
    public readonly string prefs = Path.GetTempFileName();
    Host host = new Host();

    public Session()
    {
        File.Delete(prefs);
        Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", prefs);
        Application.quitting = false;
    }

    public string Run(string commands)
    {
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        foreach (string line in commands.Split('\n')) { host.Run(line); }
        return output.ToString();
    }

    //The value of a get
    public string Get(string path, string member) => Run("get \"" + path + "\" " + member).Trim().Split(" = ", 2).Last();
}
