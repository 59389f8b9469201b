/*
 * xUnit tests that play each game location through the Game helper and check where the story goes
 * next. Every test class resets the game in its constructor. Game.Play then starts a stage with
 * seeded save values given as (key, value) pairs. Tap, Read, Answer and Analyse drive the player's
 * input and dialog, and the asserts check the stage reached, counters read back from
 * SaveManager.Instance and notepad unlocks.
 */
using UnityEngine;
using Xunit;

// Raoul's street (WRaoul) and Raoul's house (WRaoul2)
public class RaoulStageTests
{
	/// <summary>
	/// xUnit creates a new instance for every fact, so Game.Reset() runs before each test and no
	/// save value or stage carries over from another test.
	/// </summary>
	public RaoulStageTests() { Game.Reset(); }
	
	[Fact]
	public void TheWayBackToTheBridgeOpensOnceTheBoxIsDoneAndTheCartridgeFound()
	{
		Game.Play(Stage_Raoul_P1.NAME, (Stage_Raoul_P1.NAME, 1));
		Game.Tap("MoveToBridge");
		// With only the street counter seeded at 1, the first tap is refused with this line.
		Game.Read("I cannot go back to the bridge with empty hands.");
		// These two values are written directly, without playing the box or cartridge stages:
		// electric box at 1 and street counter at 2 are what let the second tap reach the bridge.
		SaveManager.Instance.SaveData(Stage_ElectricBox.NAME, 1);
		SaveManager.Instance.SaveData(Stage_Raoul_P1.NAME, 2);
		Game.Tap("MoveToBridge");
		Assert.True(Game.Reached(Stage_Bridge_P1.NAME));
	}
	
	[Fact]
	public void InPhaseTwoTheStreetLeadsOnToRaoulsHouse()
	{
		Game.Play(Stage_Raoul_P2.NAME);
		Game.Tap("MoveToRaoul2");
		Assert.True(Game.Reached(Stage_Raoul2_P2.NAME));
	}
	
	[Fact]
	public void TheLastInterrogationOfRaoulEndsThePhase()
	{
		// The room counter and all three interrogation flags start at 1, so the trust question is
		// the only step left before the phase ends.
		Game.Play(Stage_Raoul2_P2.NAME, (Stage_Raoul2_P2.NAME, 1), ("P2_Raoul2RaoulTestimony", 1), ("P2_Raoul2RaoulGun", 1), ("P2_Raoul2RaoulJailClothes", 1));
		Game.Answer("Can I trust Raoul?", 0);
		Game.Read("Raoul told me all he knows. Back to the bridge.");
		Assert.True(Game.Reached(Stage_Bridge2_P3.NAME));
		// Answering the trust question and reading its line sets the after-testimony flag to 1.
		Assert.Equal(1, SaveManager.Instance.GetSavedData("P2_Raoul2AfterRaoulTestimony"));
		Assert.True(Notepad.IsUnlockedObject("NPN_RAOUL"));
	}
}

// Ed's hall (WEd)
public class EdStageTests
{
	public EdStageTests() { Game.Reset(); }
	
	[Fact]
	public void OncePerfectlyAnsweredTheresaLetsRedIntoTheFlat()
	{
		Game.Play(Stage_Ed_P2.NAME, (Stage_Ed_P2.NAME, 2));
		Game.Read("Footsteps in the next room. Someone is here!");
		// FULLGAME is read back as 1 right after the footsteps line, before Theresa speaks.
		Assert.Equal(1, SaveManager.Instance.GetSavedData("FULLGAME"));
		Game.Read("Who are you? This is my husband's flat.");
		// Answer index 1 is wrong. The same question is asked again, so answer 0 on the retry is
		// what unlocks the flat.
		Game.Answer("Theresa, where were you last night?", 1);
		Game.Answer("Theresa, where were you last night?", 0);
		Game.Read("Fine. Search the flat if you want.");
		// The test waits until the hall counter reaches 4 before tapping, so the move is tried
		// only once the hall is in that state.
		Assert.True(Scenes.RunUntil(() => SaveManager.Instance.GetSavedData(Stage_Ed_P2.NAME) == 4));
		Game.Tap("MoveToEd2");
		Assert.True(Game.Reached(Stage_Ed2_P2.NAME));
	}
	
	[Fact]
	public void InPhaseThreeTheHallLeadsBackToTheFlat()
	{
		Game.Play(Stage_Ed_P3.NAME);
		Game.Tap("MoveToEd2");
		Assert.True(Game.Reached(Stage_Ed2_P3.NAME));
	}
}

