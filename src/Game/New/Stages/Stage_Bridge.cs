/*
 * Sets up the Bridge level's scene name, ambience music and dialog list, and maps clicks on named
 * interactive objects to their in-game dialogs.
 */
using UnityEngine;

public abstract class Stage_Bridge : Stage 
{
	public static string LEVEL_NAME = "Bridge";
	
    public Stage_Bridge(GameSession game) : base (game)
	{
		
		// The scene name is the level name with a W prefix, so it is WBridge.
		m_strLevel = "W"+LEVEL_NAME;
		m_strCommonName = LEVEL_NAME;
		m_strAmbienceMusic = "Bridge_Ambience";
		m_aDialog.Add("sceBridgeVentilo");
		m_aDialog.Add("sceBridgeTrash");
		m_aDialog.Add("mgdRobertOnTheBridge2");
		
	}
	
	protected void LaunchRobertBaseDialog()
	{
		LaunchDialogInGame("mgdRobertOnTheBridge2");
	}
	
    protected override void _OnInteractiveObjectClick(GameObject objClick)
    {
		// Clicks on objects with any other name launch nothing.
		switch (objClick.name)
		{
			case "Trash":
			LaunchDialogInGame("sceBridgeTrash");
				break;
			case "Clim":
				LaunchDialogInGame("sceBridgeVentilo");
				break;
			case "Robert":
				LaunchDialogInGame("mgdRobertOnTheBridge2");
				break;
		}
    }
}
