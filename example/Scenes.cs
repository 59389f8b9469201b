// What the engine's scenes would hold, made by hand: the scenes themselves are not part of the project.
// Each builder makes the scene's root, named after the scene, with the components the code looks up
// and a blank child object for each field the code uses.
using System;
using System.Reflection;
using UnityEngine;

public static class Scenes
{
	private static int s_iButton;

	// The boot scene: the object carrying Red and the loading screen HLoad
	public static readonly string[] PORTRAITS = { "Red_Neutral", "Red_Attentif", "Red_Colere", "Robert_Neutral", "Robert_Confus",
		"Theresa_Neutral", "Theresa_Angry", "Sonia_Neutral", "Sonia_Angry", "Raoul_Neutral", "Raoul_Hallu", "Carlos_Neutral",
		"Telephone", "Tutorial", "Doorkeeper", "Radio" };

	public static GameObject Boot()
	{
		Engine.Scenes["ITitle"] = () => Title();
		Engine.Scenes["IDialog"] = () => Dialog();
		Engine.Scenes["IReward"] = () => Reward();
		Engine.Scenes["LevelCommon"] = () => LevelCommon();
		Engine.Scenes["WRed"] = () => Level("WRed", "Computer", "Proofs", "Exit", "Cases", "Books", "Stove", "Stairs");
		Engine.Scenes["WRaoul"] = () => Level("WRaoul", "LaunchElectricBox", "MoveToBridge", "MoveToRaoul2", "Douille", "GasStation", "GunFamilly", "TheBest");
		Engine.Scenes["ElectricBox"] = () => Level("ElectricBox", "CadenasInteraction", "InterrupteurInteraction", "cylinder", "warning", "logo", "schema")
			.Add("CodeWin", "LightIcone", "PointLightIcone01", "PointLightIcone02", "PointLightIcone03", "PointLightIcone04", "ElectricBoxOpen", "ElectricBoxClose")
			.Clips("EBoxCloseToOpen", "LightIcone_OffToOn").Minigame<MGElectricBoxCadenas>("Cadenas").Minigame<MGElectricBoxInterrupteur>("Interrupteur");
		Engine.Scenes["WBridge"] = () => Level("WBridge", "Robert", "MoveToRaoul", "MoveToBridge2", "Blood", "Papernews", "Trash", "Clim", "MoveToCarlos").Add("Echelle_Up", "Echelle_Down");
		GameObject load = new GameObject("HLoad");
		load.AddComponent<UserInterface>();
		Wire(load.transform);
		GameObject boot = new GameObject("Red");
		boot.AddComponent<Red>();
		return boot;
	}

	public static ITitle Title()
	{
		GameObject root = new GameObject("ITitle");
		ITitle title = root.AddComponent<ITitle>();
		Wire(root.transform);
		return title;
	}

	// The dialog screen: patterns of speech bubbles, portraits, the puzzle panels, the fade and the in-game bar
	public static IDialog Dialog()
	{
		GameObject root = new GameObject("IDialog");
		IDialog ui = root.AddComponent<IDialog>();
		ui.interactiveCameras = new Camera[] { Child(root, "InteractiveCamera").AddComponent<Camera>() };
		ui.interactiveCamerasRatio = new float[] { 16.0f / 9.0f };
		ui.arrayPattern = new GameObject[2 * 2 * 4];
		int i = 0;
		foreach (string strPrefix in new[] { "Normal", "InGame_Normal" })
			foreach (string strSide in new[] { "_Left", "_Right" })
				foreach (string strShort in new[] { "", "_Short01", "_Short02", "_Short03" })
					ui.arrayPattern[i++] = Text(Child(root, strPrefix + strSide + strShort)).transform.parent.gameObject;
		ui.arrayPnj = new GameObject[PORTRAITS.Length];
		for (i = 0; i < PORTRAITS.Length; i++)
		{
			GameObject pnj = Child(root, PORTRAITS[i]);
			pnj.AddComponent<Renderer>();
			Child(pnj, PORTRAITS[i] + "_Dummy");
			ui.arrayPnj[i] = pnj;
		}
		ui.qcmQuestion = Text(Child(root, "qcmQuestion")).transform.parent.gameObject;
		ui.qcmChoices = new GameObject[4];
		for (i = 0; i < 4; i++)
		{
			GameObject choice = Text(Child(root, "qcmChoice" + i)).transform.parent.gameObject;
			Button(choice);
			Child(choice, "Bar").AddComponent<Renderer>();
			ui.qcmChoices[i] = choice;
		}
		ui.Fade = Child(root, "Fade");
		Clips(ui.Fade, "FadeLevel_Intro", "FadeLevel_Extro");
		ui.HDialog = Child(root, "HDialog");
		Clips(ui.HDialog, "HDialog_In", "HDialog_Out");
		ui.HDialogMat = Child(root, "HDialogMat");
		ui.HDialogMat.AddComponent<Renderer>();
		ui.HDialogText = Child(root, "HDialogText").AddComponent<CCText>();
		Wire(root.transform);
		return ui;
	}

	// The reward screen: its animation calls IReward.OnAnimEnd at its end
	public static IReward Reward()
	{
		GameObject root = new GameObject("IReward");
		IReward reward = root.AddComponent<IReward>();
		Clips(root, "HUD_On");
		foreach (AnimationState state in root.animation)
			state.clip.AddEvent(new AnimationEvent { time = state.clip.length, functionName = "OnAnimEnd" });
		Wire(root.transform);
		return reward;
	}

