/*
 * Rewrites one dialog of the P4_Red data in a copied resources folder, plays Stage_Red_P4 from the
 * title and drives the dialog screen with taps, checking where each kind of step jumps and how
 * many fails it adds. Replace swaps a whole Dialog element by regular expression and returns the
 * folder. Assess uses it for the assessment, appends the test's KEY=line texts to the US
 * dictionary, adds the popup's text and the carousel's textures, then plays up to that dialog.
 * Assessed reads the count the Bilan component received and checks whether the arrest line
 * follows.
 */
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// Dialog steps as Stage_Red_P4 plays them: the game's data with its assessment ("bilan") made of the
// test's own steps. Red_P4 hands the assessment's nbFail to the Bilan screen and goes on to the
// debrief only when the assessment succeeded.
public class DialogTests
{
	public DialogTests() { Game.Reset(); }
	
	static string Line(string strKey, string strExtra = "")
	{
		// strExtra comes after short="0", so an attribute given again would appear twice;
		// QcmThenCarousel removes the default short for that reason.
		return "<text pnj=\"Red_Neutral\" state=\"Neutral\" clearPnj=\"true\" left=\"true\" short=\"0\"" + strExtra + ">" + strKey + "</text>";
	}
	
	// The game's data with one dialog of Red_P4 made of the test's steps
	static string Replace(string strDialog, string strAttributes, string strSteps)
	{
		// The data is copied once per test: while Resources.Root is still the game's own folder a
		// new copy is made, otherwise the copy in use is edited again.
		string root = Resources.Root == Game.ResourcesRoot ? Game.CopyResources() : Resources.Root;
		string xml = Path.Combine(root, "P4_Red/Standard/Tables/XML/Dialog.xml");
		// Singleline lets .*? run across line breaks, and the lazy match stops at the first
		// closing tag, so only the named dialog is replaced.
		File.WriteAllText(xml, Regex.Replace(File.ReadAllText(xml), "<Dialog name=\"" + strDialog + "\".*?</Dialog>",
			"<Dialog name=\"" + strDialog + "\" ingame=\"false\" chap=\"P4_Red\"" + strAttributes + ">" + strSteps + "</Dialog>", RegexOptions.Singleline));
		return root;
	}
	
	// Red_P4 up to its assessment, whose steps and texts (KEY=line) are the test's
	static Level Assess(string strSteps, params string[] aTexts)
	{
		string root = Replace("bilan", " rewardType=\"Bilan\"", strSteps);
		File.AppendAllLines(Path.Combine(root, "P4_Red/US/Tables/Dictionary/Dialog.txt"), aTexts);
		// Dictionary.txt is overwritten with the single SURE entry that the popup step names.
		File.WriteAllText(Path.Combine(root, "P4_Red/US/Tables/Dictionary/Dictionary.txt"), "SURE=Close the case now?\n");
		Directory.CreateDirectory(Path.Combine(root, "Common/Standard/Carousel"));
		// Empty textures for the three items that the carousel steps name.
		foreach (string strTex in new[] { "Gun", "Knife", "Rope" })
			File.WriteAllText(Path.Combine(root, "Common/Standard/Carousel/Car_" + strTex + ".png"), string.Empty);
		Level level = Game.Play(Stage_Red_P4.NAME);
		// The stage's opening line, the tap on Cases and answer 0 to the question lead into the
		// assessment dialog.
		Game.Read("The case is nearly closed. Time for my report.");
		Game.Tap("Cases");
		Game.Answer("Am I ready to close the case?", 0);
		return level;
	}
	
	// The nbFail that the Bilan screen got, and whether the debrief followed once it is closed
	static void Assessed(Level level, int nbFail, bool bSucceeded)
	{
		Bilan bilan = level.GetComponent<Bilan>();
		Assert.True(Scenes.RunUntil(() => bilan.enabled), "no assessment screen");
		Assert.Equal(nbFail, bilan.result);
		// 70 frames let the screen settle before the tap that closes it. With bSucceeded false,
		// the arrest line must not appear in the whole 90 frames.
		Scenes.RunUntil(() => false, 70);
		Game.TapScreen();
		Assert.Equal(bSucceeded, Scenes.RunUntil(() => Game.Texts().Contains("Case closed: Theresa and Carlos are under arrest."), 90));
	}
	
