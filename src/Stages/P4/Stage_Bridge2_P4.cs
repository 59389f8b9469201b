/*
 * Runs the P4 bridge-top stage. Ringing the bell plays the Carlos doorkeeper dialog, and its end
 * plays migDoorKeeperCarlos. When that ends, the saved doorkeeper flag is set and object 5 is
 * deactivated, whatever the result of the interactive dialog. Bridge_P4 reads the same saved key
 * to enable its object 7. MoveToBridge leads to Bridge P4.
 */
#region Imports

using UnityEngine;

#endregion

public class Stage_Bridge2_P4 : Stage_Bridge2 {
    public static string PHASE = "P4";
    public static string NAME  = PHASE + "_" + LEVEL_NAME;

    /// <summary>
    /// Saved under this stage's P4 NAME plus "Doorkeeper", a key separate from the P3 one. True
    /// saves 1 and deactivates object 5.
    /// </summary>
    protected bool m_bDoorkeeper {
        get {
            return Singleton<SaveManager>.Instance.GetSavedData(NAME + "Doorkeeper") == 1;
        }

        set {
            Singleton<SaveManager>.Instance.SaveData(NAME + "Doorkeeper", value ? 1 : 0);
            m_Level.SetInteractiveObjectActive(5, !value);
        }
    }

    public Stage_Bridge2_P4(GameSession game) : base(game) {
        m_strName = NAME;
        m_aDialog.Add("migDoorKeeperCarlos");
        m_aDialog.Add("mgdDoorkeeperThemeMeetCarlos");
    }

    #region Overrides

    public override void Play() {
        base.Play();

        m_Level.SetInteractiveObjectActive(1, false);
        m_Level.SetInteractiveObjectActive(2, false);
        m_Level.SetInteractiveObjectActive(3, false);
        // Reapplies the saved flag on entry so object 5 stays inactive once the doorkeeper has
        // been met.
        m_Level.SetInteractiveObjectActive(5, !m_bDoorkeeper);
        m_Level.GoToEndOfAnimation("Echelle_On");
    }

    protected override void OnDialogInGameEnd(string strDialog) {
        base.OnDialogInGameEnd(strDialog);

        switch (strDialog) {
            case "migDoorKeeperCarlos":
                m_bDoorkeeper = true;
                break;
        }
    }

    protected override void OnDialogEnd(string strDialog) {
        base.OnDialogEnd(strDialog);

        switch (strDialog) {
            case "mgdDoorkeeperThemeMeetCarlos":
                LaunchDialogInGame("migDoorKeeperCarlos");
                break;
        }
    }

    protected override void _OnInteractiveObjectClick(GameObject objClick) {
        switch (objClick.name) {
            case "MoveToBridge":
                m_gameSession.GoToStage(Stage_Bridge_P4.NAME);
                break;
            case "Bell":
                m_bCancelClickSound = true;
                Singleton<SoundManager>.Instance.PlaySound("Ring_Pressed");
                LaunchDialog("mgdDoorkeeperThemeMeetCarlos");
                break;
        }

        // Runs after every case, including after GoToStage for MoveToBridge.
        base._OnInteractiveObjectClick(objClick);
    }

    #endregion
}
