using System;
using System.IO;
using System.Collections.Generic;
using System.Reflection;
using Xunit;
using UnityEngine;

// What every test starts from: a new engine, no singleton left from another test, the game's own data
static class Game
{
	/// <summary>
	/// Read once when the class is first used, before any test moves Resources.Root, so Reset can
	/// put it back after CopyResources or TempResources.
	/// </summary>
	public static readonly string ResourcesRoot = Resources.Root;
	
	private static readonly Dictionary<string, Action> s_Scenes = new Dictionary<string, Action>();
	
	// What the test's own scene of that name holds, in place of the example's
	public static void Scene(string strName, Action build)
	{
		// A second scene of the same name replaces the first; Reset drops them all.
		s_Scenes[strName] = build;
	}
	
	/// <summary>
	/// With bNewSaveFolder false the last test's save folder is kept, so what it saved is read
	/// again.
	/// </summary>
	public static void Reset(bool bNewSaveFolder = true)
	{
		Engine.Reset();
		s_Scenes.Clear();
		Application.platform = RuntimePlatform.LinuxPlayer;
		IABAndroid.AnswerPaid(false);
		Resources.Root = ResourcesRoot;
		if (bNewSaveFolder)
			Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "red-save-" + Guid.NewGuid().ToString("N"));
		// Every closed Singleton<T> in the game's assembly has its private static s_Instance set
		// to null, so Instance is built anew. Open generic types are skipped, since a field of a
		// type with generic parameters cannot be set. A Singleton<T> without that field would make
		// GetField return null and SetValue throw.
		foreach (Type t in typeof(ResManager).Assembly.GetTypes())
			for (Type b = t.BaseType; b != null; b = b.BaseType)
				if (b.IsGenericType && b.GetGenericTypeDefinition() == typeof(Singleton<>) && !b.ContainsGenericParameters)
					b.GetField("s_Instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
	}
	
