/*
 * Drives the title screen's purchase flow and the sound manager through the game's frame loop, and
 * checks what the player would see and hear. Each constructor calls Game.Reset, so every test
 * starts with a new engine, no Singleton instance left, IABAndroid answering unpaid and a new save
 * folder. BuyTests reaches the waiting title through Title, and Buy returns the text of the
 * message a purchase ends with after tapping its OK. SoundTests starts a stage with Game.Play,
 * runs frames with Scenes.RunUntil and reads each clip's AudioSource from SoundManager.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

// Buying the full game on Android, against the billing stand-in, and the licence file
public class BuyTests
{
	/// <summary>
	/// Reset leaves IABAndroid answering unpaid, so a purchase here only succeeds where a test
	/// calls AnswerPaid(true) itself.
	/// </summary>
	public BuyTests() { Game.Reset(); }
	
	// The title screen, on Android, with the buying manager it holds
	static ITitle Title()
	{
		// Set before Boot so that the booted title sees Android; the next test's Reset puts
		// LinuxPlayer back.
		Application.platform = RuntimePlatform.Android;
		Scenes.Boot();
		// Find is called twice because the object may not exist yet. If the title never waits
		// within RunUntil's frame limit, the test fails here instead of launching on a title that
		// is not ready.
		Assert.True(Scenes.RunUntil(() => GameObject.Find("/ITitle") != null && GameObject.Find("/ITitle").GetComponent<ITitle>().IsWaiting()));
		return GameObject.Find("/ITitle").GetComponent<ITitle>();
	}
	
	// Launches the purchase (or the restore, for an empty product) and answers the message it ends with
	static string Buy(ITitle title, string strProduct)
	{
		title.buyMng.Launch(strProduct);
		// The purchase always ends on a message box, whose text is read before the OK tap closes
		// it.
		Assert.True(Scenes.RunUntil(() => title.uiMsg.IsWaiting()), "no message");
		string strMessage = title.uiMsg.MyText.text;
		Game.Tap(title.uiMsg.ColliderOK.transform.position);
		// Both the manager and the wait screen must have stopped, so that the next Buy or
		// assertion never runs while the purchase is still winding down.
		Assert.True(Scenes.RunUntil(() => title.buyMng.IsStopped() && title.uiWait.IsStopped()));
		return strMessage;
	}
	
	[Fact]
	public void AnUnpaidPurchaseEndsCancelledAndARestoreRestoresNothing()
	{
		ITitle title = Title();
		// Cleared first, so that a refresh of the title after the purchase would show up as new
		// text.
		title.btSlot0Text.text = string.Empty;
		Assert.Equal("The purchase was cancelled.", Buy(title, LicenseMng.Instance.PRODUCT));
		Assert.Equal(string.Empty, title.btSlot0Text.text); // the title was not refreshed
		// The cancelled purchase leaves no licence file in the save folder, which Reset made new
		// for this test.
		Assert.False(File.Exists(Path.Combine(Application.persistentDataPath, "License.txt")));
		// The restore reports success even though nothing was bought.
		Assert.Equal("Your purchases have been restored.", Buy(title, string.Empty));
	}
	
	[Fact]
	public void APaidPurchaseSucceedsAndRefreshesTheTitle()
	{
		ITitle title = Title();
		// With the paid answer the same purchase succeeds, and the title is refreshed so that its
		// first slot offers a new game.
		IABAndroid.AnswerPaid(true);
		title.btSlot0Text.text = string.Empty;
		Assert.Equal("Thank you! The full game is unlocked.", Buy(title, LicenseMng.Instance.PRODUCT));
		Assert.Equal("New game", title.btSlot0Text.text);
	}
	
	[Fact]
	public void ALicenceFileThatCannotBeDecryptedIsDeleted()
	{
		string file = Path.Combine(Application.persistentDataPath, "License.txt");
		// The unreadable file is in place before LicenseMng.Instance is first read, and reading it
		// is expected to delete the file.
		File.WriteAllText(file, "not a licence");
		Assert.NotNull(LicenseMng.Instance);
		Assert.False(File.Exists(file));
	}
}

// The game's sound, run by Red's frame loop
public class SoundTests
{
	public SoundTests() { Game.Reset(); }
	
	static AudioSource Source(string strClip)
	{
		// Looks up the AudioSource that SoundManager plays the named clip on.
		return SoundManager.Instance.GetSource(strClip);
	}
	
	[Fact]
	public void AStagesAmbienceFadesInWithItAndOutWhenItIsLeft()
	{
		// The pair saves 1 under the stage's own name in slot 0 before the title is tapped.
		Game.Play(Stage_Raoul_P1.NAME, (Stage_Raoul_P1.NAME, 1));
		AudioSource ambience = Source("Raoul_Ambience");
		Assert.True(ambience.isPlaying && ambience.loop);
		float fStart = ambience.volume;
		// After 30 frames the ambience must have risen by at least 0.2 without reaching 1, which
		// tells a fade from a jump.
		Scenes.RunUntil(() => false, 30);
		Assert.InRange(ambience.volume, fStart + 0.2f, 0.99f);
		Assert.True(Scenes.RunUntil(() => ambience.volume == 1, 90));
		// Leaving the stage fades the ambience out: first a value strictly between 0 and 1, then
		// silence within 60 frames.
		Game.Tap("LaunchElectricBox");
		Assert.True(Scenes.RunUntil(() => ambience.volume < 1 && ambience.volume > 0));
		Assert.True(Scenes.RunUntil(() => ambience.volume == 0, 60));
	}
	
	[Fact]
	public void ChangeVolumeFadesOverItsTimeAndMutingSilencesEverySource()
	{
		Game.Play(Stage_Bridge_P2.NAME);
		AudioSource ambience = Source("Bridge_Ambience");
		Assert.True(Scenes.RunUntil(() => ambience.volume == 1, 120));
		// Target 0.5 over a time of 1.0: after 15 frames the volume is part way, between 0.6 and
		// 0.9, and 20 frames later it has settled exactly at 0.5.
		SoundManager.Instance.ChangeVolume("Bridge_Ambience", 0.5f, 1.0f);
		Scenes.RunUntil(() => false, 15);
		Assert.InRange(ambience.volume, 0.6f, 0.9f);
		Scenes.RunUntil(() => false, 20);
		Assert.Equal(0.5f, ambience.volume);
		
		// Mute(0.0f) silences the source at once, with no frame run.
		SoundManager.Instance.Mute(0.0f);
		Assert.Equal(0.0f, ambience.volume);
		// Muting everything sets the listener's volume to 0 and makes PlaySound refuse with false;
		// unmuting brings back both.
		SoundManager.Instance.MuteAllImmediate(true);
		Assert.Equal(0.0f, AudioListener.volume);
		Assert.False(SoundManager.Instance.PlaySound("Red_Ambience"));
		SoundManager.Instance.MuteAllImmediate(false);
		Assert.Equal(1.0f, AudioListener.volume);
		Assert.True(SoundManager.Instance.PlaySound("Red_Ambience"));
	}
	
	[Fact]
	public void ASoundsCallbackComesOnceItHasEndedAndEndsADialogLineWithoutATap()
	{
		string root = Game.CopyResources();
		// The ambience's wav is copied under the name of Robert's first bridge line, so that line
		// gets a voice.
		File.Copy(Path.Combine(root, "Episode1/Standard/Tables/Sound/Red_Ambience.wav"), Path.Combine(root, "Episode1/Standard/Tables/Sound/mgdRobertOnTheBridge_01.wav"));
		Game.Play(Stage_Bridge_P1.NAME, (Stage_Bridge_P1.NAME, 1));
		int iCalls = 0;
		// The last argument is a callback given the clip's name, counted here.
		Assert.True(SoundManager.Instance.PlaySound("Red_Ambience", false, 1, 0, name => iCalls++));
		Scenes.RunUntil(() => false, 25);
		Assert.Equal(0, iCalls);
		// No call within 25 frames and exactly one by 45: the callback waits for the clip to end
		// and comes once.
		Scenes.RunUntil(() => false, 20);
		Assert.Equal(1, iCalls);
		
		// a full dialog's line with its voice clip ends half a second after the voice
		Game.Tap("Robert");
		Game.WaitFor("I found the body at dawn and called you at once.");
		// No tap is made after the line appears, so the bar moving on within 90 frames shows the
		// voice ended the line.
		Assert.True(Scenes.RunUntil(() => Game.Bar() == "Robert, the caretaker. He looks shaken, and he knows more than he says.", 90), "the line did not end with its voice");
	}
	
	[Fact]
	public void SoundsEndingTogetherCallBackOnceEachAndACallbackMayPlayTheNextSound()
	{
		Game.Play(Stage_Bridge_P1.NAME, (Stage_Bridge_P1.NAME, 1));
		List<string> lst = new List<string>();
		Assert.True(SoundManager.Instance.PlaySound("Raoul_Ambience", false, 1, 0, name =>
		{
			lst.Add(name);
			// A sound started from inside a callback must also call back, after the two ambiences
			// that end together have each called back once.
			SoundManager.Instance.PlaySound("Ed_Ambience", false, 1, 0, next => lst.Add(next));
		}));
		Assert.True(SoundManager.Instance.PlaySound("Red_Ambience", false, 1, 0, name => lst.Add(name)));
		Scenes.RunUntil(() => false, 120);
		Assert.Equal(new[] { "Raoul_Ambience", "Red_Ambience", "Ed_Ambience" }, lst);
	}
	
	[Fact]
	public void APausedSoundKeepsItsSourceWhileAnotherPlaysAndGoesOnWhenResumed()
	{
		Game.Play(Stage_Bridge_P1.NAME, (Stage_Bridge_P1.NAME, 1));
		Assert.True(SoundManager.Instance.PlaySound("Red_Ambience", true));
		Scenes.RunUntil(() => false, 5);
		// Red_Ambience is paused before Raoul_Ambience starts, so the new sound must not take the
		// paused one's source; resuming then leaves both playing.
		SoundManager.Instance.PauseSound("Red_Ambience", true);
		Assert.True(SoundManager.Instance.PlaySound("Raoul_Ambience", true));
		SoundManager.Instance.PauseSound("Red_Ambience", false);
		Assert.True(Source("Red_Ambience").isPlaying);
		Assert.True(Source("Raoul_Ambience").isPlaying);
	}
}
