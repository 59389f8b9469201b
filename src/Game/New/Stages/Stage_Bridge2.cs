/*
 * Sets up the Bridge2 level with the Bridge ambience music and launches its one listed dialog when
 * the TrashRoom object is clicked.
 */
using UnityEngine;

public class Stage_Bridge2 : Stage 
{
	public static string LEVEL_NAME = "Bridge2";
	
    public Stage_Bridge2(GameSession game) : base (game)
	{
		
		m_strLevel = "W"+LEVEL_NAME;
		m_strCommonName = LEVEL_NAME;

		m_aDialog.Add("sceBridge2TrashRoom");
		m_strAmbienceMusic = "Bridge_Ambience";
	}
	
    protected override void _OnInteractiveObjectClick(GameObject objClick)
    {
		switch (objClick.name)
		{
			case "TrashRoom":
				LaunchDialogInGame("sceBridge2TrashRoom");
				break;
		}
    }
}
