/*
 * Plays each minigame stage from the title with Game.Play, taps its objects and reads its lines,
 * then checks which stage follows and what value the stage saved under its own name. Win only taps
 * the minigame's object and reads its intro, if any; winning is left to the minigame itself.
 * Game.Reached waits for the next stage's level, loaded with its index saved.
 */
using UnityEngine;
using Xunit;

// The stages played around a minigame: each is won here at once (its puzzle has its own tests), and the
// stage's own rule leads on, mostly through the reward screen
public class MinigameStageTests
{
	public MinigameStageTests() { Game.Reset(); }
	
	// A minigame played and won: its intro line, if any, is read first
	static void Win(string strObject, string strIntroLine = null)
	{
		// Game.Tap first waits until the level plays again, with no dialog bar and the object
		// shown.
		Game.Tap(strObject);
		if (strIntroLine != null)
			Game.Read(strIntroLine);
	}
	
	[Fact]
	public void TheCameraTapeEjectedAfterThePuzzleGoesBackToTheBridge()
	{
		Game.Play(Stage_Vigirama.NAME);
		Game.Read("The security camera. Its tape is locked inside.");
		Game.Tap("OpenCamera");
		Win("Minigame", "Join each light to the light of the same colour. The paths must cover the whole board.");
		Game.Tap("Eject");
		Game.Read("I have the tape!");
		Assert.True(Game.Reached(Stage_Bridge2_P1.NAME));
		// The stage's own key holds its progress, 1 once the tape is taken.
		Assert.Equal(1, SaveManager.Instance.GetSavedData(Stage_Vigirama.NAME));
		Assert.True(Notepad.IsUnlockedObject("NPC_MURDERTAPE"));
	}
	
	[Fact]
	public void TheFourGearsThenTheBirdOfTheClockGoBackToTheHall()
	{
		Game.Play(Stage_Clock.NAME);
		Game.Read("The cuckoo clock of the hall. Something is wrong with it.");
		Game.Tap("UpDoor");
		Game.Tap("Hour");
		Game.Read("The hands stopped at the hour of the murder.");
		Game.Tap("Key");
		Game.Read("A small key on the clock face.");
		Game.Tap("DownDoor");
		Game.Read("The lower door is open: four gears are out of place.");
		// Engrenage1 to Engrenage4 are each won in turn, with no intro line.
		for (int i = 1; i <= 4; i++)
			Win("Engrenage" + i);
		Game.Read("The cuckoo comes out.");
		Win("Bird", "A bullet is stuck in the cuckoo!");
		Assert.True(Game.Reached(Stage_Ed_P2.NAME));
		Assert.Equal(1, SaveManager.Instance.GetSavedData(Stage_Clock.NAME));
	}
	
	[Fact]
	public void TheFourWheelsOpenEdsSafeAndAWonWheelPlayedAgainIsPlayedThroughToItsReward()
	{
		Game.Play(Stage_EdSafe.NAME);
		Game.Read("Ed's safe. Four wheels hold it shut.");
		Win("Molette11", "Turn the wheel to the right number.");
		// The won wheel tapped again must still play through to the reward screen.
		Game.Tap("Molette11");
		Assert.True(Scenes.RunUntil(() => GameObject.Find("/LevelCommon/IReward") != null), "the wheel played again ended at once");
		foreach (string strWheel in new[] { "MoletteX7", "MoletteX5", "MoletteSound" })
			Win(strWheel);
		Game.Read("The safe is open: a map and old newspapers.");
		Assert.Equal(1, SaveManager.Instance.GetSavedData(Stage_EdSafe.NAME));
	}
	
	[Fact]
	public void TheMapThenTheSevenPapersOfTheOpenSafeGoBackToTheFlat()
	{
		// Saved value 1 starts with the safe already open, so the map can be played; winning it
		// moves the value to 2, and the seven papers move it to 3.
		Game.Play(Stage_EdSafe.NAME, (Stage_EdSafe.NAME, 1));
		Win("CarteInteractive");
		Assert.True(Scenes.RunUntil(() => SaveManager.Instance.GetSavedData(Stage_EdSafe.NAME) == 2));
		for (int i = 1; i <= 7; i++)
		{
			Game.Tap("Paper" + i);
			// Each paper's line is closed by a tap on the screen.
			Game.TapScreen();
		}
		Assert.True(Game.Reached(Stage_Ed2_P2.NAME));
		Assert.Equal(3, SaveManager.Instance.GetSavedData(Stage_EdSafe.NAME));
	}
	
	[Fact]
	public void TheDialledPhoneOfTheresasDeskRingsSonia()
	{
		Game.Play(Stage_TheresaDesk.NAME);
		Game.Read("Theresa's desk, with her phone.");
		Win("Cadran");
		Game.Read("Hello? Theresa? ... Who is this?");
		Assert.True(Game.Reached(Stage_Ed2_P2.NAME));
		Assert.Equal(1, SaveManager.Instance.GetSavedData(Stage_TheresaDesk.NAME));
	}
	
