// Starts the game as the engine would: the boot scene's objects, then one frame after another. It
// taps the first slot of the title screen and runs until the game is loading its first stage.
using System;
using System.IO;
using UnityEngine;

public static class Program
{
	public static int Main()
	{
		// A new save folder: each run starts a new game
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "red-example-" + Guid.NewGuid().ToString("N"));
		Scenes.Boot();

		Step("the title screen shows");
		Scenes.RunUntil(() => GameObject.Find("/ITitle") != null && GameObject.Find("/ITitle").GetComponent<ITitle>().IsWaiting());
		ITitle title = GameObject.Find("/ITitle").GetComponent<ITitle>();
		Step("slot 1: " + title.btSlot0Text.text + " | slot 2: " + title.btSlot1Text.text);

		Step("tap slot 1");
		Scenes.Tap(title.btSlot0.transform.position);
		if (!Scenes.RunUntil(() => GameObject.Find("/ITitle") == null))
			return Fail("the menu did not stop");
		Step("the menu has stopped, the game session loads");

		if (!Scenes.RunUntil(() => !ResManager.Instance.IsUnloaded("P1_Red")))
			return Fail("the first stage did not start loading");
		Step("the first stage (Intro, P1_Red) is loading");
		return 0;
	}

	private static void Step(string strText)
	{
		Console.WriteLine("[" + Time.time.ToString("0.00") + "s] " + strText);
	}

	private static int Fail(string strText)
	{
		Console.Error.WriteLine("Failed: " + strText);
		return 1;
	}
}
