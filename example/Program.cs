// Starts a scene as the player would: `dotnet run --project example -- [Menu|Game] [seconds]`.
using System;
using System.Globalization;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        string scene = args.Length > 0 ? args[0] : "Game";
        float seconds = args.Length > 1 ? float.Parse(args[1], CultureInfo.InvariantCulture) : 5f;
        Scenes.Register();
        Engine.LoadScene(scene);
        Engine.Run(seconds);
        Debug.Log("Ran " + scene + " for " + seconds + " s, frames: " + Time.frameCount + ", exceptions: " + Engine.exceptions.Count);
        return Engine.exceptions.Count == 0 ? 0 : 1;
    }
}
