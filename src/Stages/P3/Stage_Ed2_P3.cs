/*
 * Runs the P3 version of the second Ed stage. After base setup it deactivates several interactive
 * objects. Clicking Theresa runs the interactive dialog mgdTheresaThemeIdentified. If it
 * succeeded, the end of that dialog plays ED_P3_OK, whose end moves to Bridge2 P4; a failed
 * attempt plays nothing, so the player can click Theresa again. MoveToEd goes back to Ed P3.
 */
#region Imports

using UnityEngine;

#endregion

public class Stage_Ed2_P3 : Stage_Ed2 {
    public static string PHASE = "P3";
    public static string NAME  = PHASE + "_" + LEVEL_NAME;

    /// <summary>
    /// Set only when mgdTheresaThemeIdentified succeeds and read when that dialog ends; it is never
    /// cleared and is not saved.
    /// </summary>
    bool m_bOk = false;

    public Stage_Ed2_P3(GameSession game) : base(game) {
        m_strName = PHASE + "_" + LEVEL_NAME;

        m_aDialog.Add("mgdTheresaThemeIdentified");
        m_aDialog.Add("ED_P3_OK");
    }

    #region Overrides

    public override void Play() {
        base.Play();

        m_Level.SetInteractiveObjectActive(0, false);
        m_Level.SetInteractiveObjectActive(1, false);
        m_Level.SetInteractiveObjectActive(2, false);
        m_Level.SetInteractiveObjectActive(5, false);
        m_Level.SetInteractiveObjectActive(6, false);
        m_Level.SetInteractiveObjectActive(8, false);
        m_Level.SetInteractiveObjectActive(9, false);
    }

    protected override void OnInteractiveDialogSucceded(string strDialog, int nbFail) {
        switch (strDialog) {
            case "mgdTheresaThemeIdentified":
                m_bOk = true;
                break;
        }
    }

    protected override void OnDialogInGameEnd(string strDialog) {
        base.OnDialogInGameEnd(strDialog);

        switch (strDialog) {
            case "ED_P3_OK":
                m_gameSession.GoToStage(Stage_Bridge2_P4.NAME);
                break;
        }
    }

    protected override void OnDialogEnd(string strDialog) {
        base.OnDialogEnd(strDialog);

        switch (strDialog) {
            case "mgdTheresaThemeIdentified":
                // Goes ahead only when the dialog that just ended was a success.
                if (m_bOk) {
                    LaunchDialogInGame("ED_P3_OK");
                }
                break;
        }
    }

    protected override void _OnInteractiveObjectClick(GameObject objClick) {
        // The base handler runs first for every click, before the stage-specific cases.
        base._OnInteractiveObjectClick(objClick);
        switch (objClick.name)
        {
            case "Theresa":
                LaunchDialog("mgdTheresaThemeIdentified");
                break;
            case "MoveToEd":
                m_gameSession.GoToStage(Stage_Ed_P3.NAME);
                break;
        }
    }

    #endregion
}
