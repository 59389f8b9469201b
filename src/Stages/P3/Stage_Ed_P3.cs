/*
 * Runs the P3 version of the Ed stage: after base setup it turns the light on and deactivates
 * objects 0, 4 and 6. MoveToEd2 leads to Ed2 P3, the counterpart of that stage's MoveToEd.
 */
#region Imports

using UnityEngine;

#endregion

public class Stage_Ed_P3 : Stage_Ed {
    public static string PHASE = "P3";
    public static string NAME = PHASE + "_" + LEVEL_NAME;

    public Stage_Ed_P3(GameSession game) : base(game) {
        m_strName = PHASE + "_" + LEVEL_NAME;
    }

    public override void Play() {
        base.Play();

        LightOn();

        m_Level.SetInteractiveObjectActive(0, false);
        m_Level.SetInteractiveObjectActive(4, false);
        m_Level.SetInteractiveObjectActive(6, false);
    }

    protected override void _OnInteractiveObjectClick(GameObject objClick) {
        // The base handler runs for every click before the move check.
        base._OnInteractiveObjectClick(objClick);
        switch (objClick.name)
        {
            case "MoveToEd2":
                m_gameSession.GoToStage(Stage_Ed2_P3.NAME);
                break;
        }
    }
}
