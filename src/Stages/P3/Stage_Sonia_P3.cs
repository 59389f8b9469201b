/*
 * Runs the P3 Sonia stage as a saved three-step sequence: step 0 plays the Carlos identity dialog,
 * step 1 the Theresa identity dialog, and step 2 the in-game migSoniaMent. Play launches the
 * dialog for the saved step, so re-entering the stage resumes where it left off. Each interactive
 * success unlocks a note and advances the step. When a dialog ends, the stage either moves on or
 * relaunches the same dialog if the step did not advance. The end of migSoniaMent moves to Ed2 P3.
 */
#region Imports

using UnityEngine;

#endregion

public class Stage_Sonia_P3 : Stage_Sonia {
    public static string PHASE = "P3";
    public static string NAME = PHASE + "_" + LEVEL_NAME;

    /// <summary>
    /// Read from SaveManager on every access; the setter saves the value and then refreshes object
    /// 6.
    /// </summary>
    protected int m_step {
        get {
            return Singleton<SaveManager>.Instance.GetSavedData(NAME);
        }
        set {
            Singleton<SaveManager>.Instance.SaveData(NAME, value);
            setActivationForStepState();
        }
    }

    /// <summary>
    /// Object 6 is active only at step 0 and is deactivated once the Carlos dialog succeeds.
    /// </summary>
    private void setActivationForStepState() {
        m_Level.SetInteractiveObjectActive(6, m_step == 0);
    }

    public Stage_Sonia_P3(GameSession game) : base(game) {
        m_strName = NAME;

        m_aDialog.Add("mgdSoniaThemeCarlosIdentity");
        m_aDialog.Add("mgdSoniaThemeTheresaIdentity");
        m_aDialog.Add("migSoniaMent");
    }

    #region Overrides

    public override void Play() {
        base.Play();

        m_Level.SetEditableObjectVisible(0, false);

        m_Level.SetInteractiveObjectActive(0, false);
        m_Level.SetInteractiveObjectActive(2, false);
        m_Level.SetInteractiveObjectActive(3, false);

        m_Level.SetInteractiveObjectActive(5, false);
        m_Level.SetInteractiveObjectActive(7, false);
        setActivationForStepState();

        m_Level.GoToEndOfAnimation("Trappe_Open");

        // A saved step above 2 launches nothing.
        switch (m_step) {
            case 0:
                LaunchDialog("mgdSoniaThemeCarlosIdentity");
                break;
            case 1:
                LaunchDialog("mgdSoniaThemeTheresaIdentity");
                break;
            case 2:
                LaunchDialogInGame("migSoniaMent");
                break;
        }
    }

    protected override void OnInteractiveDialogSucceded(string strDialog, int nbFail) {
        switch (strDialog) {
            case "mgdSoniaThemeCarlosIdentity":
                Notepad.UnlockNote("NPN_SONIACARLOS");
                m_step = 1;
                break;
            case "mgdSoniaThemeTheresaIdentity":
                Notepad.UnlockNote("NPN_SONIATHERESA");
                m_step = 2;
                break;
        }
    }

    protected override void OnDialogEnd(string strDialog) {
        base.OnDialogEnd(strDialog);

        switch (strDialog) {
            case "mgdSoniaThemeCarlosIdentity":
                // Moves on if success has already set m_step to 1; otherwise the Carlos dialog
                // starts again, so the player cannot leave this step until it succeeds.
                if (m_step == 1) {
                    LaunchDialog("mgdSoniaThemeTheresaIdentity");
                }
                else {
                    LaunchDialog("mgdSoniaThemeCarlosIdentity");
                }
                break;
            case "mgdSoniaThemeTheresaIdentity":
                // Same pattern for step 2: success leads to migSoniaMent, failure relaunches the
                // Theresa dialog.
                if (m_step == 2) {
                    LaunchDialogInGame("migSoniaMent");
                }
                else {
                    LaunchDialog("mgdSoniaThemeTheresaIdentity");
                }
                break;
        }
    }

    protected override void OnDialogInGameEnd(string strDialog) {
        base.OnDialogInGameEnd(strDialog);
        switch (strDialog) {
            case "migSoniaMent":
                m_gameSession.GoToStage(Stage_Ed2_P3.NAME);
                break;
        }
    }

    protected override void _OnInteractiveObjectClick(GameObject objClick) {
        switch (objClick.name) {
            case "sonia":
                // Clicking Sonia only restarts the first dialog at step 0; at later steps the
                // click does nothing and does not reach the base handler.
                if (m_step == 0) {
                    LaunchDialog("mgdSoniaThemeCarlosIdentity");
                }
                break;
            default:
                base._OnInteractiveObjectClick(objClick);
                break;
        }
    }
    #endregion
}
