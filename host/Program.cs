// The start: a console program that plays the engine's part for the game's scripts.
// Usage: dotnet run --project host -- [frames]   (default 600 frames of 1/30 s)
using System;
using StandIn;
using UnityEngine;

namespace Host
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			int frames = args.Length > 0 ? int.Parse(args[0]) : 600;
			Console.WriteLine("[host] PlayerPrefs folder: " + Application.persistentDataPath);
			GameScenes.RegisterAll();
			Engine.LoadFirstScene((int)Scenes.Menu);
			for (int i = 0; i < frames && !Application.QuitRequested; i++) Engine.Frame(1f / 30f);
			Application.Quit();
			Console.WriteLine("[host] ran " + Time.frameCount + " frames, " + Engine.Exceptions.Count + " exceptions");
			return 0;
		}
	}
}
