using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

//The engine is static state: the tests run one at a time
[assembly: CollectionBehavior(DisableTestParallelization = true)]

//Runs the example's commands on a save of its own, or on an earlier session's, and returns what they print
public class Session
{
    /// <summary>
    /// The save file's path; pass it to a new Session to restart on the same save.
    /// </summary>
    public readonly string prefs;
    Host host;

    public Session(string savedPrefs = null)
    {
        //The last test's scene closes, and saves, before the save changes
        UnityEngine.SceneManagement.SceneManager.builder = name => { };
        UnityEngine.SceneManagement.SceneManager.LoadScene("");
        Engine.Load();
        host = new Host();
        prefs = savedPrefs ?? Path.GetTempFileName();
        // GetTempFileName creates the file, so it is deleted to start with no save.
        if (savedPrefs == null) { File.Delete(prefs); }
        // PlayerPrefs reads and writes the file this names.
        Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", prefs);
        Application.quitting = false;
    }

    public string Run(string commands)
    {
        StringWriter output = new StringWriter();
        // Each Run captures only the output of its own commands.
        Console.SetOut(output);
        // Lines are trimmed so the indentation of verbatim command blocks drops.
        foreach (string line in commands.Split('\n')) { host.Run(line.Trim()); }
        return output.ToString();
    }

    //The value of a get
    public string Get(string path, string member)
    {
        string answer = Run("get \"" + path + "\" " + member);
        return answer.Substring(answer.IndexOf(" = ") + 3).TrimEnd('\r', '\n');
    }

    public GameObject[] Roots(string name) => UnityEngine.SceneManagement.SceneManager.GetActiveScene().GetRootGameObjects().Where(r => r.name == name).ToArray();
}