	[Fact]
	public void TheBoxAndTheStoleOfTheOpenSuitcaseGoBackToTheFlat()
	{
		Game.Play(Stage_Suitcase.NAME);
		Game.Read("A suitcase under the bed, closed with a padlock.");
		Win("Cadenas", "Turn the wheels to the code.");
		Game.Tap("Box");
		Game.Read("A box of blank cartridges.");
		Game.Tap("Stole");
		Game.Read("A black stole, like the runaway's.");
		Assert.True(Game.Reached(Stage_Ed2_P2.NAME));
		Assert.Equal(1, SaveManager.Instance.GetSavedData(Stage_Suitcase.NAME));
	}
	
	[Fact]
	public void TheRightCodeOpensSoniasDoor()
	{
		Game.Play(Stage_Digicode.NAME);
		Game.Read("A code lock on Sonia's computer room.");
		Win("Keypad");
		Game.Read("The door opens.");
		Assert.True(Game.Reached(Stage_Sonia_P2.NAME));
		Assert.Equal(1, SaveManager.Instance.GetSavedData(Stage_Digicode.NAME));
	}
	
	[Fact]
	public void SoniasPhoneExploredGoesBackToSonia()
	{
		Game.Play(Stage_SoniaCell.NAME);
		Game.Read("Sonia's dressing table: a phone and a puzzle.");
		Win("Phone", "Sonia's phone. It asks for a PIN.");
		Assert.True(Game.Reached(Stage_Sonia_P2.NAME));
		// 2 once the phone has been explored.
		Assert.Equal(2, SaveManager.Instance.GetSavedData(Stage_SoniaCell.NAME));
	}
	
	[Fact]
	public void TheToiletTankEmptiedGoesBackToRaoul()
	{
		Game.Play(Stage_RingoToilet.NAME);
		Game.Read("Raoul's toilet. Something is hidden in the tank.");
		Win("Top", "The tank is full of water.");
		Game.Read("A gun in the tank!");
		Assert.True(Game.Reached(Stage_Raoul2_P2.NAME));
		Assert.Equal(1, SaveManager.Instance.GetSavedData(Stage_RingoToilet.NAME));
	}
	
	[Fact]
	public void TheFourPhotosOfTheRepairedCameraGoBackToRaoul()
	{
		Game.Play(Stage_RingoCamera.NAME);
		Game.Read("Raoul's reflex camera. Its circuit is broken.");
		Win("Circuit", "Join the circuit to power the camera.");
		Game.Read("The camera works again.");
		string[] photos = { "A photo of the bridge at night.", "A man in black near the railing.", "Carlos, on the other bank.", "Sonia, running away." };
		foreach (string strPhoto in photos)
		{
			Game.Tap("Photo");
			Game.Read(strPhoto);
			Game.Tap("Skip");
		}
		Assert.True(Game.Reached(Stage_Raoul2_P2.NAME));
		Assert.Equal(1, SaveManager.Instance.GetSavedData(Stage_RingoCamera.NAME));
	}
	
	[Fact]
	public void TheSafeBehindTheCodeLockGoesBackToCarlos()
	{
		Game.Play(Stage_CarlosChest.NAME);
		Game.Read("Carlos's safe, behind a code lock.");
		Win("Digicode");
		Game.Read("The door opens.");
		Win("Safe");
		Assert.True(Game.Reached(Stage_Carlos_P4.NAME));
		Assert.Equal(1, SaveManager.Instance.GetSavedData(Stage_CarlosChest.NAME));
	}
	
	[Fact]
	public void TheAlarmTurnedOffGoesOnToCarlos()
	{
		Game.Play(Stage_CarlosAlarm.NAME);
		Game.Read("The alarm of Carlos's windows.");
		Win("MG", "Link each start to cover every window.");
		Game.Read("The alarm is off.");
		// Only the next stage is checked here, not a saved value.
		Assert.True(Game.Reached(Stage_Carlos_P4.NAME));
	}
	
	[Fact]
	public void TheBoxOfCardsOpenedThenItsDollGoBackToCarlos()
	{
		Game.Play(Stage_CarlosCards.NAME);
		Game.Read("A box of cards with a code lock.");
		Win("Boitier", "Answer each riddle with two digits.");
		// The open box is a second minigame, won in turn.
		Win("BoitierOpen");
		Assert.True(Game.Reached(Stage_Carlos_P4.NAME));
		Assert.Equal(1, SaveManager.Instance.GetSavedData(Stage_CarlosCards.NAME));
	}
	
	[Fact]
	public void TheTarotStageLoadsButHasNothingToTap()
	{
		Level level = Game.Play(Stage_Tarot.NAME);
		// -1: the level has no interactive object named Tarot, and after 60 frames the same level
		// still runs.
		Assert.Equal(-1, level.GetInteractiveObjectIdByName("Tarot"));
		Scenes.RunUntil(() => false, 60);
		Assert.Equal(level, Game.CurrentLevel());
	}
}