// Ed's flat (WEd2)
public class Ed2StageTests
{
	public Ed2StageTests() { Game.Reset(); }
	
	[Fact]
	public void WhenEverythingInTheFlatIsDoneRedGoesToSonia()
	{
		// Both letters, both Theresa clues and the three sub-stages (safe 5, desk 2, suitcase 4)
		// are seeded, so one talk with Theresa closes the flat.
		Game.Play(Stage_Ed2_P2.NAME, (Stage_Ed2_P2.NAME, 2), ("P2_Ed2CarlosLetter", 1), ("P2_Ed2ThreatLetter", 1), ("NPC_THERESAEARRING", 1), ("NPC_THERESABLACKDYE", 1),
			(Stage_EdSafe.NAME, 5), (Stage_TheresaDesk.NAME, 2), (Stage_Suitcase.NAME, 4));
		Game.Tap("Theresa");
		Game.Read("Are you done soon?");
		Game.Read("Everything leads to Sonia. I go to see her.");
		Assert.True(Game.Reached(Stage_Sonia_P2.NAME));
		// The finished flat leaves its counter at 10.
		Assert.Equal(10, SaveManager.Instance.GetSavedData(Stage_Ed2_P2.NAME));
	}
	
	[Fact]
	public void InPhaseThreeTheresaIdentifiedLeadsToTheBridge()
	{
		Game.Play(Stage_Ed2_P3.NAME);
		Game.Tap("Theresa");
		Game.Answer("Who is Theresa really?", 0);
		Game.Read("Theresa has confessed. Carlos is next.");
		Assert.True(Game.Reached(Stage_Bridge2_P4.NAME));
	}
}

// Sonia's flat (WSonia)
public class SoniaStageTests
{
	public SoniaStageTests() { Game.Reset(); }
	
	[Fact]
	public void PerfectAnswersAboutThePhoneAndTheMissionOpenTheWayOut()
	{
		Game.Play(Stage_Sonia_P2.NAME, (Stage_Sonia_P2.NAME, 1), (Stage_SoniaCell.NAME, 2), ("NPC_SONIABLACKDYE", 1), ("NPN_MAGICBALL", 1), ("NPN_HIDDENEXIT", 1));
		Game.Answer("What does Sonia's phone prove?", 0);
		Game.Answer("What was Sonia's mission?", 1);
		// One right answer and one wrong answer bring the counter to 2. The right answer on the
		// retry brings it to 4 at the next assert.
		Assert.Equal(2, SaveManager.Instance.GetSavedData(Stage_Sonia_P2.NAME));
		Game.Answer("What was Sonia's mission?", 0);
		Game.Read("I have all I need from Sonia. Back to the bridge.");
		Assert.Equal(4, SaveManager.Instance.GetSavedData(Stage_Sonia_P2.NAME));
		Game.Tap("sortie");
		Assert.True(Game.Reached(Stage_Bridge_P2.NAME));
	}
	
	[Fact]
	public void InPhaseThreeSoniasTwoIdentitiesLeadToTheresa()
	{
		Game.Play(Stage_Sonia_P3.NAME);
		Game.Answer("Who is Carlos?", 1);
		// A wrong first answer leaves the phase-three counter at 0. Two right answers later bring
		// it to 2.
		Assert.Equal(0, SaveManager.Instance.GetSavedData(Stage_Sonia_P3.NAME));
		Game.Answer("Who is Carlos?", 0);
		Game.Answer("Who is Theresa to Carlos?", 0);
		Game.Read("Sonia lied. Theresa must answer now.");
		Assert.True(Game.Reached(Stage_Ed2_P3.NAME));
		Assert.Equal(2, SaveManager.Instance.GetSavedData(Stage_Sonia_P3.NAME));
	}
}

// Carlos's flat (WCarlos)
public class CarlosStageTests
{
	public CarlosStageTests() { Game.Reset(); }
	
