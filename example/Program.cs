// Starts the game as the engine would: the boot scene's objects, then one frame after another. It
// taps the first slot of the title screen, then taps through the Intro's dialog on to the bridge.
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

		// The Intro plays its dialog: a tap ends each line
		if (!TapUntil(() => ResManager.Instance.IsLoaded("P1_Bridge") && GameObject.Find("/WBridge") != null && GameObject.Find("/WRed") == null))
			return Fail("the Intro did not lead to the bridge");
		Step("the Intro's dialog has ended: the bridge (P1_Bridge) is loading");
		if (!TapUntil(() => SaveManager.Instance.GetSavedData(Stage_Bridge_P1.NAME) == 1))
			return Fail("the bridge's first dialog did not end");
		Step("on the bridge, its first dialog has ended (step " + SaveManager.Instance.GetSavedData(Stage_Bridge_P1.NAME) + ")");
		return 0;
	}

	// Taps the middle of the screen every half second until the condition holds
	private static bool TapUntil(Func<bool> condition)
	{
		for (int i = 0; i < 100 && !condition(); i++)
		{
			Scenes.Tap(new Vector3(Screen.width / 2, Screen.height / 2, 0));
			Scenes.RunUntil(condition, 15);
		}
		return condition();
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
