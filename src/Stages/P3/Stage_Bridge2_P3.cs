/*
 * Runs the P3 bridge-top stage, which needs two conditions before moving on: the doorkeeper has
 * been met, which is saved under NAME plus "Doorkeeper", and the trash-room note is unlocked in
 * the Notepad. Ringing the bell runs the doorkeeper dialog, and when it ends NoTom plays; the end
 * of NoTom sets the doorkeeper flag. Clicking the trash room before the clue exists plays
 * mgiTrashCan, which unlocks the clue. Once the clue is analysed, the interactive dialog
 * mgdPostMgiTrashCan is relaunched until it succeeds, which unlocks the note. CheckEnd then plays
 * sceCarlosFirstVisit, whose end moves to Sonia P3.
 */
#region Imports

using UnityEngine;

#endregion

public class Stage_Bridge2_P3 : Stage_Bridge2 {
    public static string PHASE = "P3";
    public static string NAME  = PHASE + "_" + LEVEL_NAME;

    /// <summary>
    /// Saved through SaveManager, so it holds across visits to the stage. Setting it to true saves
    /// 1 and deactivates object 5; false saves 0 and reactivates it.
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

    /// <summary>
    /// Backed by the Notepad note rather than its own save entry. The setter ignores value, so any
    /// assignment unlocks the note.
    /// </summary>
    protected bool m_bTrashRoom {
        get {
            return Notepad.IsUnlockedObject("NPN_DEATHMEETING");
        }
        set {
            Notepad.UnlockNote("NPN_DEATHMEETING");
        }
    }

    public Stage_Bridge2_P3(GameSession game) : base(game) {
        m_strName          = NAME;

        m_aDialog.Add("NoExit");
        m_aDialog.Add("mgdDoorkeeperThemeMeetTom");
        m_aDialog.Add("NoTom");

        m_aDialog.Add("sceCarlosFirstVisit");
        m_aDialog.Add("mgiTrashCan");
        m_aDialog.Add("mgdPostMgiTrashCan");
    }

    #region Overrides

    public override void Play() {
        base.Play();

        m_Level.SetInteractiveObjectActive(1, false);
        m_Level.SetInteractiveObjectActive(2, false);
        m_Level.SetInteractiveObjectActive(3, false);
        // Reapplies the saved doorkeeper state to object 5 on every entry.
        m_Level.SetInteractiveObjectActive(5, !m_bDoorkeeper);
        m_Level.GoToEndOfAnimation("Echelle_On");

        // If the clue is analysed but the note is still locked, the post dialog resumes; otherwise
        // CheckEnd replays the final scene when both conditions already hold.
        if (!m_bTrashRoom && Notepad.IsClueAnalysed("NPC_OBJMESSAGERDV")) {
            LaunchDialog("mgdPostMgiTrashCan");
        }
        else {
            CheckEnd();
        }
    }

    /// <summary>
    /// Called both after the doorkeeper scene and after the trash-room dialog, so whichever
    /// condition is met second triggers the scene.
    /// </summary>
    private void CheckEnd() {
        if (m_bTrashRoom && m_bDoorkeeper) {
            LaunchDialogInGame("sceCarlosFirstVisit");
        }
    }

    protected override void OnDialogInGameEnd(string strDialog) {
        base.OnDialogInGameEnd(strDialog);

        switch (strDialog) {
            case "NoTom":
                m_bDoorkeeper = true;
                CheckEnd();
                break;
            case "mgiTrashCan":
                Notepad.UnlockClue("NPC_OBJMESSAGERDV");
                break;
            case "sceCarlosFirstVisit":
                m_gameSession.GoToStage(Stage_Sonia_P3.NAME);
                break;
        }
    }

    /// <summary>
    /// Only a successful result unlocks the note; OnDialogEnd reads it afterwards.
    /// </summary>
    protected override void OnInteractiveDialogSucceded(string strDialog, int nbFail) {
        switch (strDialog) {
            case "mgdPostMgiTrashCan":
                m_bTrashRoom = true;
                break;
        }
    }

    protected override void OnDialogEnd(string strDialog) {
        base.OnDialogEnd(strDialog);

        switch (strDialog) {
            case "mgdDoorkeeperThemeMeetTom":
                LaunchDialogInGame("NoTom");
                break;
            case "mgdPostMgiTrashCan":
                // Relaunches the same interactive dialog after each failure until m_bTrashRoom is
                // set.
                if (m_bTrashRoom) {
                    CheckEnd();
                }
                else {
                    LaunchDialog("mgdPostMgiTrashCan");
                }
                break;
        }
    }

    /// <summary>
    /// Leaving the notepad is where a newly analysed clue first takes effect, so the post dialog
    /// can start here without re-entering the stage.
    /// </summary>
    public override void NotepadLeft() {
        if (Notepad.IsClueAnalysed("NPC_OBJMESSAGERDV") && !m_bTrashRoom) {
            LaunchDialog("mgdPostMgiTrashCan");
        }
    }

    protected override void _OnInteractiveObjectClick(GameObject objClick) {
        switch (objClick.name) {
            case "MoveToBridge":
                LaunchDialogInGame("NoExit");
                break;
            case "Bell":
                m_bCancelClickSound = true;
                Singleton<SoundManager>.Instance.PlaySound("Ring_Pressed");
                LaunchDialog("mgdDoorkeeperThemeMeetTom");
                break;
            case "TrashRoom":
                // Until the clue is reported unlocked, the click plays mgiTrashCan and returns
                // early, which skips the base handler; afterwards it falls through to
                // base._OnInteractiveObjectClick.
                if (!Notepad.IsUnlockedObject("NPC_OBJMESSAGERDV")) {
                    LaunchDialogInGame("mgiTrashCan");
                    return;
                }
                break;
        }

        // Every click except the early trash-room return also reaches the base handler, including
        // MoveToBridge and Bell.
        base._OnInteractiveObjectClick(objClick);
    }

    #endregion
}