	[Fact]
	public void WithCarlosAndHisThingsInterrogatedTheExitEndsTheCase()
	{
		// Only the notepad key is seeded, so the flat starts with Carlos hidden.
		Level level = Game.Play(Stage_Carlos_P4.NAME, (Notepad.SAVED_KEY, 1));
		Game.Read("Carlos's flat. The alarm is off.");
		Assert.False(level.transform.Find("Carlos").gameObject.activeSelf);
		Game.Tap("Chest");
		Assert.True(Game.Reached(Stage_CarlosChest.NAME));
		Game.Read("Carlos's safe, behind a code lock.");
		Game.Tap("Digicode");
		Game.Read("The door opens.");
		Game.Tap("Safe");
		Assert.True(Game.Reached(Stage_Carlos_P4.NAME));
		Game.Read("No panic, detective. Let us talk.");
		Game.Read("Detective. I expected you. Here is my gun: it has not been fired.");
		// After the safe, Carlos's talk shows and the chest is hidden.
		Assert.False(Game.CurrentLevel().transform.Find("Chest").gameObject.activeSelf);
		Game.Tap("Carlos");
		Game.Answer("Who helped the murderer escape?", 0);
		// The gun is analysed between two notepad taps, before the second question about Carlos.
		Game.TapNotepad();
		Game.Analyse("Carlos's gun", "NPC_CARLOSGUN");
		Game.TapNotepad();
		Game.Answer("Did Carlos try to kill Ed?", 0);
		Game.Tap("Tarot");
		Assert.True(Game.Reached(Stage_CarlosCards.NAME));
		Game.Read("A box of cards with a code lock.");
		Game.Tap("Boitier");
		Game.Read("Answer each riddle with two digits.");
		Game.Tap("BoitierOpen");
		Assert.True(Game.Reached(Stage_Carlos_P4.NAME));
		Game.Read("A voodoo photo of Ed in the box of cards.");
		Game.Tap("Exit");
		Game.Read("The case is solved. Back to the office to write my report.");
		Assert.True(Game.Reached(Stage_Red_P4.NAME));
	}
	
	[Fact]
	public void TheVoodooPhotoFromTheCardsShowsOnlyOnce()
	{
		// The cards counter starts at 1. Reading the photo line moves it to 2.
		Game.Play(Stage_Carlos_P4.NAME, (Stage_Carlos_P4.NAME, 1), (Stage_CarlosCards.NAME, 1));
		Game.Read("A voodoo photo of Ed in the box of cards.");
		Assert.Equal(2, SaveManager.Instance.GetSavedData(Stage_CarlosCards.NAME));
		// The stage is played again with no seeds. Running the loop to its limit of 60 with a
		// condition that is never true only lets time pass, and a null Game.Bar() shows the photo
		// line is not shown again.
		Game.Reset(false);
		Game.Play(Stage_Carlos_P4.NAME);
		Scenes.RunUntil(() => false, 60);
		Assert.Null(Game.Bar());
	}
}

// Red's office (WRed) at the end of each phase
public class RedStageTests
{
	public RedStageTests() { Game.Reset(); }
	
	[Fact]
	public void LeavingTheNotepadWithTheFourPhotosAnalysedSendsRedToEd()
	{
		// Only the notepad key is seeded. The four photos reach the notepad through the computer.
		Game.Play(Stage_Red_P1.NAME, (Notepad.SAVED_KEY, 1));
		Game.Read("Back at the office. The tape from the bridge camera is waiting on my computer.");
		Game.Tap("Computer");
		Game.Read("Four faces on the tape. I put their photos in my notepad to analyse them.");
		Game.TapNotepad();
		Game.Analyse("Photo: Carlos", "NPC_CARLOSPHOTO");
		Game.Analyse("Photo: Ed", "NPC_EDBRIDGEPHOTO");
		Game.Analyse("Photo: stranger in black", "NPC_BLACKSTRANGER");
		Game.Analyse("Photo: the shooter", "NPC_MURDERERPHOTO");
		Game.TapNotepad();
		Game.Read("The murderer left with a man called Carlos. Time to visit the victim's flat.");
		Assert.True(Game.Reached(Stage_Ed_P2.NAME));
		Assert.True(Notepad.IsUnlockedObject("NPN_MURDERPICTURE"));
	}
	
	[Fact]
	public void ClosingTheCaseWithARightAssessmentLeadsToTheCredits()
	{
		Level level = Game.Play(Stage_Red_P4.NAME);
		Game.Read("The case is nearly closed. Time for my report.");
		Game.Tap("Cases");
		Game.Answer("Am I ready to close the case?", 0);
		Game.Answer("Who killed Ed?", 0);
		// The test waits for the Bilan component to turn on. It then runs 70 more steps so the
		// score text has time to appear.
		Assert.True(Scenes.RunUntil(() => level.GetComponent<Bilan>().enabled));
		Scenes.RunUntil(() => false, 70);
		Assert.Contains("100%", GUI.Texts);
		Game.TapScreen();
		Game.Read("Case closed: Theresa and Carlos are under arrest.");
		Game.Read("The radio tells the city about the arrest.");
		Game.Read("Another case closed. Until the next one.");
		Assert.True(Game.Reached(Stage_Credits_P4.NAME));
	}
}
