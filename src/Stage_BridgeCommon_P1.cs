/*
 * Holds bridge-phase logic for stages that build it with two callbacks, one to launch a dialog and
 * one to change stage. It reads progress from SaveManager and launches the camera-phase dialog
 * once both bridge stages reach their target steps. When that dialog is done,
 * finishPhaseWBridgeCamera writes step 10 for three stages and moves to the Red stage.
 */
using System.Collections.Generic;

public class Stage_BridgeCommon_P1 {
    private LaunchDialog m_dialogDelegate;
    private ChangeStage m_stageDelegate;
    public delegate void LaunchDialog(string Dialog);
    public delegate void ChangeStage(string stageName);
    public Stage_BridgeCommon_P1(LaunchDialog dialogDelegate, ChangeStage stageDelegate) {
        m_dialogDelegate = dialogDelegate;
        m_stageDelegate = stageDelegate;
    }
    /// <summary>
    /// The caller passes its own dialog list, so the shared camera-phase dialog is registered with
    /// that stage.
    /// </summary>
    public void AddCommonDialog(IList<string> dialogs) {
        dialogs.Add("sceBridgeCameraPhaseOk");
    }
    public bool m_bIsElectricBoxOk {
        get {
            return Singleton<SaveManager>.Instance.GetSavedData(Stage_ElectricBox.NAME) == 1;
        }
    }
    public bool m_bIsVigiramaOk {
        get {
            return Singleton<SaveManager>.Instance.GetSavedData(Stage_Vigirama.NAME) == 1;
        }
    }
    public void checkPhaseWBridgeCameraOK() {
        // This fires only when the first bridge is at step 6 and the second bridge is at step 4.
        // Any other pair, such as 6 and 3, does nothing.
        if (Singleton<SaveManager>.Instance.GetSavedData(Stage_Bridge_P1.NAME) == 6 && Singleton<SaveManager>.Instance.GetSavedData(Stage_Bridge2_P1.NAME) == 4) {
            m_dialogDelegate("sceBridgeCameraPhaseOk");
        }
    }
    public void finishPhaseWBridgeCamera() {
        Singleton<SaveManager>.Instance.SaveData(Stage_Bridge_P1.NAME, 10);
        Singleton<SaveManager>.Instance.SaveData(Stage_Bridge2_P1.NAME, 10);
        Singleton<SaveManager>.Instance.SaveData(Stage_Raoul_P1.NAME, 10);
        m_stageDelegate(Stage_Red_P1.NAME);
    }
}
