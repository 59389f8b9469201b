/*
 * Drives the bridge stages through Game: each test opens a stage with some saved values, taps
 * named objects, reads the expected lines in order, then checks the stage reached and what
 * SaveManager holds. The pairs after the stage name in Game.Play use the same keys the assertions
 * read back, so they set the progress a stage starts from. Both classes share static state, so
 * each test resets it first.
 */
using Xunit;

// The bridge (WBridge) in each phase, and the end of the first phase that both bridges check
public class BridgeStageTests
{
	/// <summary>
	/// xUnit builds a new instance for every test, so this reset runs before each one and no test
	/// sees another's progress.
	/// </summary>
	public BridgeStageTests() { Game.Reset(); }
	
	[Fact]
	public void TheNewspaperAfterTheBloodEndsTheBridgePhaseAndGoesToTheOffice()
	{
		Game.Play(Stage_Bridge_P1.NAME, (Stage_Bridge_P1.NAME, 5), ("P1_BridgeBlood", 1), (Stage_Bridge2_P1.NAME, 4), (Stage_Vigirama.NAME, 1));
		Game.Tap("Papernews");
		Game.Read("A newspaper machine. Yesterday's paper is still inside.");
		Game.Read("The front page tells of a gang of jewellers on the run.");
		Game.Read("Blood, newspaper and tape: the bridge has told me all it can. Back to the office.");
		Assert.True(Game.Reached(Stage_Red_P1.NAME));
		// The bridge at 5 and the bin room at 4 both end at 10, and Raoul's first phase, never set
		// here, also reads 10, so ending the phase writes all three.
		Assert.Equal(10, SaveManager.Instance.GetSavedData(Stage_Bridge_P1.NAME));
		Assert.Equal(10, SaveManager.Instance.GetSavedData(Stage_Bridge2_P1.NAME));
		Assert.Equal(10, SaveManager.Instance.GetSavedData(Stage_Raoul_P1.NAME));
		Assert.True(Notepad.IsUnlockedObject("NPC_NEWSPAPER"));
	}
	
	[Fact]
	public void InPhaseTwoTheWayToRaoulOpensOnceTheDoorkeeperIsAway()
	{
		Game.Play(Stage_Bridge_P2.NAME);
		Game.Tap("MoveToRaoul");
		Game.Read("The doorkeeper still blocks the way to Raoul.");
		// Written straight to the save between the two taps: the second tap succeeding shows the
		// way is checked when tapped, not when the stage opens.
		SaveManager.Instance.SaveData("P2_Bridge2Caretaker", 1);
		Game.Tap("MoveToRaoul");
		Assert.True(Game.Reached(Stage_Raoul_P2.NAME));
	}
	
	[Fact]
	public void InPhaseFourTheWayToCarlosShowsOnceTheDoorkeeperHasSpoken()
	{
		Game.Play(Stage_Bridge_P4.NAME, ("P4_Bridge2Doorkeeper", 1));
		Game.Tap("MoveToCarlos");
		Assert.True(Game.Reached(Stage_CarlosAlarm.NAME));
	}
	
}

// The bin-room side of the bridge (WBridge2) in each phase
public class Bridge2StageTests
{
	public Bridge2StageTests() { Game.Reset(); }
	
	[Fact]
	public void TheLadderDownLeadsToTheSecurityCamera()
	{
		Game.Play(Stage_Bridge2_P1.NAME, (Stage_ElectricBox.NAME, 1));
		Game.Tap("Ladder");
		Game.Read("The ladder is down. I can climb to the camera.");
		// With the electric box stage at 1, lowering the ladder moves the bin-room stage to 2.
		Assert.Equal(2, SaveManager.Instance.GetSavedData(Stage_Bridge2_P1.NAME));
		Game.Tap("LaunchVigirama");
		Assert.True(Game.Reached(Stage_Vigirama.NAME));
	}
	
	[Fact]
	public void InPhaseTwoTheAbsentDoorkeeperIsNotedOnTheBell()
	{
		Game.Play(Stage_Bridge2_P2.NAME);
		Game.Tap("Bell");
		Game.Read("The doorkeeper is away. The way to Raoul is free.");
		Assert.Equal(1, SaveManager.Instance.GetSavedData("P2_Bridge2Caretaker"));
		Game.Tap("MoveToBridge");
		Assert.True(Game.Reached(Stage_Bridge_P2.NAME));
	}
	
	[Fact]
	public void InPhaseThreeTheDoorkeepersTestimonyAfterTheNoteLeadsToSonia()
	{
		Game.Play(Stage_Bridge2_P3.NAME, ("NPN_DEATHMEETING", 1));
		Game.Tap("Bell");
		Game.Read("Tom? He was here the night of the murder.");
		Game.Read("Tom has not come back since.");
		Game.Read("Everything points to Carlos. But first, Sonia.");
		Assert.True(Game.Reached(Stage_Sonia_P3.NAME));
		Assert.Equal(1, SaveManager.Instance.GetSavedData("P3_Bridge2Doorkeeper"));
	}
	
	[Fact]
	public void InPhaseFourTheDoorkeeperTalksOfCarlos()
	{
		Game.Play(Stage_Bridge2_P4.NAME);
		Game.Tap("Bell");
		Game.Read("Carlos? He came by the night of the shot.");
		Game.Read("Carlos lives across the bridge. I will open the way.");
		Assert.Equal(1, SaveManager.Instance.GetSavedData("P4_Bridge2Doorkeeper"));
		Game.Tap("MoveToBridge");
		Assert.True(Game.Reached(Stage_Bridge_P4.NAME));
	}
}
