/*
 * Phase-two variant of Raoul's outer scene. It disables interactive objects 0 and 3 before the
 * base Play runs and passes each click to the base handler first. On top of that it adds two
 * exits: one launches the "Go6" in-game dialog, and the other moves the session to
 * Stage_Raoul2_P2.
 */
using UnityEngine;

public class Stage_Raoul_P2 : Stage_Raoul
{

    public Stage_Raoul_P2(GameSession game)
        : base(game)
    {

        m_strName = NAME;
        
        m_aDialog.Add("Go6");
        
    }

    new public static string PHASE = "P2";
    public new static string NAME = PHASE + "_" + Stage_Raoul.LEVEL_NAME;

    public override void Play()
    {
        m_Level.SetInteractiveObjectActive( 0, false );
        m_Level.SetInteractiveObjectActive( 3, false );

        base.Play();
        
    }
    
    #region callback
    
    protected override void OnDialogEnd(string strDialog)
    {
        base.OnDialogEnd(strDialog);
        
        switch(strDialog)
        {
            case "mgdRobertThemeFather":
            break;
        }
    }
    
    protected override void _OnInteractiveObjectClick(GameObject objClick)
    {
        // The base handler runs for every click, so any base behaviour for "MoveToBridge" or
        // "MoveToRaoul2" happens before the cases below.
        base._OnInteractiveObjectClick(objClick);
        
        switch(objClick.name)
        {
			case "LaunchElectricBox":
				break;
			case "MoveToBridge":
                LaunchDialogInGame("Go6");
				break;
			case "MoveToRaoul2":
                m_gameSession.GoToStage( Stage_Raoul2_P2.NAME );
				break;
			case "Douille":
				break;
		}
    }
    #endregion


}