	// A level: its Level with the level camera, the camera that shows it rendered in a texture, and
	// its clickable objects in the order the stages index them
	public static Level Level(string strRoot, params string[] aClickable)
	{
		GameObject root = new GameObject(strRoot);
		root.AddComponent<Animation>();
		Level level = root.AddComponent<Level>();
		level.usrCamera = Child(root, "Camera").AddComponent<Camera>();
		level.usrTargetCamera1 = Child(root, "Target").transform;
		GameObject cam = Child(root, "CameraLevel");
		cam.AddComponent<Camera>();
		level.m_cameraLevel = cam.AddComponent<CameraLevel>();
		level.m_cameraLevel.mMaterial = new Material();
		foreach (string strName in aClickable)
			Button(Child(root, strName));
		root.AddComponent<HUD>();
		return level;
	}

	// Animation clips on the level root
	public static Level Clips(this Level level, params string[] aClips)
	{
		Clips(level.gameObject, aClips);
		return level;
	}

	// A minigame of the level, with its own camera; it has no part of its own to set unless the test gives them
	public static Level Minigame<T>(this Level level, string strName) where T : Minigame
	{
		GameObject go = Child(level.gameObject, strName);
		T mg = go.AddComponent<T>();
		mg.usrCamera = Child(go, strName + "Camera").AddComponent<Camera>();
		level.miniGames = Append(level.miniGames, mg);
		level.mgCameras = Append(level.mgCameras, mg.usrCamera);
		return level;
	}

	private static T[] Append<T>(T[] array, T item)
	{
		T[] result = new T[array.Length + 1];
		array.CopyTo(result, 0);
		result[array.Length] = item;
		return result;
	}

	// Plain objects under the level that the stages find by name
	public static Level Add(this Level level, params string[] aNames)
	{
		foreach (string strName in aNames)
			Child(level.gameObject, strName);
		return level;
	}

	// What every level loads with it: the common success animation of the minigames
	public static GameObject LevelCommon()
	{
		GameObject root = new GameObject("LevelCommon");
		Clips(Child(root, "IReward"), "IReward_On");
		return root;
	}

	public static GameObject Child(GameObject parent, string strName)
	{
		GameObject child = new GameObject(strName);
		child.transform.parent = parent.transform;
		return child;
	}

	// A tappable box the size of a button, on the next free place of the grid
	public static Collider Button(GameObject go)
	{
		go.transform.position = new Vector3(60 + 120 * (s_iButton % 10), 60 + 120 * (s_iButton / 10 % 5), 0);
		go.transform.localScale = new Vector3(100, 100, 1);
		s_iButton++;
		return go.AddComponent<BoxCollider>();
	}

	// Animation clips of half a second
	public static void Clips(GameObject go, params string[] aClips)
	{
		Animation anim = go.GetComponent<Animation>() ?? go.AddComponent<Animation>();
		foreach (string strClip in aClips)
			anim.AddClip(new AnimationClip(strClip, 0.5f), strClip);
	}

	// The text box child TXT that the dialog screen writes into
	private static CCText Text(GameObject go)
	{
		go.AddComponent<Renderer>();
		GameObject txt = Child(go, "TXT");
		txt.AddComponent<Renderer>();
		return txt.AddComponent<CCText>();
	}

	// A press then a release at a screen point, a frame each
	public static void Tap(Vector3 position)
	{
		Input.SetMouse(position, true);
		Engine.RunFrame();
		Input.SetMouse(position, false);
		Engine.RunFrame();
	}

	// Runs frames until the condition holds (false if it never does)
	public static bool RunUntil(Func<bool> condition, int iMaxFrames = 600)
	{
		for (int i = 0; i < iMaxFrames; i++)
		{
			if (condition())
				return true;
			Engine.RunFrame();
		}
		return condition();
	}

	// Fills each empty field that the scene would have set: a script already in the scene, else a
	// child named after the field; colliders are laid out on a grid so that each can be tapped.
	public static void Wire(Transform root)
	{
		bool bCreated = true;
		while (bCreated)
		{
			bCreated = false;
			foreach (MonoBehaviour mb in root.GetComponentsInChildren<MonoBehaviour>())
				foreach (FieldInfo f in mb.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
				{
					Type t = f.FieldType;
					if (f.GetValue(mb) as UnityEngine.Object || !(typeof(Component).IsAssignableFrom(t) || t == typeof(GameObject)))
						continue;
					Component existing = typeof(MonoBehaviour).IsAssignableFrom(t) ? Find(root, t) : null;
					if (existing != null)
					{
						f.SetValue(mb, existing);
						continue;
					}
					GameObject child = new GameObject(f.Name);
					child.transform.parent = mb.transform;
					bCreated = true;
					if (t == typeof(GameObject))
					{
						f.SetValue(mb, child);
						continue;
					}
					f.SetValue(mb, typeof(Collider).IsAssignableFrom(t) ? Button(child) : child.AddComponent(t));
				}
		}
	}

	private static Component Find(Transform root, Type t)
	{
		foreach (Component c in root.GetComponentsInChildren<Component>())
			if (t.IsInstanceOfType(c))
				return c;
		return null;
	}
}
