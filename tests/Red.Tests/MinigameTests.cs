/*
 * Builds each minigame's scene from bare parts, plays its stage from the title and drives it with
 * taps and drags through the frame loop. Game.Scene registers a builder that Game.Play puts into
 * Engine.Scenes after booting and before tapping the slot, so the built parts reach the test
 * through a captured local or a static field. Part gives a child a renderer, plus a place, a scale
 * and a box collider when it has a position. Minigame adds a screen-wide inside collider, and Drag
 * presses, moves a frame per point and releases.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// Each minigame with the parts its scene holds, played through its own Update as its level runs it
public class MinigameTests
{
	public MinigameTests() { Game.Reset(); }
	
	// A part of a minigame: a child with a renderer, and a box to tap when it is given a place
	static GameObject Part(Transform parent, string strName, float x = float.NaN, float y = 0, float size = 50)
	{
		GameObject go = Scenes.Child(parent.gameObject, strName);
		go.AddComponent<Renderer>();
		// NaN marks a part with no place: it gets a renderer but no collider, so it cannot be
		// tapped.
		if (!float.IsNaN(x))
		{
			go.transform.position = new Vector3(x, y, 0);
			go.transform.localScale = new Vector3(size, size, 1);
			go.AddComponent<BoxCollider>();
		}
		return go;
	}
	
	// The level's minigame of that name, of the test's own type, played on the whole screen
	static T Minigame<T>(Level level, string strName) where T : Minigame
	{
		Scenes.Minigame<T>(level, strName);
		T mg = level.transform.Find(strName).GetComponent<T>();
		// The inside box is 2000 units wide around 640, 360, so it covers the whole screen.
		mg.insideCollider = new Collider[] { Part(mg.transform, "Inside", 640, 360, 2000).collider };
		// Part placed it at z 0; it is moved back to z 100, behind the parts at z 0.
		mg.insideCollider[0].transform.position = new Vector3(640, 360, 100);
		return mg;
	}
	
	// The pointer pressed at the first point, moved through the others a frame each, then released
	static void Drag(params Vector3[] aPoints)
	{
		// 20 frames first let earlier taps settle, as Game.Tap also does.
		Scenes.RunUntil(() => false, 20);
		foreach (Vector3 p in aPoints)
		{
			Input.SetMouse(p, true);
			Engine.RunFrame();
		}
		// Released at the last point, with one more frame to handle the release.
		Input.SetMouse(aPoints[aPoints.Length - 1], false);
		Engine.RunFrame();
	}
	
	// ---- Vigirama: light paths on a 7 x 7 board
	
	static Vector3 Cell(int x, int y) { return new Vector3(100 + 60 * x, 100 + 60 * y, 0); }
	
	/// <summary>
	/// Cell puts column x, row y at 100 + 60 per step, so cell 6, 6 is at 460, 460.
	/// </summary>
	static Vector3[] Path(params (int, int)[] aCells)
	{
		List<Vector3> lst = new List<Vector3>();
		foreach ((int x, int y) in aCells)
			lst.Add(Cell(x, y));
		return lst.ToArray();
	}
	
	// A row (or column) walked from one end to the other
	static IEnumerable<(int, int)> Line(int x0, int y0, int x1, int y1)
	{
		// dx and dy are -1, 0 or 1, so the ends must share a row, a column or an exact diagonal
		// for the walk to reach x1, y1 and stop.
		int dx = System.Math.Sign(x1 - x0), dy = System.Math.Sign(y1 - y0);
		for (int x = x0, y = y0; ; x += dx, y += dy)
		{
			yield return (x, y);
			if (x == x1 && y == y1)
				yield break;
		}
	}
	
	// Rows y0..y1 walked in a snake, starting left
	static (int, int)[] Snake(int y0, int y1, bool bColumns = false)
	{
		List<(int, int)> lst = new List<(int, int)>();
		// Rows alternate from y0: Snake(1, 6) runs row 1 from 0 to 6, row 2 from 6 to 0, and so
		// on, 42 cells; bColumns swaps each pair, so the same walk goes down the columns.
		for (int i = y0; i <= y1; i++)
			foreach ((int a, int b) in Line((i - y0) % 2 == 0 ? 0 : 6, i, (i - y0) % 2 == 0 ? 6 : 0, i))
				lst.Add(bColumns ? (b, a) : (a, b));
		return lst.ToArray();
	}
	
	static MGVigirama s_Vigirama;
	
	// Does the cell hold the end of a path (the first part, "End", set on it)
	static Renderer End(int x, int y)
	{
		// Cases are indexed row by row, x + 7 * y, in the order the builder places them.
		Transform cell = s_Vigirama.Cases[x + 7 * y].transform;
		foreach (Transform child in cell)
			if (child.name == "End(Clone)" && child.gameObject.activeSelf)
				return child.renderer;
		return null;
	}
	
	[Fact]
	public void VigiramaWinsALevelOnlyWhenEveryPathIsJoinedAndTheBoardCovered()
	{
		Game.Scene("MGVigirama", () =>
		{
			Level level = Scenes.Level("MGVigirama", "Eject", "OpenCamera", "Minigame").Clips("Cassette_Out", "Camera_Open", "Reward");
			MGVigirama mg = Minigame<MGVigirama>(level, "MG2");
			// 49 cases, case i at column i % 7 and row i / 7.
			mg.Cases = new Collider[49];
			for (int i = 0; i < 49; i++)
				mg.Cases[i] = Part(mg.transform, "Case" + i, Cell(i % 7, i / 7).x, Cell(i % 7, i / 7).y).collider;
			mg.Bases = new GameObject[5];
			// End must come first, as End() looks for its clone among a cell's children.
			string[] names = { "End", "Up", "Right", "Down", "Left" };
			for (int i = 0; i < 5; i++)
				mg.Bases[i] = Part(mg.transform, names[i]);
			// The static field lets End() reach the minigame built during the stage load.
			s_Vigirama = mg;
		});
		Level lvl = Game.Play(Stage_Vigirama.NAME);
		Game.Read("The security camera. Its tape is locked inside.");
		Game.Tap("OpenCamera");
		Game.Tap("Minigame");
		Game.Read("Join each light to the light of the same colour. The paths must cover the whole board.");
		
		// Row 0 and column 0 from 0, 1: the paths are joined but rows 1 to 6 are mostly empty.
		Drag(Path(new List<(int, int)>(Line(0, 0, 6, 0)).ToArray()));
		Drag(Path(new List<(int, int)>(Line(0, 1, 0, 6)).ToArray()));
		Scenes.RunUntil(() => false, 5);
		Assert.NotNull(End(0, 1)); // both paths joined, 20 cells lit: still the first board
		// The snake over rows 1 to 6 starts at 0, 1 and covers the rest, so the first board is won
		// and the next one puts an end at 1, 0.
		Drag(Path(Snake(1, 6)));
		Assert.True(Scenes.RunUntil(() => End(0, 1) == null && End(1, 0) != null), "the first board was not won");
		
		// The second board takes column 0, then columns 1 to 6 walked as a snake.
		Drag(Path(new List<(int, int)>(Line(0, 0, 0, 6)).ToArray()));
		(int, int)[] columns = Snake(1, 6, true);
		Drag(Path(columns));
		Game.Read("Last board: more colours, same rule.");
		// The last board's end at 0, 0 has the colour 0, 1, 1.
		Assert.Equal(new Color(0, 1, 1, 1), End(0, 0).material.color);
		// One snake over all seven rows covers the last board.
		Drag(Path(Snake(0, 6)));
		Assert.True(Scenes.RunUntil(() => !lvl.transform.Find("Minigame").gameObject.activeSelf && lvl.transform.Find("Eject").gameObject.activeSelf, 300), "the minigame did not end won");
		
		// played again, it starts over from the first board
		lvl.StartMinigame("MG2");
		// A replay that starts over shows the first board's end at 0, 1 again.
		Assert.True(Scenes.RunUntil(() => End(0, 1) != null), "a replay does not start over");
	}

	// ---- Carlos's windows: chains of touching windows from each start, on an 11 x 11 grid
	
	static Vector3 Window(int x, int y) { return new Vector3(100 + 50 * x, 100 + 50 * y, 0); }
	
	/// <summary>
	/// Game.Tap runs 20 frames before each window's tap.
	/// </summary>
	static void Windows(params (int, int)[] aCells)
	{
		foreach ((int x, int y) in aCells)
			Game.Tap(Window(x, y));
	}
	
	// Does the window hold a shown element (a start or a window to cover)
	static bool Holds(GameObject window)
	{
		// Any active child counts as a shown element.
		foreach (Transform t in window.transform)
			if (t.gameObject.activeSelf)
				return true;
		return false;
	}
	
	[Fact]
	public void CarlosWindowsWinATabWhenNoFreeWindowIsLeftAndShowTheirHelps()
	{
		MGCarlosWindow mg = null;
		Game.Scene("MGCarlosAlarm", () =>
		{
			Level level = Scenes.Level("MGCarlosAlarm", "MG").Editable(3);
			mg = Minigame<MGCarlosWindow>(level, "MG1");
			// Window i sits at column i / 11 and row i % 11, so the grid is filled column by
			// column, unlike the Vigirama cases.
			mg.aGrid = new GameObject[121];
			for (int i = 0; i < 121; i++)
				mg.aGrid[i] = Part(mg.transform, "Window" + i, Window(i / 11, i % 11).x, Window(i / 11, i % 11).y, 40);
			mg.caseStart = new[] { Part(mg.transform, "Start0"), Part(mg.transform, "Start1") };
			mg.caseCheckPoint = new[] { Part(mg.transform, "Check0"), Part(mg.transform, "Check1") };
			mg.casePuzzle = Part(mg.transform, "Puzzle");
			mg.greenLights = new GameObject[10];
			for (int i = 0; i < 10; i++)
				mg.greenLights[i] = Part(mg.transform, "Green" + i);
			// the windows' frame, with room beside it to leave by a tap
			mg.insideCollider[0].transform.position = new Vector3(350, 350, 100);
			mg.insideCollider[0].transform.localScale = new Vector3(600, 600, 1);
		});
		Game.Play(Stage_CarlosAlarm.NAME);
		Game.Read("The alarm of Carlos's windows.");
		Game.Tap("MG");
		Game.Read("Link each start to cover every window.");
		// the intro tab: one start is chosen, the other becomes a window to cover
		Windows((0, 0), (1, 0), (2, 0), (3, 0), (4, 0));
		// The intro tab's light comes on once it is won.
		Assert.True(mg.greenLights[0].activeSelf);
		// left by a tap beside the windows and played again, the alarm starts over: the intro tab's start is back
		Game.Tap(new Vector3(1000, 650, 0));
		Game.Tap("MG");
		// aGrid[0] is window 0, 0, where the intro tab's start is shown again.
		Assert.True(Scenes.RunUntil(() => Holds(mg.aGrid[0])), "a replay does not start over");
		Windows((0, 0), (1, 0), (2, 0), (3, 0), (4, 0));
		for (int t = 1; t <= 9; t++)
		{
			if (t == 6)
				Game.Read("Take the marked windows in order.");
			if (t == 7)
				Game.Read("Two colours: share the windows between them.");
			if (t == 9)
				Game.Read("Last alarm: every window must be covered.");
			// Tab t takes windows 1 to last of row t: tabs 6 and 9 take 4, tab 7 takes 5, the
			// others 2 + t % 3, so tab 1 takes 3, tab 2 takes 4, tab 3 takes 2.
			int last = t == 6 || t == 9 ? 4 : t == 7 ? 5 : 2 + t % 3;
			for (int x = 1; x <= last; x++)
				Windows((x, t));
			// Tab 9, the last, has no light of its own to check; its win ends the alarm.
			Assert.True(t == 9 || mg.greenLights[t].activeSelf, "tab " + t + " was not won");
		}
		Game.Read("The alarm is off.");
		Assert.True(Game.Reached(Stage_Carlos_P4.NAME));
	}

	// ---- Carlos's cards: seven riddles, each answered with two digits and the valid button
	
	// A part that a manager of type T drives, with the minigame's camera
	static T Manager<T>(Minigame mg, string strName, float x, float y) where T : AIsGoodManager
	{
		T m = Part(mg.transform, strName, x, y).AddComponent<T>();
		// The manager reads touches through the minigame's camera.
		m.usrCamera = mg.usrCamera;
		return m;
	}
	
	static GameObject[] Parts(Minigame mg, string strName, int iCount)
	{
		GameObject[] a = new GameObject[iCount];
		for (int i = 0; i < iCount; i++)
			a[i] = Part(mg.transform, strName + i);
		return a;
	}
	
	// Carlos's box of cards: two digits, the valid button, the riddles and their rewards
	static MGCarlosCards s_Cards;
	static void CarlosCards()
	{
		Game.Scene("MGCarlosCards", () =>
		{
			MGCarlosCards mg;
			Level level = Scenes.Level("MGCarlosCards", "Boitier", "Group01", "Group02", "Group03", "Group04", "BoitierOpen").Editable(4);
			mg = Minigame<MGCarlosCards>(level, "MGBoitier");
			// The minigame's right and wrong clips.
			Scenes.Clips(mg.gameObject, "MGBoitier_Ok", "MGBoitier_NOk");
			// Two digit managers, one per digit of an answer, each counting up by taps.
			mg.aNumberManager = new NumberTouchManager[2];
			for (int i = 0; i < 2; i++)
			{
				mg.aNumberManager[i] = Manager<NumberTouchManager>(mg, "Digit" + i, 200 + 100 * i, 200);
				mg.aNumberManager[i].textMesh = mg.aNumberManager[i].gameObject.AddComponent<TextMesh>();
			}
			mg.validButton = Part(mg.transform, "Valid", 500, 200).collider;
			mg.aRiddles = Parts(mg, "Riddle", 7);
			mg.activeRewards = Parts(mg, "Active", 7);
			mg.disactiveRewards = Parts(mg, "Inactive", 7);
			mg.outActiveRewards = Parts(mg, "OutActive", 7);
			mg.outDisactiveRewards = Parts(mg, "OutInactive", 7);
			// The doll's reward, a minigame with no parts.
			Scenes.Minigame<IsGoodAnimatedMinigame>(level, "PoupeeBigReward");
			s_Cards = mg;
		});
	}
	
	[Fact]
	public void CarlosCardsTakeTheTwoDigitsOfEachRiddle()
	{
		CarlosCards();
		Level lvl = Game.Play(Stage_CarlosCards.NAME);
		MGCarlosCards mg = s_Cards;
		Game.Read("A box of cards with a code lock.");
		Game.Tap("Boitier");
		Game.Read("Answer each riddle with two digits.");
		Game.Tap(mg.validButton.transform.position);
		Assert.False(mg.activeRewards[0].activeSelf); // 0 and 0 is not 25
		// A digit is entered by tapping its manager that many times: 25 is two taps on the first
		// digit and five on the second, then the valid button.
		string[] answers = { "25", "16", "54", "28", "30", "09", "33" };
		for (int r = 0; r < 7; r++)
		{
			for (int d = 0; d < 2; d++)
				for (int i = 0; i < answers[r][d] - '0'; i++)
					Game.Tap(mg.aNumberManager[d].transform.position);
			Game.Tap(mg.validButton.transform.position);
			// Riddle r's reward lights once its answer is valid.
			Assert.True(mg.activeRewards[r].activeSelf);
			if (r < 6) // the last answer ends the minigame before its signal is read
				Game.Read("Riddle " + (r + 1) + " solved.");
		}
		Assert.True(Scenes.RunUntil(() => lvl.transform.Find("BoitierOpen").gameObject.activeSelf, 300), "the box did not open");
	}
	
	[Fact]
	public void TheHelpOfTheRiddleUnderWayShowsInTheHUD()
	{
		CarlosCards();
		Game.Play(Stage_CarlosCards.NAME);
		Game.Read("A box of cards with a code lock.");
		Game.Tap("Boitier");
		Game.Read("Answer each riddle with two digits.");
		// The HUD point 212, 40 is in GUI coordinates, y down; in the help it opens, button 1
		// shows the riddle under way.
		Game.TapHUD(212, 40);
		Game.TapButton("1");
		Assert.Contains("The number of cards in a pack, halved and less one.", GUI.Texts);
	}
	
	// ---- Code entries: buttons that each add their value
	
	static ButtonManager[] Keypad(CodeAnimatedMinigame mg)
	{
		ButtonManager[] keys = new ButtonManager[10];
		for (int i = 0; i < 10; i++)
		{
			// Ten keys, key i at x 200 + 60 * i with value i, so key 9 is at 740.
			keys[i] = Manager<ButtonManager>(mg, "Key" + i, 200 + 60 * i, 500);
			keys[i].value = i.ToString();
		}
		// The display that shows the typed digits.
		mg.text = Part(mg.transform, "Display").AddComponent<TextMesh>();
		mg.components = keys;
		return keys;
	}
	
	static void Type(ButtonManager[] keys, string strCode)
	{
		// c - '0' turns each character into its key's index, so a code may hold only digits.
		foreach (char c in strCode)
			Game.Tap(keys[c - '0'].transform.position);
	}
	
	[Fact]
	public void ACodeLockRefusesAWrongCodeWithItsSignalAndOpensOnTheRightOne()
	{
		CodeAnimatedMinigame mg = null;
		ButtonManager[] keys = null;
		Game.Scene("MGDigiCode", () =>
		{
			Level level = Scenes.Level("MGDigiCode", "Keypad");
			mg = Minigame<CodeAnimatedMinigame>(level, "MGCodeGame");
			keys = Keypad(mg);
			mg.code = "2807";
			mg.failedSoundName = new[] { "Buzz" };
		});
		Game.Play(Stage_Digicode.NAME);
		Game.Read("A code lock on Sonia's computer room.");
		Game.Tap("Keypad");
		// The code's digits in another order: the failure plays and the display empties.
		Type(keys, "2708");
		Game.Read("Wrong code.");
		Assert.Equal(string.Empty, mg.text.text);
		Type(keys, "2807");
		Game.Read("The door opens.");
		Assert.True(Game.Reached(Stage_Sonia_P2.NAME));
	}
	
	[Fact]
	public void APhoneDialShowsItsNumberAsXxxDashYyyyAndCallsOnTheRightOne()
	{
		PhoneCodeAnimatedMinigame mg = null;
		ButtonManager[] keys = null;
		Game.Scene("MGTheresaDesk", () =>
		{
			Level level = Scenes.Level("MGTheresaDesk", "Cadran", "Article", "BlocNote");
			mg = Minigame<PhoneCodeAnimatedMinigame>(level, "MGCadran");
			keys = Keypad(mg);
			mg.code = "5550199";
			// The desk's two other minigames, with no parts.
			Scenes.Minigame<Minigame>(level, "MGArticle");
			Scenes.Minigame<Minigame>(level, "MGBlocNote");
		});
		Game.Play(Stage_TheresaDesk.NAME);
		Game.Read("Theresa's desk, with her phone.");
		Game.Tap("Cadran");
		// Differs only in the last digit; the display empties after the seventh key.
		Type(keys, "5550198");
		Assert.Equal(string.Empty, mg.text.text); // a wrong number starts over
		Type(keys, "55501");
		// Five digits show as 555-01, with a dash after the third.
		Assert.Equal("555-01", mg.text.text);
		Type(keys, "99");
		Game.Read("Hello? Theresa? ... Who is this?");
	}
	
	// ---- Sonia's phone: the PIN, then each of the four screens and back to the menu
	
	[Fact]
	public void SoniasPhoneEndsOnceItsFourScreensAreSeenAfterThePin()
	{
		MGSoniaCell mg = null;
		ButtonManager[] keys = null;
		Game.Scene("MGSoniaCell", () =>
		{
			Level level = Scenes.Level("MGSoniaCell", "Phone", "Picross").Add("PicrossResult");
			Scenes.Minigame<IsGoodAnimatedMinigame>(level, "MGSoniaPicross");
			mg = Minigame<MGSoniaCell>(level, "MGSoniaPhone");
			GameObject pin = Scenes.Child(mg.gameObject, "Pin");
			// The PIN is a code minigame of its own under the phone, sharing its camera and inside
			// collider.
			mg.mgPin = pin.AddComponent<CodeAnimatedMinigame>();
			mg.mgPin.usrCamera = mg.usrCamera;
			mg.mgPin.insideCollider = mg.insideCollider;
			keys = Keypad(mg.mgPin);
			mg.mgPin.code = "1987";
			mg.pinScreen = Part(mg.transform, "PinScreen");
			mg.menuScreen = Part(mg.transform, "MenuScreen");
			mg.callReceivedScreen = Part(mg.transform, "CallReceivedScreen");
			mg.callSendedScreen = Part(mg.transform, "CallSendedScreen");
			mg.smsReceivedScreen = Part(mg.transform, "SmsReceivedScreen");
			mg.smsSendedScreen = Part(mg.transform, "SmsSendedScreen");
			mg.buttonCallReceived = Manager<ButtonManager>(mg, "CallReceived", 200, 300);
			mg.buttonCallSended = Manager<ButtonManager>(mg, "CallSended", 300, 300);
			mg.buttonSmsReceived = Manager<ButtonManager>(mg, "SmsReceived", 400, 300);
			mg.buttonSmsSended = Manager<ButtonManager>(mg, "SmsSended", 500, 300);
			mg.buttonMenu = Manager<ButtonManager>(mg, "Menu", 600, 300);
		});
		Game.Play(Stage_SoniaCell.NAME);
		Game.Read("Sonia's dressing table: a phone and a puzzle.");
		Game.Tap("Phone");
		Game.Read("Sonia's phone. It asks for a PIN.");
		Type(keys, "1987");
		Assert.True(Scenes.RunUntil(() => mg.menuScreen.activeSelf), "the PIN did not open the menu");
		// The received calls screen plays three lines, each read by a tap.
		Game.Tap(mg.buttonCallReceived.transform.position);
		Game.Read("Three messages from Ed.");
		Game.Read("Ed: \"Sonia, call me back.\"");
		Game.Read("Ed: \"Meet me on the bridge tonight.\"");
		Game.Read("Ed: \"Where are you? I am waiting.\"");
		foreach (ButtonManager screen in new[] { mg.buttonCallSended, mg.buttonSmsReceived, mg.buttonSmsSended })
		{
			Game.Tap(mg.buttonMenu.transform.position);
			// Back at the menu before all four screens are seen, the stage must not end within 10
			// frames.
			Assert.False(Game.Reached(Stage_Sonia_P2.NAME, 10));
			Game.Tap(screen.transform.position);
		}
		// Going back to the menu after the fourth screen ends the phone and saves 2.
		Game.Tap(mg.buttonMenu.transform.position);
		Assert.True(Game.Reached(Stage_Sonia_P2.NAME));
		Assert.Equal(2, SaveManager.Instance.GetSavedData(Stage_SoniaCell.NAME));
	}

	// ---- The set-it-right family: won once every part is set right
	
	// The electric box's level, its minigames left to the test
	static Level ElectricBox()
	{
		return Scenes.Level("ElectricBox", "CadenasInteraction", "InterrupteurInteraction", "cylinder", "warning", "logo", "schema")
			.Add("CodeWin", "LightIcone", "PointLightIcone01", "PointLightIcone02", "PointLightIcone03", "PointLightIcone04", "ElectricBoxOpen", "ElectricBoxClose")
			.Clips("EBoxCloseToOpen", "LightIcone_OffToOn");
	}
	
	// A point at that angle (degrees, counter-clockwise) on a circle around the centre
	static Vector3 OnCircle(Vector3 centre, float fRadius, float fAngle)
	{
		// Degrees to radians: 90 gives pi / 2, the point straight above the centre.
		float a = fAngle * (float)System.Math.PI / 180;
		return centre + new Vector3(fRadius * (float)System.Math.Cos(a), fRadius * (float)System.Math.Sin(a), 0);
	}
	
	// Turns clockwise from angle 0 by steps of 10 degrees
	static void Turn(Vector3 centre, float fDegrees)
	{
		List<Vector3> lst = new List<Vector3>();
		// Points every 10 degrees from 0 down to -fDegrees on a radius of 50: Turn(c, 20) drags
		// through 0, -10 and -20. A value that is not a multiple of 10 stops at the last multiple
		// before it.
		for (float a = 0; a >= -fDegrees; a -= 10)
			lst.Add(OnCircle(centre, 50, a));
		Drag(lst.ToArray());
	}
	
	[Fact]
	public void ASetItRightMinigameIsWonOnceEachOfItsPartsFollowsItsOwnRule()
	{
		IsGoodAnimatedMinigame mg = null;
		Dictionary<string, AIsGoodManager> parts = new Dictionary<string, AIsGoodManager>();
		BookManager book = null;
		Game.Scene("ElectricBox", () =>
		{
			Level level = ElectricBox();
			mg = Minigame<MGElectricBoxCadenas>(level, "Cadenas");
			Scenes.Minigame<MGElectricBoxInterrupteur>(level, "Interrupteur");
			SwitchManager sw = Manager<SwitchManager>(mg, "Switch", 100, 200);
			sw.activeSwitchPosition = Part(mg.transform, "Up");
			sw.inactiveSwitchPosition = Part(mg.transform, "Down");
			sw.activeFeedbackObject = Part(mg.transform, "On");
			sw.inactiveFeedbackObject = Part(mg.transform, "Off");
			// Switched on is right.
			sw.goodActivation = true;
			parts["Switch"] = sw;
			ToggleButtonManager toggle = Manager<ToggleButtonManager>(mg, "Toggle", 200, 200);
			toggle.goodActivation = true;
			parts["Toggle"] = toggle;
			NumberTouchManager three = Manager<NumberTouchManager>(mg, "Three", 300, 200);
			three.textMesh = three.gameObject.AddComponent<TextMesh>();
			// Right after three taps; Zero has no answer set, so it expects 0.
			three.answer = 3;
			parts["Three"] = three;
			NumberTouchManager zero = Manager<NumberTouchManager>(mg, "Zero", 400, 200);
			zero.textMesh = zero.gameObject.AddComponent<TextMesh>();
			parts["Zero"] = zero;
			SimpleTouchManager simple = Manager<SimpleTouchManager>(mg, "Simple", 500, 200);
			simple.toHideGO = Part(mg.transform, "Cover");
			parts["Simple"] = simple;
			MultiTouchRotateManager rotate = Manager<MultiTouchRotateManager>(mg, "Rotate", 600, 200);
			// One tap is enough for this part to be right, as the loop below checks.
			rotate.iTouchCount = 4;
			rotate.iTouchToWin = 1;
			rotate.fRotationTime = 0.1f;
			parts["Rotate"] = rotate;
			parts["Button"] = Manager<ButtonManager>(mg, "Button", 700, 200);
			WheelManager wheel = Manager<WheelManager>(mg, "Wheel", 800, 200);
			wheel.rotationAxe = Vector3.forward;
			wheel.goodRotation = 2;
			parts["Wheel"] = wheel;
			CircleTurnManager dial = Manager<CircleTurnManager>(mg, "Dial", 150, 600);
			// The dial is right within 10 degrees of 355.
			dial.goodRotation = 355;
			dial.accuracy = 10;
			dial.minLenght = 10;
			dial.maxLenght = 60;
			parts["Dial"] = dial;
			CircleAdditiveTurnManager crank = Manager<CircleAdditiveTurnManager>(mg, "Crank", 400, 600);
			// The crank must turn 90 degrees, within 5.
			crank.goodRotation = 90;
			crank.accuracy = 5;
			crank.minLenght = 10;
			crank.maxLenght = 60;
			crank.refuseReverse = false;
			crank.goodGameObject = Part(mg.transform, "CrankGood");
			crank.falseGameObject = Part(mg.transform, "CrankFalse");
			parts["Crank"] = crank;
			CircleAnimManager handle = Manager<CircleAnimManager>(mg, "Handle", 650, 600);
			// Scale 120 gives a box 60 units each side of the centre, enough for the radius-50
			// circle Turn drags along.
			handle.transform.localScale = new Vector3(120, 120, 1);
			handle.animGameObject = Part(mg.transform, "HandleAnim");
			handle.animationClip = new AnimationClip("Handle_Turn", 1.0f);
			handle.animGameObject.AddComponent<Animation>().AddClip(handle.animationClip, "Handle_Turn");
			// Turns add up: 20 is not enough, and 30 more makes 50, past 45, while 30 alone would
			// not be.
			handle.totalRotationNeeded = 45;
			parts["Handle"] = handle;
			// Only these parts count towards the win; the book is built after them and is not
			// among them.
			mg.components = new List<AIsGoodManager>(parts.Values).ToArray();
			book = Manager<BookManager>(mg, "Book", 1000, 400);
			book.pages = Parts(mg, "Page", 3);
			book.nextPage = Part(mg.transform, "Next", 1100, 400).collider;
			book.prevPage = Part(mg.transform, "Prev", 900, 400).collider;
		});
		Level lvl = Game.Play(Stage_ElectricBox.NAME);
		Game.Read("The electric box of the building. Perhaps it powers the security camera.");
		Game.Tap("CadenasInteraction");
		Game.Read("A padlock closes the box. I have to open it.");
		
		Assert.True(parts["Zero"].IsGood()); // a digit whose answer is 0 is right at once
		Game.Tap(book.nextPage.transform.position);
		// Next shows page 1, hides page 0 and enables the previous-page collider.
		Assert.True(book.pages[1].renderer.enabled && !book.pages[0].renderer.enabled && book.prevPage.enabled);
		// Each of these is right after one tap and 5 frames.
		foreach (string strTap in new[] { "Switch", "Toggle", "Simple", "Rotate", "Button" })
		{
			Assert.False(parts[strTap].IsGood());
			Game.Tap(parts[strTap].transform.position);
			Scenes.RunUntil(() => false, 5);
			Assert.True(parts[strTap].IsGood(), strTap);
		}
		// Not right before the third tap.
		for (int i = 0; i < 3; i++)
		{
			Assert.False(parts["Three"].IsGood());
			Game.Tap(parts["Three"].transform.position);
		}
		Assert.True(parts["Three"].IsGood());
		// a wheel let go just short of 0 snaps back the short way, across 360
		Drag(parts["Wheel"].transform.position, parts["Wheel"].transform.position - new Vector3(5, 0, 0));
		// One more frame for the snap back.
		Engine.RunFrame();
		Assert.InRange(parts["Wheel"].transform.eulerAngles.z, 340, 360);
		// A drag 36 units to the right then turns the wheel to its right position.
		Drag(parts["Wheel"].transform.position, parts["Wheel"].transform.position + new Vector3(36, 0, 0));
		Assert.True(parts["Wheel"].IsGood());
		Turn(parts["Handle"].transform.position, 20);
		Assert.False(parts["Handle"].IsGood());
		Turn(parts["Handle"].transform.position, 30);
		Assert.True(parts["Handle"].IsGood());
		Turn(parts["Crank"].transform.position, 40);
		Assert.False(parts["Crank"].IsGood()); // 40 degrees is not 90: it springs back to zero
		// 20 frames for the crank to spring back, so the 90-degree turn starts from zero.
		Scenes.RunUntil(() => false, 20);
		Turn(parts["Crank"].transform.position, 90);
		Assert.True(parts["Crank"].IsGood());
		// No line yet, while the dial is still wrong.
		Assert.Null(Game.Bar());
		// the dial just past 0 towards 355 (3 degrees turned, 8 from its mark) is the last part set right
		Drag(OnCircle(parts["Dial"].transform.position, 50, 0), OnCircle(parts["Dial"].transform.position, 50, -3));
		Assert.True(parts["Dial"].IsGood());
		// The last part set right wins the padlock, and its line follows.
		Game.Read("The box is open. One of these switches must bring the power back.");
	}

	// ---- The frame every minigame runs in
	
	// The electric box whose padlock is one button in the middle of the screen, then a tap outside it
	// quits the padlock (with or without the level camera's fade material); the button is returned
	static ButtonManager PadlockLeftOnce(bool bFadeMaterial = true)
	{
		ButtonManager button = null;
		Game.Scene("ElectricBox", () =>
		{
			Level level = ElectricBox();
			// The level camera then has no fade material.
			if (!bFadeMaterial)
				level.m_cameraLevel.mMaterial = null;
			MGElectricBoxCadenas mg = Minigame<MGElectricBoxCadenas>(level, "Cadenas");
			// Inside is 300 units wide around 640, 360, from 490 to 790, so 50, 50 is outside.
			mg.insideCollider[0].transform.localScale = new Vector3(300, 300, 1);
			button = Manager<ButtonManager>(mg, "Button", 640, 360);
			mg.components = new AIsGoodManager[] { button };
			Scenes.Minigame<MGElectricBoxInterrupteur>(level, "Interrupteur");
		});
		Level lvl = Game.Play(Stage_ElectricBox.NAME);
		Game.Read("The electric box of the building. Perhaps it powers the security camera.");
		Game.Tap("CadenasInteraction");
		Game.Read("A padlock closes the box. I have to open it.");
		Game.Tap(new Vector3(50, 50, 0));
		// Quit: the level camera is off again and the padlock's button hidden.
		Assert.True(Scenes.RunUntil(() => !lvl.m_cameraLevel.camera.enabled && !button.gameObject.activeInHierarchy), "the minigame did not quit");
		return button;
	}
	
	[Fact]
	public void AMinigameCancelledByATapOutsideQuitsToTheLevelAndOneWonShowsTheRewardBeforeTheStageGoesOn()
	{
		ButtonManager button = PadlockLeftOnce();
		Game.Tap("CadenasInteraction");
		// Entered again, one tap on its single button wins the padlock.
		Game.Tap(button.transform.position);
		Assert.True(Scenes.RunUntil(() => GameObject.Find("/LevelCommon/IReward") != null), "no reward");
		// The reward shows before the stage's line.
		Assert.Null(Game.Bar());
		Game.Read("The box is open. One of these switches must bring the power back.");
		// Reading the line removes the reward screen.
		Assert.Null(GameObject.Find("/LevelCommon/IReward"));
	}
	
	[Fact]
	public void WithoutAFadeMaterialAMinigameStillEndsAndTheStageGoesOnToItsReward()
	{
		ButtonManager button = PadlockLeftOnce(false);
		Game.Tap("CadenasInteraction");
		Game.Tap(button.transform.position);
		Game.Read("The box is open. One of these switches must bring the power back.");
		// The switch minigame has no parts; tapping it leads on to the next stage.
		Game.Tap("InterrupteurInteraction");
		Assert.True(Game.Reached(Stage_Raoul_P1.NAME));
	}
	
	// ---- The swipe list: pictures turned by a swipe, the list going round
	
	[Fact]
	public void ASwipeListTurnsItsPicturesAndGoesRound()
	{
		string root = Game.CopyResources();
		System.IO.Directory.CreateDirectory(System.IO.Path.Combine(root, "Textures"));
		// Three empty textures, Sticker0 to Sticker2, in the copied data.
		for (int i = 0; i < 3; i++)
			System.IO.File.WriteAllText(System.IO.Path.Combine(root, "Textures/Sticker" + i + ".png"), string.Empty);
		StreamingSwipeListeMinigame list = null;
		Game.Scene("MGSuitcase", () =>
		{
			Level level = Scenes.Level("MGSuitcase", "Box", "Cadenas", "Stickers", "Stole").Add("SCase_Boite", "Scase_Chiffon").Clips("SuitCase_On");
			Scenes.Minigame<IsGoodAnimatedMinigame>(level, "MGWheel");
			list = Minigame<StreamingSwipeListeMinigame>(level, "FindCode");
			list.gameObject.AddComponent<BoxCollider>();
			// The collider scaled to 2000 covers the screen, so a drag anywhere swipes.
			list.transform.localScale = new Vector3(2000, 2000, 1);
			list.texturePrefix = "Sticker";
			list.nbTexture = 3;
			list.dummies = Parts(list, "Place", 3);
			list.items = Parts(list, "Picture", 3);
		});
		Game.Play(Stage_Suitcase.NAME);
		Game.Read("A suitcase under the bed, closed with a padlock.");
		Game.Tap("Stickers");
		Game.Read("The code must be written on these stickers.");
		Assert.Equal("Sticker2", list.items[0].renderer.material.mainTexture.name);
		for (int i = 0; i < 2; i++)
		{
			// Two swipes of 80 units to the left, each followed by 20 frames to finish turning.
			Drag(new Vector3(640, 360, 0), new Vector3(560, 360, 0));
			Scenes.RunUntil(() => false, 20);
		}
		Assert.Equal("Sticker1", list.items[0].renderer.material.mainTexture.name);
		Assert.Equal("Sticker0", list.items[2].renderer.material.mainTexture.name);
	}
}