	// GameSession's stages, by the key that the save keeps the index of
	private static SortedDictionary<string, Type> Stages()
	{
		// A new GameSession is built only to read its private list. Its keys are sorted by the
		// default string comparer, so a new stage shifts the index of every stage after it.
		return (SortedDictionary<string, Type>)typeof(GameSession).GetField("m_lstStage", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(new GameSession());
	}
	
	// The place of a stage in GameSession's sorted list, which is what the save keeps
	public static int StageIndex(string strStage)
	{
		// -1 for a name not in the list, which Play would then save as the stage.
		return new List<string>(Stages().Keys).IndexOf(strStage);
	}
	
	// The game started as a player does: slot 0 holds these saved values and the stage, the title's first slot is tapped,
	// then frames run until the stage plays (its level is up and the loading screen gone)
	public static Level Play(string strStage, params (string, int)[] aSaved)
	{
		// Slot 0 is loaded before the writes so they go to it, and the title's first slot reads
		// them back.
		SaveManager.Instance.Load(0);
		SaveManager.Instance.SaveData(GameSession.SAVED_STAGE_KEY, StageIndex(strStage));
		foreach ((string strKey, int iValue) in aSaved)
			SaveManager.Instance.SaveData(strKey, iValue);
		Scenes.Boot();
		// Set after Boot, so a test's scene wins over any that Boot put under the same name.
		foreach (KeyValuePair<string, Action> scene in s_Scenes)
			Engine.Scenes[scene.Key] = scene.Value;
		Assert.True(Scenes.RunUntil(() => GameObject.Find("/ITitle") != null && GameObject.Find("/ITitle").GetComponent<ITitle>().IsWaiting()));
		Scenes.Tap(GameObject.Find("/ITitle").GetComponent<ITitle>().btSlot0.transform.position);
		Assert.True(Scenes.RunUntil(() => CurrentLevel() != null && CurrentLevel().GetStage() != null && GameObject.Find("HLoad") == null, 1200), "the stage " + strStage + " did not start");
		return CurrentLevel();
	}
	
	// The level whose stage runs now
	public static Level CurrentLevel()
	{
		// With more than one, the first in the order of Engine.Scenes' keys.
		foreach (Level level in LevelsInScene())
			if (level.GetStage() != null && !level.GetStage().IsUnloaded())
				return level;
		return null;
	}
	
	private static IEnumerable<Level> LevelsInScene()
	{
		foreach (string strRoot in Engine.Scenes.Keys)
		{
			// The leading "/" finds only root objects, one per scene name.
			GameObject root = GameObject.Find("/" + strRoot);
			if (root != null && root.GetComponent<Level>() != null)
				yield return root.GetComponent<Level>();
		}
	}
	
	// A tap on the level's object of that name, once the level plays again (no dialog, no minigame: the
	// level is not rendered in a texture) and the object is shown
	public static void Tap(string strObject)
	{
		// Found before the wait, so the object must exist even while hidden. If it does not, the
		// wait throws NullReferenceException.
		Transform obj = CurrentLevel().transform.Find(strObject);
		Assert.True(Scenes.RunUntil(() => !CurrentLevel().m_cameraLevel.camera.enabled && Bar() == null && obj.gameObject.activeInHierarchy, 300), strObject + " cannot be tapped");
		Tap(obj.position);
	}
	
	// A tap on the GUI button with that text
	public static void TapButton(string strText)
	{
		// Asserted first: Find alone would give an empty Rect for a missing text and tap a corner.
		// With two buttons of the same text, the first is tapped.
		Assert.Contains(GUI.Buttons, b => b.Key == strText);
		Rect r = GUI.Buttons.Find(b => b.Key == strText).Value;
		TapHUD(r.x + r.width / 2, r.y + r.height / 2);
	}
	
	// A tap on the HUD, at a point of its GUI (y down)
	public static void TapHUD(float x, float y)
	{
		// GUI y grows down and screen y up: on a screen 720 high, GUI y 40 is screen y 680.
		Tap(new Vector3(x, Screen.height - y, 0));
	}
	
	// The HUD's notepad button, which opens and closes the notepad
	public static void TapNotepad()
	{
		Assert.True(Scenes.RunUntil(() => CurrentLevel().GetComponent<HUD>().enabled, 300), "the HUD is not shown");
		TapHUD(40, 40);
	}
	
	// In the open notepad: a tap on the clue in the list, then on Analyse, and frames until the analysis ends
	public static void Analyse(string strClue, string strSavedKey)
	{
		TapButton(strClue);
		TapButton("Analyse");
		Assert.True(Scenes.RunUntil(() => Notepad.IsClueAnalysed(strSavedKey), 300), strClue + " was not analysed");
	}
	
	// A tap where there is nothing, as the player does to end a dialog line
	public static void TapScreen()
	{
		Tap(new Vector3(Screen.width / 2, Screen.height / 2, 0));
	}
	
	public static void Tap(Vector3 position)
	{
		// The condition is never true, so exactly 20 frames always run before the tap.
		Scenes.RunUntil(() => false, 20);
		Scenes.Tap(position);
		// One frame after the tap lets it be handled before the caller looks.
		Engine.RunFrame();
	}
	
	// Frames until the stage's level plays after a change of stage, with iStage saved for it (but the credits)
	public static bool Reached(string strStage, int iMaxFrames = 1200)
	{
		// Only for the credits stage is the saved index not checked.
		return Scenes.RunUntil(() => CurrentLevel() != null && CurrentLevel().GetStage().GetType() == StageType(strStage) && GameObject.Find("HLoad") == null
			&& (strStage == Stage_Credits_P4.NAME || SaveManager.Instance.GetSavedData(GameSession.SAVED_STAGE_KEY) == StageIndex(strStage)), iMaxFrames);
	}
	
	private static Type StageType(string strStage)
	{
		return Stages()[strStage];
	}
	
	// Taps the screen until the in-game bar or the dialog screen shows this line
	public static void WaitFor(string strLine)
	{
		Assert.True(Scenes.RunUntil(() => Bar() == strLine || Texts().Contains(strLine), 300), "never shown: " + strLine);
	}
	
	// Ends the line on screen, once it is shown
	public static void Read(string strLine)
	{
		WaitFor(strLine);
		TapScreen();
	}
	
	// Reads the question of a QCM, taps answer i, then reads that answer
	public static void Answer(string strQuestion, int iAnswer)
	{
		Read(strQuestion);
		IDialog ui = GameObject.Find("/IDialog").GetComponent<IDialog>();
		Assert.True(Scenes.RunUntil(() => ui.qcm.activeSelf && ui.qcmChoices[iAnswer].activeSelf), "no answers shown");
		// Read before the tap, so the answer's line can be waited for once the choices go.
		string strAnswer = ui.qcmChoices[iAnswer].transform.Find("TXT").GetComponent<CCText>().Text;
		Tap(ui.qcmChoices[iAnswer].transform.position);
		Read(strAnswer);
	}
	
	// Every text that the screens show now
	public static List<string> Texts()
	{
		List<string> lst = new List<string>();
		foreach (string strRoot in new[] { "IDialog" })
		{
			GameObject root = GameObject.Find("/" + strRoot);
			if (root != null)
				foreach (CCText txt in root.transform.GetComponentsInChildren<CCText>())
					if (txt.Text != string.Empty)
						lst.Add(txt.Text);
		}
		return lst;
	}
	
	// The line of the in-game dialog bar
	public static string Bar()
	{
		GameObject root = GameObject.Find("/IDialog");
		// Null when there is no dialog or its bar is hidden, so null means no line is on the bar.
		return root != null && root.GetComponent<IDialog>().HDialog.activeInHierarchy ? root.GetComponent<IDialog>().HDialogText.Text : null;
	}
	
	// Runs the ResManager's updates until the bundle is loaded
	public static void LoadBundle(string strName)
	{
		// At most 20 updates and no assertion: a bundle still not loaded is left so, and the
		// caller must check.
		for (int i = 0; i < 20 && !ResManager.Instance.IsLoaded(strName); i++)
			ResManager.Instance.Update();
	}
	
	// A copy of the game's data that the test may change, used from now on
	public static string CopyResources()
	{
		string root = Path.Combine(Path.GetTempPath(), "red-res-" + Guid.NewGuid().ToString("N"));
		foreach (string file in Directory.GetFiles(ResourcesRoot, "*", SearchOption.AllDirectories))
		{
			// Each file keeps its path below the root. The root is new, so File.Copy never meets
			// an existing file.
			string copy = Path.Combine(root, Path.GetRelativePath(ResourcesRoot, file));
			Directory.CreateDirectory(Path.GetDirectoryName(copy));
			File.Copy(file, copy);
		}
		Resources.Root = root;
		return root;
	}
	
	// A Resources folder of the test's own, with the given files
	public static string TempResources(params string[] pathAndText)
	{
		string root = Path.Combine(Path.GetTempPath(), "red-res-" + Guid.NewGuid().ToString("N"));
		// Paths and texts alternate: ("a/b.txt", "x", "c.txt", "y") writes two files, and an odd
		// count throws on the last path.
		for (int i = 0; i < pathAndText.Length; i += 2)
		{
			string file = Path.Combine(root, pathAndText[i]);
			Directory.CreateDirectory(Path.GetDirectoryName(file));
			File.WriteAllText(file, pathAndText[i + 1]);
		}
		Resources.Root = root;
		return root;
	}
}