	[Fact]
	public void ADialogWithTwoSpeakersAndAPuzzlePlaysTheInterrogationIntroAndReward()
	{
		// Here the confirmation dialog is replaced instead of the assessment: a radio line on the
		// right, Red's reply, then a QCM whose only answer has fail 1.
		string root = Replace("confirmBilan", "", "<text pnj=\"Radio\" state=\"Neutral\" clearPnj=\"true\" left=\"false\" short=\"0\">RADIO</text>" + Line("RED")
			+ "<qcm pnj=\"Red_Neutral\" clearPnj=\"true\">" + Line("ASK") + Line("YES", " fail=\"1\"") + "</qcm>");
		File.AppendAllLines(Path.Combine(root, "P4_Red/US/Tables/Dictionary/Dialog.txt"), new[] { "RADIO=The chief wants your report.", "RED=Coming.", "ASK=Ready?", "YES=Yes." });
		Game.Play(Stage_Red_P4.NAME);
		Game.Read("The case is nearly closed. Time for my report.");
		Game.Tap("Cases");
		// The reward screen's dialog intro shows before the first line.
		Assert.True(Scenes.RunUntil(() => GameObject.Find("/IReward/dialogIntro") != null));
		Game.Read("The chief wants your report.");
		Game.Read("Coming.");
		Game.Read("Ready?");
		IDialog ui = GameObject.Find("/IDialog").GetComponent<IDialog>();
		Assert.True(Scenes.RunUntil(() => ui.qcmChoices[0].activeSelf), "no answers shown");
		Game.Tap(ui.qcmChoices[3].transform.position); // a place that this question leaves without an answer
		// The tap on an empty place leaves the question open.
		Assert.True(ui.qcm.activeSelf);
		Game.Tap(ui.qcmChoices[0].transform.position);
		Game.Read("Yes.");
		Assert.True(Scenes.RunUntil(() => GameObject.Find("/IReward/dialogWin") != null));
		// The game's own assessment follows the confirmation once its answer is read.
		Assert.True(Scenes.RunUntil(() => Game.Texts().Contains("Who killed Ed?")), "the assessment did not follow a yes");
	}
	
	/// <summary>
	/// Steps 0 qcm, 1 SKIPPED, 2 car, 3 binaryCheck. A1 has iNext 2 and skips SKIPPED; A2 has fail
	/// 1 and falls through to it. Fails add up: A1 with Knife gives 0 + 2 = 2, one bit set, within
	/// nbFailMax 1; A2 with Knife gives 1 + 2 = 3, binary 11, two bits, which fails.
	/// </summary>
	static readonly string QcmThenCarousel =
		"<qcm pnj=\"Red_Neutral\" clearPnj=\"true\">" + Line("Q1") + Line("A1", " short=\"1\" iNext=\"2\"").Replace(" short=\"0\"", "") + Line("A2", " short=\"2\" fail=\"1\"").Replace(" short=\"0\"", "") + "</qcm>"
		+ Line("SKIPPED")
		+ "<car pnj=\"Red_Neutral\" clearPnj=\"true\">" + Line("Q2") + "<item tex=\"Gun\"/><item tex=\"Knife\" fail=\"2\"/><item tex=\"Rope\"/></car>"
		+ "<binaryCheck nbFailMax=\"1\"/>";
	static readonly string[] QcmThenCarouselTexts = { "Q1=Who fired?", "A1=Theresa.", "A2=Robert.", "SKIPPED=Robert? Let me think again.", "Q2=With which weapon?" };
	
	// The centre item of the carousel
	static void PickCentre()
	{
		IDialog ui = GameObject.Find("/IDialog").GetComponent<IDialog>();
		Assert.True(Scenes.RunUntil(() => ui.carousel.activeSelf));
		// Zone 1 is the centre, which picks the item it shows; at first that is Knife.
		Game.Tap(ui.carouselTouchZones[1].transform.position);
	}
	
	[Fact]
	public void AnswersJumpToTheStepTheyNameAndABinaryCheckPassesOneFailedBit()
	{
		Level level = Assess(QcmThenCarousel, QcmThenCarouselTexts);
		Game.Answer("Who fired?", 0);
		Game.Read("With which weapon?");
		PickCentre();
		// The winning debrief shows before the Bilan screen is checked.
		Assert.True(Scenes.RunUntil(() => GameObject.Find("/IReward/debriefWin") != null));
		Assessed(level, 2, true);
	}
	
	[Fact]
	public void EachChosenFailCountsOnceAndTwoFailedBitsFailTheBinaryCheck()
	{
		Level level = Assess(QcmThenCarousel, QcmThenCarouselTexts);
		Game.Answer("Who fired?", 1);
		Game.Read("Robert? Let me think again.");
		Game.Read("With which weapon?");
		PickCentre();
		Assert.True(Scenes.RunUntil(() => GameObject.Find("/IReward/debriefLoose") != null));
		Assessed(level, 3, false);
	}
	
	[Fact]
	public void TheCarouselTurnsToTheItemTouchedBeside()
	{
		Level level = Assess(QcmThenCarousel, QcmThenCarouselTexts);
		Game.Answer("Who fired?", 0);
		Game.Read("With which weapon?");
		IDialog ui = GameObject.Find("/IDialog").GetComponent<IDialog>();
		Assert.True(Scenes.RunUntil(() => ui.carousel.activeSelf));
		// Touching zone 0 turns the item beside into the centre; neither Gun nor Rope has a fail,
		// so nbFail stays 0.
		Game.Tap(ui.carouselTouchZones[0].transform.position);
		PickCentre();
		Assessed(level, 0, true);
	}
	
