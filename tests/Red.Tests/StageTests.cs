/*
 * Plays stages from the intro or a seeded save, following lines in the bar, taps and level loads,
 * and checks the saved stage index after each move.
 */
using UnityEngine;
using Xunit;

public class StageTests
{
	public StageTests() { Game.Reset(); }
	
	[Fact]
	public void ANewGamePlaysTheIntroDialogThenLoadsTheBridgeAndSavesIt()
	{
		Game.Play("Intro");
		Assert.True(Scenes.RunUntil(() => Game.Texts().Contains("Monday, 7 a.m. A man was shot on the bridge last night. The case is mine.")));
		Game.TapScreen();
		// The bridge level may take up to 300 frames to load.
		Assert.True(Scenes.RunUntil(() => Game.CurrentLevel() != null && Game.CurrentLevel().name == "WBridge", 300));
		// The saved stage already holds the bridge's index on arrival.
		Assert.Equal(Game.StageIndex(Stage_Bridge_P1.NAME), SaveManager.Instance.GetSavedData(GameSession.SAVED_STAGE_KEY));
		Assert.True(Scenes.RunUntil(() => Game.Bar() == "The crime scene. Robert, the caretaker, waits for me by the railing.", 300));
	}
	
	[Fact]
	public void ATapOnTheBridgeOpensTheObjectsInGameDialogWhileTheLevelIsPaused()
	{
		Level level = Game.Play(Stage_Bridge_P1.NAME, (Stage_Bridge_P1.NAME, 2));
		Game.Tap("Trash");
		Assert.Equal("Only old newspapers in this bin.", Game.Bar());
		// the level is paused: this tap ends the line but does not reach the air conditioner
		Game.Tap(level.transform.Find("Clim").position);
		// The tap only ended the line, so the bar is empty and the object's own line waits for a
		// second tap.
		Assert.Null(Game.Bar());
		Game.Tap("Clim");
		Assert.Equal("The air conditioner rattles. Nothing is hidden in it.", Game.Bar());
	}
	
	[Fact]
	public void AMinigameWonInTheElectricBoxShowsTheRewardThenGoesToRaoul()
	{
		Level level = Game.Play(Stage_ElectricBox.NAME);
		Assert.Equal("The electric box of the building. Perhaps it powers the security camera.", Game.Bar());
		Game.TapScreen();
		Game.Tap("CadenasInteraction");
		// Each tap on the screen ends a line and lets the next one come.
		Assert.True(Scenes.RunUntil(() => Game.Bar() == "A padlock closes the box. I have to open it."));
		Game.TapScreen();
		Assert.True(Scenes.RunUntil(() => Game.Bar() == "The box is open. One of these switches must bring the power back."));
		Game.TapScreen();
		// The switch wins the minigame and brings up the reward.
		Game.Tap("InterrupteurInteraction");
		Assert.True(Scenes.RunUntil(() => GameObject.Find("/IReward/mgWin") != null));
		Assert.True(Scenes.RunUntil(() => Game.CurrentLevel() != null && Game.CurrentLevel().name == "WRaoul", 300));
		// The won minigame is saved as 1 under the stage's name, and the next stage is saved too.
		Assert.Equal(1, SaveManager.Instance.GetSavedData(Stage_ElectricBox.NAME));
		Assert.Equal(Game.StageIndex(Stage_Raoul_P1.NAME), SaveManager.Instance.GetSavedData(GameSession.SAVED_STAGE_KEY));
	}
}
