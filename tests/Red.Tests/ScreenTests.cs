/*
 * Drives levels through the Game helper, tapping HUD spots, buttons and stage objects, then checks
 * the drawn GUI texts, the saved keys and the audio volume. The constructor calls Game.Reset, so
 * every test starts without the saves and scenes of the one before. Title() returns the title
 * component only once it waits for a tap, so tests can poll it with Scenes.RunUntil after a quit
 * or the credits.
 */
using System.IO;
using UnityEngine;
using Xunit;

// The screens over a level: the HUD, the notepad, the help, the assessment, the credits and the fade
public class ScreenTests
{
	public ScreenTests() { Game.Reset(); }
	
	/// <summary>
	/// HUD tap spots; the raw tap further down builds its point as Screen.height - HUD_Y, since
	/// Unity screen y counts up from the bottom edge.
	/// </summary>
	const float NOTEPAD_X = 40, OPTIONS_X = 131, HELP_X = 212, HUD_Y = 40;
	
	static ITitle Title()
	{
		// Null while the title object is missing or not yet waiting, which keeps RunUntil polling.
		return GameObject.Find("/ITitle") != null && GameObject.Find("/ITitle").GetComponent<ITitle>().IsWaiting() ? GameObject.Find("/ITitle").GetComponent<ITitle>() : null;
	}
	
	[Fact]
	public void TheHUDOptionsPauseTheLevelToggleTheSoundAndQuitToTheTitle()
	{
		// Each pair passed after the stage name is a saved key with its value, set before the
		// stage runs.
		Level level = Game.Play(Stage_Bridge_P1.NAME, (Stage_Bridge_P1.NAME, 2));
		Game.TapHUD(OPTIONS_X, HUD_Y);
		Assert.Contains("Continue", GUI.Texts);
		// A tap on a stage object while the options are open; the empty bar below shows it never
		// reached the level.
		Game.Tap(level.transform.Find("Trash").position);
		Assert.Null(Game.Bar()); // the level is paused under the options
		Game.TapButton("Sound on/off");
		// The toggle moves the volume between 0 and 1, so the second tap restores it for the rest
		// of the test.
		Assert.Equal(0, AudioListener.volume);
		Game.TapButton("Sound on/off");
		Assert.Equal(1, AudioListener.volume);
		Game.TapButton("Continue");
		Assert.DoesNotContain("Continue", GUI.Texts);
		Game.Tap("Trash");
		Game.WaitFor("Only old newspapers in this bin.");
		// under an in-game line the options wait: a tap on them in its first half-second, which cannot end it yet
		Scenes.Tap(new Vector3(OPTIONS_X, Screen.height - HUD_Y, 0));
		Engine.RunFrame();
		Assert.DoesNotContain("Continue", GUI.Texts);
		// Finishing the line frees the HUD for the options tap that follows.
		Game.Read("Only old newspapers in this bin.");
		
		Game.TapHUD(OPTIONS_X, HUD_Y);
		Game.TapButton("Quit to the title");
		// Up to 600 frames; slot 0 then reads Continue, so the quit left a save in that slot.
		Assert.True(Scenes.RunUntil(() => Title() != null, 600), "the title did not come back");
		Assert.Equal("Continue", Title().btSlot0Text.text);
	}
	
	[Fact]
	public void AClueFromTheStageShowsInTheNotepadAndItsAnalysisReachesTheStage()
	{
		// Sonia's hair dye, from the flat before, was read already
		Game.Play(Stage_Raoul2_P2.NAME, (Notepad.SAVED_KEY, 1), ("NPC_SONIABLACKDYE", 2));
		// The answer gives news to the characters tab, which the notepad opens on below.
		Game.Tap("Ringo");
		Game.Answer("Raoul, did you hear the shot?", 0);
		Game.TapNotepad();
		Assert.Contains("the bridge.", GUI.Texts); // the tab with news, the characters, shows Raoul
		Game.TapNotepad();
		Game.Tap("Manhole");
		Game.Read("Prison clothes in the manhole!");
		// Reading the manhole line stores the clue's key as 1.
		Assert.Equal(1, SaveManager.Instance.GetSavedData("NPC_JAILCLOTHES"));
		Game.TapNotepad();
		// reopened on the clues, which have news: an entry of that tab is shown, not Raoul
		Assert.Contains("Black hair dye at Sonia's.", GUI.Texts);
		Assert.DoesNotContain("He lives near the bridge.", GUI.Texts);
		// Analysing the clue moves the stage's own key to 2.
		Game.Analyse("Prison clothes", "NPC_JAILCLOTHES");
		Assert.Equal(2, SaveManager.Instance.GetSavedData("P2_Raoul2JailClothes"));
		// The condition never holds, so this just runs two frames for the analysis text to be
		// drawn.
		Scenes.RunUntil(() => false, 2);
		Assert.Contains("They belong to Tom, who escaped last week.", GUI.Texts);
		Game.TapButton("Characters");
		Assert.Contains("the bridge.", GUI.Texts);
		Game.TapNotepad();
		// With the notepad closed, the stage goes on to its next line.
		Game.WaitFor("Whose are the prison clothes?");
	}
	