	[Fact]
	public void AllTrueFalseStatementsRightJumpWhereTheLastOneSaysAndAWrongOneGoesOnWithoutAFail()
	{
		// Steps 0 tf, 1 WRONG, 2 END. With both statements answered right, the jump comes from
		// iNext 2 of the last one, straight to END.
		string steps = "<tf pnj=\"Red_Neutral\" clearPnj=\"true\">" + Line("S1", " answer=\"true\"") + Line("S2", " answer=\"false\" iNext=\"2\"") + "</tf>"
			+ Line("WRONG") + Line("END");
		string[] texts = { "S1=Ed was shot on the bridge.", "S2=Robert fired.", "WRONG=Not quite.", "END=That is all." };
		IDialog ui;
		Assess(steps, texts);
		ui = GameObject.Find("/IDialog").GetComponent<IDialog>();
		Game.WaitFor("Ed was shot on the bridge.");
		// Choice 0 answers true and choice 1 false.
		Game.Tap(ui.qcmChoices[0].transform.position);
		Game.WaitFor("Robert fired.");
		Game.Tap(ui.qcmChoices[1].transform.position);
		Game.Read("That is all.");
		
		// Reset(false) keeps the save folder but starts a new engine and sets Resources.Root back
		// to the game's data, so Assess copies it again.
		Game.Reset(false);
		Level level = Assess(steps, texts);
		ui = GameObject.Find("/IDialog").GetComponent<IDialog>();
		Game.WaitFor("Ed was shot on the bridge.");
		// A wrong answer goes on to the next step, WRONG, and adds no fail, as the 0 below shows.
		Game.Tap(ui.qcmChoices[1].transform.position);
		Game.Read("Not quite.");
		Game.Read("That is all.");
		Assessed(level, 0, true);
	}
	
	[Fact]
	public void AnIdentikitJumpsByItsRightPartsAndTheAssessmentOneAddsItsFailValueUnlessAllAreRight()
	{
		// Steps 0 identikit, 1 to 5 R0 to R4, 6 bilanidentikit. The identikit jumps to the R line
		// of its count of right parts. The assessment one expects 1,1,1,1 and adds failValue 4
		// unless every part is right.
		string steps = "<identikit pnj=\"Red_Neutral\" clearPnj=\"true\" result=\"1,0,0,0\" persos=\"0,1\">" + Line("ID") + "</identikit>"
			+ Line("R0") + Line("R1") + Line("R2") + Line("R3") + Line("R4")
			+ "<bilanidentikit pnj=\"Red_Neutral\" clearPnj=\"true\" result=\"1,1,1,1\" persos=\"0,1\" failValue=\"4\">" + Line("ID2") + "</bilanidentikit>";
		string[] texts = { "ID=Make the face of the shooter.", "R0=No part is right.", "R1=One part is right.", "R2=Two parts are right.", "R3=Three parts are right.", "R4=The face is right.", "ID2=Once more, the face of Carlos." };
		Level level = Assess(steps, texts);
		IDialog ui = GameObject.Find("/IDialog").GetComponent<IDialog>();
		Game.Read("Make the face of the shooter.");
		Assert.True(Scenes.RunUntil(() => ui.identikit.activeSelf));
		// After one tap on swipe zone 0 the face matches 1,0,0,0, so all four parts are right and
		// R4 plays.
		Game.Tap(ui.identikitSwipeZones[0].transform.position);
		Game.Tap(ui.identikitValid.transform.position);
		Game.Read("The face is right.");
		Game.Read("Once more, the face of Carlos.");
		Assert.True(Scenes.RunUntil(() => ui.identikit.activeSelf));
		// Validated untouched, the face does not match 1,1,1,1, so 4 is added; with no binary
		// check the assessment still succeeds.
		Game.Tap(ui.identikitValid.transform.position);
		Assessed(level, 4, true);
	}
	
	[Fact]
	public void APopupGoesWhereItsAnswerSaysAndACutsceneStepGoesOnWhenItsSceneHasPlayed()
	{
		// Steps 0 popup, 1 YES, 2 act, 3 END: No goes by iNo to the act step, skipping YES.
		string steps = "<popup name=\"SURE\" iYes=\"1\" iNo=\"2\"/>" + Line("YES") + "<act name=\"CUT_Arrest\"/>" + Line("END");
		Level level = Assess(steps, "YES=Then let us close it.", "END=The arrest was filmed.");
		// The scene is registered after the stage is up, before the act step builds it.
		Engine.Scenes["CUT_Arrest"] = () => { GameObject root = new GameObject("CUT_Arrest"); root.AddComponent<Cutscene>(); Scenes.Clips(root, "Arrest"); };
		Assert.True(Scenes.RunUntil(() => GUI.Buttons.Exists(b => b.Key == "No")));
		Game.TapButton("No");
		Assert.True(Scenes.RunUntil(() => GameObject.Find("/CUT_Arrest") != null), "the cutscene did not play");
		Game.Read("The arrest was filmed.");
		// The cutscene's root is gone once the line after it has been read.
		Assert.Null(GameObject.Find("/CUT_Arrest"));
		Assessed(level, 0, true);
	}
}
