/*
 * Runs the P4 bridge stage: it deactivates objects 1, 3 and 4, and enables object 7 only after
 * Bridge2_P4 has saved its doorkeeper flag. MoveToCarlos leads to the alarm stage, MoveToBridge2
 * leads back, and other clicks go to the base handler.
 */
#region Imports

using UnityEngine;

#endregion

public class Stage_Bridge_P4 : Stage_Bridge {
    public static string PHASE = "P4";
    public static string NAME  = PHASE + "_" + LEVEL_NAME;

    /// <summary>
    /// Read-only view of the key that Bridge2_P4 writes, which is NAME of that stage plus
    /// "Doorkeeper"; it is true only when the saved value is exactly 1.
    /// </summary>
    protected bool m_bDoorkeeper {
        get {
            return Singleton<SaveManager>.Instance.GetSavedData(Stage_Bridge2_P4.NAME + "Doorkeeper") == 1;
        }
    }

    public Stage_Bridge_P4(GameSession game)
        : base(game) {
        m_strName = NAME;
    }

    #region Overrides

    public override void Play() {
        base.Play();

        m_Level.SetInteractiveObjectActive(1, false);
        m_Level.SetInteractiveObjectActive(3, false);
        m_Level.SetInteractiveObjectActive(4, false);
        // Object 7 stays inactive until the Carlos doorkeeper scene on Bridge2 P4 has ended.
        m_Level.SetInteractiveObjectActive(7, m_bDoorkeeper);
    }

    protected override void _OnInteractiveObjectClick(GameObject objClick) {
        switch (objClick.name) {
            case "MoveToCarlos":
                m_gameSession.GoToStage(Stage_CarlosAlarm.NAME);
                break;
            case "MoveToBridge2":
                m_gameSession.GoToStage(Stage_Bridge2_P4.NAME);
                break;
            default:
                base._OnInteractiveObjectClick(objClick);
                break;
        }
    }

    #endregion
}
