// The start: does Unity's part. Registers the scenes and resources, loads Intro, runs frames of
// 1/40 s and takes the player's input as one command a line (see Host).
using System;
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        Host.Start();
        string line;
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
            Host.Execute(line);
    }
}
