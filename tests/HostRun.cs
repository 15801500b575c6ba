// Runs the host as a user does, `dotnet host.dll`, with commands on standard input and the save
// folder pointed at a test folder; returns what it printed.
using System;
using System.Diagnostics;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class HostRun
{
    public static string NewData()
    {
        string dir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        return dir;
    }

    public static string Run(string commands, string data = null, string options = "")
    {
        var psi = new ProcessStartInfo("dotnet", "host.dll " + options)
        {
            WorkingDirectory = AppContext.BaseDirectory,
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
        };
        psi.Environment["PERSISTENT_DATA_PATH"] = data ?? NewData();
        using var p = Process.Start(psi);
        var err = p.StandardError.ReadToEndAsync();
        p.StandardInput.Write(commands.Replace("; ", "\n") + "\nquit\n");
        p.StandardInput.Close();
        string output = p.StandardOutput.ReadToEnd();
        p.WaitForExit();
        Assert.DoesNotContain("Exception", err.Result);
        return output;
    }

    // A data folder holding a new save with the test's changes, as the game would write it.
    public static string WithSave(Action<SGamePackageSaveNew> edit)
    {
        string dir = NewData();
        var save = new SGamePackageSaveNew();
        edit(save);
        save.pre_save();
        File.WriteAllText(Path.Combine(dir, "save.json"), JsonUtility.ToJson(save));
        return dir;
    }

    public static SGamePackageSaveNew Save(string dir) =>
        JsonUtility.FromJson<SGamePackageSaveNew>(File.ReadAllText(Path.Combine(dir, "save.json")));
}
