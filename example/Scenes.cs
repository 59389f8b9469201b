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
		s_iButton = 0;
		Engine.Scenes["ITitle"] = () => Title();
		Engine.Scenes["IDialog"] = () => Dialog();
		Engine.Scenes["IReward"] = () => Reward();
		Engine.Scenes["LevelCommon"] = () => LevelCommon();
		Levels();
		GameObject load = new GameObject("HLoad");
		load.AddComponent<UserInterface>();
		Wire(load.transform);
		GameObject boot = new GameObject("Red");
		boot.AddComponent<Red>();
		return boot;
	}

	// The level scenes: clickable objects in the order the stages index them, then what the stages find by
	// name, their animation clips, editable objects and minigames. A minigame whose puzzle is not what runs
	// here is an IsGoodAnimatedMinigame with no part (won as soon as it is played), or a plain Minigame
	// where the stage only looks at it (left by a tap).
	private static void Levels()
	{
		Engine.Scenes["WRed"] = () =>
		{
			Bilan bilan = Level("WRed", "Computer", "Proofs", "Exit", "Cases", "Books", "Stove", "Stairs").gameObject.AddComponent<Bilan>();
			Blank(bilan);
			// one part: the one question of the bilan dialog
			bilan.partLength = new[] { 1 };
			bilan.partRect = new Rect[1];
			bilan.partTextureRect = new Rect[1];
			bilan.enabled = false;
		};
		Engine.Scenes["WBridge"] = () => Level("WBridge", "Robert", "MoveToRaoul", "MoveToBridge2", "Blood", "Papernews", "Trash", "Clim", "MoveToCarlos").Add("Echelle_Up", "Echelle_Down");
		Engine.Scenes["WBridge2"] = () => Level("WBridge2", "MoveToBridge", "LaunchVigirama", "Ladder", "TrashFabric", "TrashRoom", "Bell").Clips("Echelle_On");
		Engine.Scenes["WRaoul"] = () => Level("WRaoul", "LaunchElectricBox", "MoveToBridge", "MoveToRaoul2", "Douille", "GasStation", "GunFamilly", "TheBest");
		Engine.Scenes["ElectricBox"] = () => Level("ElectricBox", "CadenasInteraction", "InterrupteurInteraction", "cylinder", "warning", "logo", "schema")
			.Add("CodeWin", "LightIcone", "PointLightIcone01", "PointLightIcone02", "PointLightIcone03", "PointLightIcone04", "ElectricBoxOpen", "ElectricBoxClose")
			.Clips("EBoxCloseToOpen", "LightIcone_OffToOn").Minigame<MGElectricBoxCadenas>("Cadenas").Minigame<MGElectricBoxInterrupteur>("Interrupteur");
		Engine.Scenes["MGVigirama"] = () => Level("MGVigirama", "Eject", "OpenCamera", "Minigame").Clips("Cassette_Out", "Camera_Open", "Reward").Minigame<IsGoodAnimatedMinigame>("MG2");
		Engine.Scenes["WEd"] = () => Level("WEd", "Light", "Stand", "TheresaPicture", "EdPicture", "Clock", "MoveToEd2", "Exit").Add("LampeInter", "lensflare", "Raylight", "RaylightAVp", "MSk");
		Engine.Scenes["MGClock"] = () => Level("MGClock", "UpDoor", "Hour", "Key", "DownDoor", "Engrenage1", "Engrenage2", "Engrenage3", "Engrenage4", "Bird")
			.Add("Cle", "Engrenage1small_Anim", "Engrenage2Small_Anim", "Engrenage3Small_Anim", "Engrenage4Small_Anim").Clips("Hublot_Open", "Bird_Open", "Porte_Open")
			.Minigame<MGClockEngrenage>("Engrenage1").Minigame<MGClockEngrenage>("Engrenage2").Minigame<MGClockEngrenage>("Engrenage3").Minigame<MGClockEngrenage>("Engrenage4").Minigame<IsGoodAnimatedMinigame>("Bird");
		Engine.Scenes["WEd2"] = () => Level("WEd2", "ThreatLetter", "Phone", "Earring", "Theresa", "PizzaBox", "Safe", "CarlosLetter", "Window", "Drawer", "Suitcase", "MoveToEd");
		Engine.Scenes["MGEddyChest"] = () =>
		{
			Level level = Level("MGEddyChest", "Molette11", "MoletteX7", "MoletteX5", "MoletteSound", "Paper1", "Paper2", "Paper3", "Paper4", "Paper5", "Paper6", "Paper7", "CarteInteractive")
				.Add("LightBlueWin01", "LightBlueWin02", "LightBlueWin03", "LightBlueWin04", "Carte").Clips("Door_CloseToOpen")
				.Minigame<IsGoodAnimatedMinigame>("ED_Molette11").Minigame<IsGoodAnimatedMinigame>("ED_MoletteX7").Minigame<IsGoodAnimatedMinigame>("ED_MoletteX5").Minigame<IsGoodAnimatedMinigame>("ED_MoletteSound").Minigame<IsGoodAnimatedMinigame>("CarteHD");
			for (int i = 1; i <= 7; i++)
				level.Minigame<Minigame>("Paper" + i + "HD");
		};
		Engine.Scenes["MGTheresaDesk"] = () => Level("MGTheresaDesk", "Cadran", "Article", "BlocNote").Minigame<IsGoodAnimatedMinigame>("MGCadran").Minigame<Minigame>("MGArticle").Minigame<Minigame>("MGBlocNote");
		Engine.Scenes["MGSuitcase"] = () => Level("MGSuitcase", "Box", "Cadenas", "Stickers", "Stole").Add("SCase_Boite", "Scase_Chiffon").Clips("SuitCase_On").Minigame<IsGoodAnimatedMinigame>("MGWheel").Minigame<Minigame>("FindCode");
		Engine.Scenes["WSonia"] = () => Level("WSonia", "sortie", "ventilo", "digicode", "issueSecrete", "vue", "coiffeuse", "sonia", "teinture", "trappe", "armoire", "canape", "TV").Add("WSonia_Bouteille").Clips("Trappe_Open").Editable(1);
		Engine.Scenes["MGDigiCode"] = () => Level("MGDigiCode", "Keypad").Minigame<IsGoodAnimatedMinigame>("MGCodeGame");
		Engine.Scenes["MGSoniaCell"] = () => Level("MGSoniaCell", "Phone", "Picross").Add("PicrossResult").Minigame<IsGoodAnimatedMinigame>("MGSoniaPicross").Minigame<IsGoodAnimatedMinigame>("MGSoniaPhone");
		Engine.Scenes["WRaoul2"] = () => Level("WRaoul2", "Can", "Ringo", "WC", "Exit", "Reflex", "Hook", "Subway", "Manhole", "Boiler").Editable(1);
		Engine.Scenes["MGRingoToilet"] = () => Level("MGRingoToilet", "Valve", "Machine", "Top", "Flush").Editable(4).Clips("Chain_On").Minigame<IsGoodAnimatedMinigame>("MGValve").Minigame<IsGoodAnimatedMinigame>("MGBoitier").Minigame<IsGoodAnimatedMinigame>("MGToilet");
		Engine.Scenes["MGRingoCamera"] = () => Level("MGRingoCamera", "Photo", "Circuit", "Skip").Add("LightGreen", "LightRed").Renderers("LightGreen", "LightRed")
			.Clips("Photo1_Out", "Photo2_Out", "Photo3_Out", "Photo4_Out", "Photo1_Skip", "Photo2_Skip", "Photo3_Skip", "Photo4_Skip").Minigame<IsGoodAnimatedMinigame>("MGCircuit");
		Engine.Scenes["WCarlos"] = () => Level("WCarlos", "Books", "Kitchen", "Mask", "Carlos", "Warning", "Tv", "Paint", "Chest", "Exit", "Tarot").Editable(1);
		Engine.Scenes["MGCarlosSafe"] = () => Level("MGCarlosSafe", "Digicode", "Picture", "Safe").Add("DoorOpen", "DoorClose").Renderers("DoorOpen", "DoorClose")
			.Minigame<IsGoodAnimatedMinigame>("MGDigit").Minigame<Minigame>("MGTableau").Minigame<IsGoodAnimatedMinigame>("Bigun");
		Engine.Scenes["MGTarot"] = () => Level("MGTarot");
		Engine.Scenes["MGCarlosAlarm"] = () => Level("MGCarlosAlarm", "MG").Editable(3).Minigame<IsGoodAnimatedMinigame>("MG1");
		Engine.Scenes["MGCarlosCards"] = () => Level("MGCarlosCards", "Boitier", "Group01", "Group02", "Group03", "Group04", "BoitierOpen").Editable(4)
			.Minigame<IsGoodAnimatedMinigame>("MGBoitier").Minigame<IsGoodAnimatedMinigame>("PoupeeBigReward").Minigame<Minigame>("CardsGroups_01").Minigame<Minigame>("CardsGroups_02").Minigame<Minigame>("CardsGroups_03").Minigame<Minigame>("CardsGroups_04");
		Engine.Scenes["Credits"] = () =>
		{
			Level level = Level("Credits");
			Credits credits = level.gameObject.AddComponent<Credits>();
			credits.res = Resources.Load("P4_Credits/Standard/Credits") as TextAsset;
			credits.mLevel = level;
		};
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
		// the question panel and its answer places, hidden until a question is asked
		ui.qcm = Child(root, "qcm");
		ui.qcmQuestion = Text(Child(ui.qcm, "qcmQuestion")).transform.parent.gameObject;
		ui.qcmChoices = new GameObject[4];
		for (i = 0; i < 4; i++)
		{
			GameObject choice = Text(Child(ui.qcm, "qcmChoice" + i)).transform.parent.gameObject;
			Button(choice);
			Child(choice, "Bar").AddComponent<Renderer>();
			choice.SetActive(false);
			ui.qcmChoices[i] = choice;
		}
		ui.qcm.SetActive(false);
		// the carousel: three items on three places, a touch zone on each and one zone to swipe
		ui.carousel = Child(root, "carousel");
		ui.carouselQuestion = Text(Child(ui.carousel, "carouselQuestion")).transform.parent.gameObject;
		ui.carouselSwipeZones = Button(Child(ui.carousel, "carouselSwipe"));
		ui.carouselTouchZones = new Collider[3];
		ui.carouselDummies = new GameObject[3];
		ui.carouselItems = new GameObject[3];
		for (i = 0; i < 3; i++)
		{
			ui.carouselTouchZones[i] = Button(Child(ui.carousel, "carouselTouch" + i));
			ui.carouselDummies[i] = Child(ui.carousel, "carouselDummy" + i);
			ui.carouselItems[i] = Child(ui.carousel, "carouselItem" + i);
			ui.carouselItems[i].AddComponent<Renderer>();
		}
		ui.carousel.SetActive(false);
		// the identikit: four parts, a zone on each to change it, and the button that validates
		ui.identikit = Child(root, "identikit");
		ui.identikitQuestion = Text(Child(ui.identikit, "identikitQuestion")).transform.parent.gameObject;
		ui.identikitValid = Button(Child(ui.identikit, "identikitValid"));
		ui.identikitSwipeZones = new Collider[4];
		ui.identikitParts = new GameObject[4];
		for (i = 0; i < 4; i++)
		{
			ui.identikitSwipeZones[i] = Button(Child(ui.identikit, "identikitSwipe" + i));
			ui.identikitParts[i] = Child(ui.identikit, "identikitPart" + i);
			ui.identikitParts[i].AddComponent<Renderer>();
		}
		ui.identikit.SetActive(false);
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
		Notepad notepad = root.AddComponent<Notepad>();
		notepad.buttonStyle = new[] { new GUIStyle(), new GUIStyle(), new GUIStyle() };
		notepad.withNewButtonStyle = new[] { new GUIStyle(), new GUIStyle(), new GUIStyle() };
		// the three tabs side by side above the list, which is left of the entry shown
		notepad.buttonSizes = new[] { new Rect(140, 100, 200, 50), new Rect(350, 100, 200, 50), new Rect(560, 100, 200, 50) };
		notepad.contentRect = new Rect(140, 160, 1000, 480);
		notepad.leftContentRect = new Rect(0, 0, 400, 480);
		notepad.leftContentScrollWidth = 20;
		notepad.leftContentGap = 10;
		notepad.rightContentRect = new Rect(420, 0, 580, 480);
		notepad.analyseButtonRect = new Rect(300, 400, 200, 60);
		Blank(notepad);
		Blank(root.GetComponent<HUD>());
		return level;
	}

	// Objects the stage shows or hides by index (SetEditableObjectVisible)
	public static Level Editable(this Level level, int iCount)
	{
		level.aEditableObject = new GameObject[iCount];
		for (int i = 0; i < iCount; i++)
			level.aEditableObject[i] = Child(level.gameObject, "Editable" + i);
		return level;
	}

	// A renderer on each of these objects
	public static Level Renderers(this Level level, params string[] aNames)
	{
		foreach (string strName in aNames)
			level.transform.Find(strName).gameObject.AddComponent<Renderer>();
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

	// A blank picture in each picture field of the component (its art is not part of the project)
	public static void Blank(Component c)
	{
		foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
			if (typeof(Texture).IsAssignableFrom(f.FieldType) && f.GetValue(c) == null)
				f.SetValue(c, new Texture2D(1, 1));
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
