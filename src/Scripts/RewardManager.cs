/*
 * Loads the reward scene additively and drives the IReward component on its root. Calls go in this
 * order: Load, then poll IsLoaded until the root is found, then Initialize to fetch the component,
 * then any Launch method, which passes its win flag and callback on unchanged. Unload drops the
 * component and destroys the scene root. A Launch before Initialize or after Unload uses a null
 * m_Reward.
 */
using UnityEngine;

// The reward screen (scene "IReward"): each Launch hands on to its IReward, which calls back at the end of its animation
public class RewardManager : Singleton<RewardManager> {
    #region PROPERTIES
    private const string SCENE = "IReward";
    private IReward m_Reward;
    #endregion

    #region METHODS
    public void Load() {
        Singleton<SceneManager>.Instance.LoadScene(SCENE, true);
    }
    public bool IsLoaded() {
        return Singleton<SceneManager>.Instance.IsSceneLoaded(SCENE);
    }
    public void Initialize() {
        m_Reward = Singleton<SceneManager>.Instance.GetSceneRoot(SCENE).GetComponent<IReward>();
    }
    public void Unload() {
        m_Reward = null;
        Singleton<SceneManager>.Instance.UnloadScene(SCENE);
    }
    public void LaunchMgReward(RewardCallBack callBack) {
        m_Reward.LaunchMgReward(callBack);
    }
    public void LaunchMonologIntro(RewardCallBack callBack) {
        m_Reward.LaunchMonologIntro(callBack);
    }
    public void LaunchDialogIntro(RewardCallBack callBack) {
        m_Reward.LaunchDialogIntro(callBack);
    }
    public void LaunchDebriefReward(bool bWin, RewardCallBack callBack) {
        m_Reward.LaunchDebriefReward(bWin, callBack);
    }
    public void LaunchMonologReward(bool bWin, RewardCallBack callBack) {
        m_Reward.LaunchMonologReward(bWin, callBack);
    }
    public void LaunchDialogReward(bool bWin, RewardCallBack callBack) {
        m_Reward.LaunchDialogReward(bWin, callBack);
    }
    #endregion
}
