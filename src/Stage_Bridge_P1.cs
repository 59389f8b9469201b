/*
 * Drives the first-phase bridge stage as a step machine. Its step, blood flag and newspaper flag
 * are stored in SaveManager under keys built from NAME. Dialog-end and click handlers advance the
 * step, and each step write refreshes ladder and object activation through
 * setActivationForStepState. Once both blood and newspaper are found, the step becomes 6 and the
 * shared helper may launch the camera-phase dialog, whose end calls finishPhaseWBridgeCamera. Play
 * must run before any flag or step write, because it finds the ladder objects that the activation
 * method uses.
 */
using UnityEngine;

public class Stage_Bridge_P1 : Stage_Bridge {
    public static string PHASE = "P1";
    public static string NAME = PHASE + "_" + Stage_Bridge.LEVEL_NAME;
    private GameObject m_ladderUp;
    private GameObject m_ladderDown;
    private Stage_BridgeCommon_P1 m_bridgeCommonP1Delegate;
    /// <summary>
    /// Setting this flag moves to step 6 and checks the camera phase when blood is already found.
    /// Otherwise it only refreshes activation.
    /// </summary>
    private bool m_bNewsPaperOk {
        get {
            return Singleton<SaveManager>.Instance.GetSavedData(NAME + "NewsPaper") == 1;
        }
        set {
            Singleton<SaveManager>.Instance.SaveData(NAME + "NewsPaper", value ? 1 : 0);
            if (value && m_bBloodOk) {
                m_step = 6;
                m_bridgeCommonP1Delegate.checkPhaseWBridgeCameraOK();
            }
            else {
                setActivationForStepState();
            }
        }
    }
    /// <summary>
    /// This mirrors m_bNewsPaperOk, so whichever of the two flags is set last moves the step to 6.
    /// </summary>
    private bool m_bBloodOk {
        get {
            return Singleton<SaveManager>.Instance.GetSavedData(NAME + "Blood") == 1;
        }
        set {
            Singleton<SaveManager>.Instance.SaveData(NAME + "Blood", value ? 1 : 0);
            if (value && m_bNewsPaperOk) {
                m_step = 6;
                m_bridgeCommonP1Delegate.checkPhaseWBridgeCameraOK();
            }
            else {
                setActivationForStepState();
            }
        }
    }
    /// <summary>
    /// Progress is read from and written to saved data directly, so it survives leaving the stage.
    /// Every write also refreshes object activation.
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
    public Stage_Bridge_P1(GameSession game) : base(game) {
        m_strName = NAME;
        m_aDialog.Add("sceGameIntro_lstOnTheBridge_Intro");
        m_aDialog.Add("mgdRobertOnTheBridge");
        m_aDialog.Add("mgdRedPresentRobert");
        m_aDialog.Add("sceBridgeGetVideoTape");
        m_aDialog.Add("mgdRobertOpensTheWay");
        m_aDialog.Add("mgdRobertOpensTheWay2");
        m_aDialog.Add("sceBridgeNoRaoul");
        m_aDialog.Add("sceBridgeBlood");
        m_aDialog.Add("sceBridgeNewsPaper");
        m_aDialog.Add("mgdPostMgiNewspaperMachine");
        m_aDialog.Add("sceSearchCrimeScene");
        // The shared helper calls back into this stage's LaunchDialogInGame and into the session's
        // GoToStage.
        m_bridgeCommonP1Delegate = new Stage_BridgeCommon_P1(LaunchDialogInGame, m_gameSession.GoToStage);
        m_bridgeCommonP1Delegate.AddCommonDialog(m_aDialog);
    }
    public override void Play() {
        base.Play();
        m_ladderUp = GameObject.Find("Echelle_Up");
        m_ladderDown = GameObject.Find("Echelle_Down");
        // Object 7 is switched off on every entry and is never turned on in this class.
        m_Level.SetInteractiveObjectActive(7, false);
        setActivationForStepState();

        // At step 0 the intro plays and at step 3 Robert's dialog resumes. Otherwise, once
        // Vigirama is saved as done, steps 1, 2 and 4 jump to step 5.
        if (m_step < 1) {
            LaunchDialogInGame("sceGameIntro_lstOnTheBridge_Intro");
        } else if (m_step == 3) {
            LaunchDialog("mgdRobertOpensTheWay");
        } else if (m_bridgeCommonP1Delegate.m_bIsVigiramaOk && m_step < 5) {
            m_step = 5;
        }
    }
    private void setActivationForStepState() {
        int iStep = m_step;
        // The up ladder shows while the second bridge stage is below step 2. From step 2 on, the
        // down ladder replaces it.
        bool bIsBridge2Ladder = Singleton<SaveManager>.Instance.GetSavedData(Stage_Bridge2_P1.NAME) < 2;
        m_ladderUp.SetActive(bIsBridge2Ladder);
        m_ladderDown.SetActive(!bIsBridge2Ladder);
        m_Level.SetInteractiveObjectActive(1, iStep > 1);
        // The && binds tighter than ||, so object 2 shows only at step 2, or at any step once the
        // electric box is saved as done.
        m_Level.SetInteractiveObjectActive(2, iStep > 1 && iStep < 3 || m_bridgeCommonP1Delegate.m_bIsElectricBoxOk);
        // The blood and newspaper objects hide once their flag is set. For example, at step 5 with
        // blood found, object 3 is off and object 4 stays on.
        m_Level.SetInteractiveObjectActive(3, iStep > 1 && !m_bBloodOk);
        m_Level.SetInteractiveObjectActive(4, iStep > 1 && !m_bNewsPaperOk);
        m_Level.SetInteractiveObjectActive(5, iStep > 1);
        m_Level.SetInteractiveObjectActive(6, iStep > 1);
    }
    protected override void OnDialogInGameEnd(string strDialog) {
        base.OnDialogInGameEnd(strDialog);
        switch (strDialog) {
        case "sceGameIntro_lstOnTheBridge_Intro":
            m_step = 1;
            break;
        case "mgdRedPresentRobert":
            m_step = 2;
            break;
        case "mgdRobertOpensTheWay2":
            m_step = 4;
            break;
        // The newspaper flag is set only after the follow-up dialog ends, in OnDialogEnd.
        case "sceBridgeNewsPaper":
            LaunchDialog("mgdPostMgiNewspaperMachine");
            break;
        case "sceBridgeBlood":
            m_bBloodOk = true;
            Notepad.UnlockNote("NPN_BRIDGEBLOOD");
            break;
        case "sceBridgeCameraPhaseOk":
            m_bridgeCommonP1Delegate.finishPhaseWBridgeCamera();
            break;
        }
    }
    protected override void OnDialogEnd(string strDialog) {
        base.OnDialogEnd(strDialog);

        switch (strDialog) {
        case "mgdRobertOnTheBridge":
            LaunchDialogInGame("mgdRedPresentRobert");
            break;
        case "mgdRobertOpensTheWay":
            LaunchDialogInGame("mgdRobertOpensTheWay2");
            break;
        case "mgdPostMgiNewspaperMachine":
            m_bNewsPaperOk = true;
            Notepad.UnlockNote("NPN_BRIDGENEWSPAPER");
            Notepad.UnlockClue("NPC_NEWSPAPER");
            break;
        }
    }
    protected override void _OnInteractiveObjectClick(UnityEngine.GameObject objClick) {
        switch (objClick.name) {
        case "MoveToRaoul":
            // Raoul is blocked through step 3. At step 5 the crime-scene dialog plays until the
            // second bridge reaches step 4. Step 4, and step 6 or above, go straight to Raoul's
            // stage.
            if (m_step <= 3) {
                LaunchDialogInGame("sceBridgeNoRaoul");
            }
            else if (m_step > 4 && m_step < 6 && Singleton<SaveManager>.Instance.GetSavedData(Stage_Bridge2_P1.NAME) < 4) {
                LaunchDialogInGame("sceSearchCrimeScene");
            }
            else {
                m_gameSession.GoToStage(Stage_Raoul_P1.NAME);
            }
            return;
        case "MoveToBridge2":
            m_gameSession.GoToStage(Stage_Bridge2_P1.NAME);
            return;
        case "Robert":
            // This reads the step key directly. At step 2 or above, the break falls through to the
            // base handler after the switch.
            if (Singleton<SaveManager>.Instance.GetSavedData(NAME) <= 1) {
                LaunchDialog("mgdRobertOnTheBridge");
                return;
            }
            break;
        case "Blood":
            // Before step 5 the player is sent after the video tape. After step 5, or once the
            // blood is found, the click does nothing.
            if (m_step < 5) {
                LaunchDialogInGame("sceBridgeGetVideoTape");
            }
            else if (m_step == 5 && !m_bBloodOk) {
                LaunchDialogInGame("sceBridgeBlood");
            }
            return;
        case "Papernews":
            if (m_step < 5) {
                LaunchDialogInGame("sceBridgeGetVideoTape");
            }
            else if (m_step == 5 && !m_bNewsPaperOk) {
                LaunchDialogInGame("sceBridgeNewsPaper");
            }
            return;
        }
        base._OnInteractiveObjectClick(objClick);
    }
}
