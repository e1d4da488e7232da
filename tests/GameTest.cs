// Base of the tests: one engine for all (no parallel runs), a fresh save folder and a fresh start
// from Intro for each test, driven with the host's own commands.
using System;
using System.IO;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
    protected readonly string SaveFolder = Directory.CreateTempSubdirectory("drift-test").FullName;

    protected GameTest()
    {
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", SaveFolder);
        Host.Start();
    }

    // Runs the host's commands, one a line.
    protected static void Play(string commands)
    {
        foreach (string line in commands.Split('\n'))
            Host.Execute(line.Trim());
    }

    // Intro, Home, LevelSelection, the mode and the track, as the player goes.
    protected static GameManager Race(string launch, int track = 0)
    {
        Play("wait 3.5\ncall HomeManager.LoadGame\nwait 0.1\ncall LevelSelectionManager." + launch);
        if (launch != "LaunchInfinityMode")
            Play("call LevelSelectionManager.SelectTrack " + track + "\nwait 1");
        Play("wait 0.5");
        return Find<GameManager>();
    }

    protected static T Find<T>() where T : Object
    {
        return Object.FindObjectOfType<T>();
    }

    protected static GlobalsSingleton Globals
    {
        get { return GlobalsSingleton.Instance; }
    }

    protected static bool Logged(string text)
    {
        return Engine.Lines.Exists(line => line.Contains(text));
    }

    public void Dispose()
    {
        Engine.Reset();
        Directory.Delete(SaveFolder, true);
    }
}
