// Starts each test from a clean state and runs the example's typed commands; the game's statics are shared,
// so the tests run one at a time.
using System;
using System.IO;
using System.Linq;
using UnityEngine;

[assembly: Xunit.CollectionBehavior (DisableTestParallelization = true)]

static class Play {
	public static StringWriter Start (RuntimePlatform platform = RuntimePlatform.Android) {
		PlayerPrefs.DeleteAll ();
		UIManager.gameStart = PuzzleManager.isDisableHelp = GameManager.isVerified = GameManager.activeLevel = false;
		GameManager.LoadedAsset = null;
		var output = new StringWriter ();
		Console.SetOut (output);
		Host.Start (platform);
		return output;
	}

	public static void Do (params string[] lines) {
		foreach (var line in lines) Host.Do (line);
	}

	public static GameObject Get (string name) => Engine.objects.First (g => g.name == name);
}