	[Fact]
	public void EntriesWithoutASavedKeyAreAlwaysListedAClueOfThemIsAnalysedAndAShortDescriptionIsShown()
	{
		// The resource files are copied, and the edits below go into that copy.
		string root = Game.CopyResources();
		string xml = Path.Combine(root, "Episode1/Standard/Tables/XML/Notepad.xml");
		// Dropping both savedKey attributes makes these entries show without any saved key.
		File.WriteAllText(xml, File.ReadAllText(xml).Replace(" savedKey=\"NPA_RAOUL\"", string.Empty).Replace(" savedKey=\"NPC_NEWSPAPER\"", string.Empty));
		string txt = Path.Combine(root, "Episode1/US/Tables/Dictionary/Notepad.txt");
		// Contains matches whole entries of GUI.Texts, so finding "here" alone means the short
		// description is drawn in pieces.
		File.WriteAllText(txt, File.ReadAllText(txt).Replace("NPA_RAOUL_DESC=He lives near the bridge.", "NPA_RAOUL_DESC=Near here"));
		Game.Play(Stage_Raoul2_P2.NAME, (Notepad.SAVED_KEY, 1), ("TAB_CHARAC", 1));
		Game.TapNotepad();
		Assert.Contains("Raoul", GUI.Buttons.ConvertAll(b => b.Key));
		Assert.Contains("here", GUI.Texts);
		Game.TapButton("Clues");
		// The newspaper no longer has a key, so the analysis is given an empty one.
		Game.Analyse("Newspaper", string.Empty);
		Scenes.RunUntil(() => false, 2);
		Assert.DoesNotContain("here", GUI.Texts);
		Assert.Contains("The jewellers' gang is said to hide near the bridge.", GUI.Texts);
	}
	
	[Fact]
	public void TheHelpScreenShowsTheCluesOfItsRiddle()
	{
		Game.Play(Stage_Vigirama.NAME);
		// The object stays inactive while its fields are wired, so the components only wake with
		// everything set.
		GameObject go = new GameObject("IHelp");
		go.SetActive(false);
		IHelp help = go.AddComponent<IHelp>();
		help.renderCamera = go.AddComponent<Camera>();
		help.m_aButtons = new IHelp_Button[5];
		for (int i = 0; i < 5; i++)
		{
			help.m_aButtons[i] = Scenes.Child(go, "Clue" + i).AddComponent<IHelp_Button>();
			Scenes.Button(help.m_aButtons[i].gameObject);
		}
		help.m_Clue = Scenes.Child(go, "Clue").AddComponent<IHelp_Clue>();
		help.m_Clue.titleText = Scenes.Child(help.m_Clue.gameObject, "Title").AddComponent<CCText>();
		help.m_Clue.descText = Scenes.Child(help.m_Clue.gameObject, "Desc").AddComponent<CCText>();
		Scenes.Clips(go, "IHelp_In", "IHelp_Out");
		// Calls OnOpen at 0.5 s into the IHelp_In clip.
		go.animation["IHelp_In"].clip.AddEvent(new AnimationEvent { time = 0.5f, functionName = "OnOpen" });
		go.SetActive(true);
		
		help.UpdateData("Vigirama", "Chap1");
		// Five buttons exist, but this riddle fills only the first three.
		Assert.Equal(new[] { true, true, true, false, false }, System.Array.ConvertAll(help.m_aButtons, b => b.gameObject.activeSelf));
		// Button index 2 reads "Clue 3": labels count from one.
		Assert.Equal("Clue 3", help.m_aButtons[2].GetText());
		Game.Tap(help.m_aButtons[1].transform.position);
		Assert.True(Scenes.RunUntil(() => help.m_Clue.descText.Text != string.Empty));
		Assert.Equal("Clue 2", help.m_Clue.titleText.Text);
		Assert.Equal("Paths may not cross another colour's lights.", help.m_Clue.descText.Text);
	}
	
	[Fact]
	public void TheAssessmentShowsEachQuestionOfTheFailureMaskAndItsScore()
	{
		Level level = Game.Play(Stage_Red_P4.NAME);
		Bilan bilan = level.GetComponent<Bilan>();
		// The result textures are named so their names appear in GUI.Texts.
		bilan.resultOkTexture.name = "passed";
		bilan.resultNokTexture.name = "failed";
		Game.Read("The case is nearly closed. Time for my report.");
		Game.Tap("Cases");
		Game.Answer("Am I ready to close the case?", 0);
		// The wrong answer gives result 1, a failed question and 0%.
		Game.Answer("Who killed Ed?", 1);
		Assert.True(Scenes.RunUntil(() => bilan.enabled, 300));
		Scenes.RunUntil(() => false, 2);
		Assert.Equal(1, bilan.result);
		Assert.Equal(new[] { "Question 01", "failed", "Bilan", "0%" }, GUI.Texts.ToArray());
		// Seventy frames let the screen settle before the tap closes it.
		Scenes.RunUntil(() => false, 70);
		Game.TapScreen();
		Assert.False(bilan.enabled);
		// After a failed assessment the closing line never shows within 60 frames.
		Assert.False(Scenes.RunUntil(() => Game.Texts().Contains("Case closed: Theresa and Carlos are under arrest."), 60));
	}
	
	[Fact]
	public void TheCreditsScrollToTheirEndAndTheTitleComesBack()
	{
		Game.Play(Stage_Credits_P4.NAME);
		Assert.Contains("A detective story by Lanrolix", GUI.Texts);
		Assert.True(Scenes.RunUntil(() => Title() != null, 1500), "the title did not come back");
		Assert.Null(GameObject.Find("/Credits"));
	}
	
	[Fact]
	public void TheFadeGoesOutThenBackIn()
	{
		Game.Play(Stage_Tarot.NAME);
		FadeManager.Instance.FadeOut();
		Engine.RunFrame();
		Assert.False(FadeManager.Instance.IsFadeOut());
		Assert.True(Scenes.RunUntil(() => FadeManager.Instance.IsFadeOut(), 15));
		FadeManager.Instance.FadeIn();
		Engine.RunFrame();
		Assert.False(FadeManager.Instance.IsFadeIn());
		Assert.True(Scenes.RunUntil(() => FadeManager.Instance.IsFadeIn(), 15));
	}
}
