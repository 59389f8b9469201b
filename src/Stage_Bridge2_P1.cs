/// <summary>
/// Runs phase one of the second bridge scene. It keeps a step counter and four flags in SaveManager
/// under keys built from NAME, so progress survives reloads. Clicks on the ladder, the camera
/// console, the fabric and the bell move the state forward, as do the ends of dialogs and of the
/// ladder animation. Setting the step, or either of the two flags that matter, recomputes which
/// interactive objects are active. Logic shared with the other bridge stage sits in a
/// Stage_BridgeCommon_P1 delegate that is given this stage's dialog launcher and stage navigation.
/// </summary>
public class Stage_Bridge2_P1 : Stage_Bridge2 {
    public static string PHASE = "P1";
    public static string NAME = PHASE + "_" + Stage_Bridge2.LEVEL_NAME;
    private Stage_BridgeCommon_P1 m_commonP1Delegate;
    /// <summary>
    /// The step is stored under the key NAME. Every assignment saves it and then recomputes object
    /// activation, so setting it always has that side effect. It goes 0 → 1 (ladder and camera both
    /// seen while inactive) → 2 (ladder animation ended) → 3 (RobertQG dialog ended) → 4 (fabric
    /// and door keeper both done).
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
    /// Each flag is stored as 1 or 0 under NAME plus a suffix. Any other stored value reads as
    /// false.
    /// </summary>
    private bool m_bCameraSeen {
        get {
            return Singleton<SaveManager>.Instance.GetSavedData(NAME + "Camera") == 1;
        }
        set {
            Singleton<SaveManager>.Instance.SaveData(NAME + "Camera", value ? 1 : 0);
        }
    }
    private bool m_bLadderSeen {
        get {
            return Singleton<SaveManager>.Instance.GetSavedData(NAME + "Ladder") == 1;
        }
        set {
            Singleton<SaveManager>.Instance.SaveData(NAME + "Ladder", value ? 1 : 0);
        }
    }
    private bool m_bTissuOk {
        get {
            return Singleton<SaveManager>.Instance.GetSavedData(NAME + "Tissu") == 1;
        }
        set {
            Singleton<SaveManager>.Instance.SaveData(NAME + "Tissu", value ? 1 : 0);
            // Whichever of the two flags is set second moves the step to 4 and hands off to the
            // common delegate. The step setter already refreshes activation, so only the else
            // branch refreshes it explicitly.
            if (value && m_bDoorKeeperOk) {
                m_step = 4;
                m_commonP1Delegate.checkPhaseWBridgeCameraOK();
            } else {
                setActivationForStepState();
            }
        }
    }
    private bool m_bDoorKeeperOk {
        get {
            return Singleton<SaveManager>.Instance.GetSavedData(NAME + "DoorKeeper") == 1;
        }
        set {
            Singleton<SaveManager>.Instance.SaveData(NAME + "DoorKeeper", value ? 1 : 0);
            if (value && m_bTissuOk) {
                m_step = 4;
                m_commonP1Delegate.checkPhaseWBridgeCameraOK();
            } else {
                setActivationForStepState();
            }
        }
    }
    public Stage_Bridge2_P1(GameSession game) : base(game) {
        m_strName = NAME;
        m_aDialog.Add("sceBridgeGetVideoTape");
        m_aDialog.Add("sceBridge2Bell");
        m_aDialog.Add("sceBridge2LadderInactive");
        m_aDialog.Add("sceBridge2VigiramaLadderInactive");
        m_aDialog.Add("sceBridge2LadderActive");
        m_aDialog.Add("mgdRobertQG");
        m_aDialog.Add("sceBridge2RedAnalyse");
        m_aDialog.Add("sceBridge2Tissu");
        m_aDialog.Add("mgdDoorKeeperThemeTestimony");
        // The delegate gets callbacks to launch in-game dialogs and to change stage, and it adds
        // its own dialogs to this stage's list.
        m_commonP1Delegate = new Stage_BridgeCommon_P1(LaunchDialogInGame, m_gameSession.GoToStage);
        m_commonP1Delegate.AddCommonDialog(m_aDialog);
    }
    public override void Play() {
        base.Play();
        setActivationForStepState();
        // When the stage is reloaded after the ladder was lowered, the animation jumps to its end
        // so the ladder shows as already down.
        if (m_step >= 2) {
            m_Level.GoToEndOfAnimation("Echelle_On");
        }
        // If the camera step is done but RobertQG has not been heard yet, that dialog starts after
        // one second. Clicks stay blocked until then (see _OnInteractiveObjectClick).
        if (m_commonP1Delegate.m_bIsVigiramaOk && m_step < 3) {
            WaitAndDo(1.0f, LaunchRobertQGDialog);
        }
    }
    private void LaunchRobertQGDialog() {
        LaunchDialog("mgdRobertQG");
    }
    /// <summary>
    /// Indices 0 and 4 are always active. Index 1 is off at step 1 or once the shared camera flag
    /// is set. Index 2 stays active only before step 2. Indices 3 and 5 switch off once their flags
    /// are set.
    /// </summary>
    private void setActivationForStepState() {
        int iStep = m_step;
        m_Level.SetInteractiveObjectActive(0, true);
        m_Level.SetInteractiveObjectActive(1, iStep != 1 && !m_commonP1Delegate.m_bIsVigiramaOk);
        m_Level.SetInteractiveObjectActive(2, iStep < 2);
        m_Level.SetInteractiveObjectActive(3, !m_bTissuOk);
        m_Level.SetInteractiveObjectActive(4, true);
        m_Level.SetInteractiveObjectActive(5, !m_bDoorKeeperOk);
    }
    protected override void OnDialogInGameEnd(string strDialog) {
        base.OnDialogInGameEnd(strDialog);
        switch (strDialog) {
        case "sceBridge2Tissu":
            m_bTissuOk = true;
            Notepad.UnlockClue("NPC_BLACKFABRIC");
            break;
        case "sceBridgeCameraPhaseOk":
            m_commonP1Delegate.finishPhaseWBridgeCamera();
            break;
        }
    }
    public override void onAnimationStateEnd(string animName) {
        switch (animName) {
        case "Echelle_On":
            LaunchDialogInGame("sceBridge2LadderActive");
            // Step 2 is reached only when the animation ends, not when the ladder is clicked.
            m_step = 2;
            break;
        }
    }
    protected override void OnDialogEnd(string strDialog) {
        base.OnDialogEnd(strDialog);
        switch (strDialog) {
        case "mgdRobertQG":
            LaunchDialogInGame("sceBridge2RedAnalyse");
            // Step 3 unlocks the fabric and bell interactions below.
            m_step = 3;
            break;
        case "mgdDoorKeeperThemeTestimony":
            m_bDoorKeeperOk = true;
            Notepad.UnlockNote("NPN_DOORKEEPER");
            break;
        }
    }
    protected override void _OnInteractiveObjectClick(UnityEngine.GameObject objClick) {
        // While the delayed RobertQG dialog is pending, every click is ignored, including the base
        // handling.
        if (m_commonP1Delegate.m_bIsVigiramaOk && m_step < 3)
            return;
        base._OnInteractiveObjectClick(objClick);
        switch (objClick.name) {
        case "MoveToBridge":
            m_gameSession.GoToStage(Stage_Bridge_P1.NAME);
            break;
        case "LaunchVigirama":
            if (m_step == 2) {
                m_gameSession.GoToStage(Stage_Vigirama.NAME);
            } else {
                LaunchDialogInGame("sceBridge2VigiramaLadderInactive");
                m_bCameraSeen = true;
                // Order example: clicking the camera first leaves ladderSeen false, so the step
                // stays 0. Clicking the ladder afterwards meets all three conditions, which sets
                // step 1 and also writes 3 into Stage_Bridge_P1's saved step.
                if (m_step == 0 && m_bLadderSeen && m_bCameraSeen) {
                    m_step = 1;
                    Singleton<SaveManager>.Instance.SaveData(Stage_Bridge_P1.NAME, 3);
                }
            }
            break;
        case "Ladder":
            // With the electric box done, sounds replace the default click sound and the ladder
            // animation starts.
            if (m_commonP1Delegate.m_bIsElectricBoxOk) {
                m_bCancelClickSound = true;
                Singleton<SoundManager>.Instance.PlaySound("Ladder_UpToDown");
                Singleton<SoundManager>.Instance.PlaySound("LadderButton_Pushed");
                m_Level.PlayAnimationState("Echelle_On");
            } else {
                LaunchDialogInGame("sceBridge2LadderInactive");
                m_bLadderSeen = true;
                if (m_step == 0 && m_bLadderSeen && m_bCameraSeen) {
                    m_step = 1;
                    Singleton<SaveManager>.Instance.SaveData(Stage_Bridge_P1.NAME, 3);
                }
            }
            break;
        case "TrashFabric":
            // Before step 3 a generic line plays. After the fabric is done, or at step 4, the
            // click does nothing.
            if (m_step < 3) {
                LaunchDialogInGame("sceBridgeGetVideoTape");
            } else if (m_step == 3 && !m_bTissuOk) {
                LaunchDialogInGame("sceBridge2Tissu");
            }
            break;
        case "Bell":
            // The bell follows the same pattern, except that the door keeper testimony is a full
            // dialog, not an in-game one.
            if (m_step < 3) {
                LaunchDialogInGame("sceBridge2Bell");
            } else if (m_step == 3 && !m_bDoorKeeperOk) {
                m_bCancelClickSound = true;
                Singleton<SoundManager>.Instance.PlaySound("Ring_Pressed");
                LaunchDialog("mgdDoorKeeperThemeTestimony");
            }
            break;
        }
    }
}
