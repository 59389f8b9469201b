/*
 * Singleton wrapper around one UserInterface used as the loading indicator. Load (which finds the
 * object named "HLoad") or SetUI must run before Start, Stop or IsPlaying, which forward to Play,
 * Stop and IsWaiting.
 */
using UnityEngine;

public class LoadingManager : Singleton<LoadingManager> {
    #region PROPERTIES
    UserInterface m_UILoading; // LoadingIndicator object
    #endregion

    #region CONSTRUCTOR
    public LoadingManager() {
    }
    #endregion
    #region INIT
    public void Load() {
        m_UILoading = GameObject.Find("HLoad").GetComponent<UserInterface>();
    }
    /// <summary>
    /// Injects the indicator and hides it immediately.
    /// </summary>
    public void SetUI(UserInterface ui) {
        m_UILoading = ui;
        m_UILoading.SetActive(false);
    }
    #endregion
    #region METHODS
    // Start loading indicator
    public void Start(bool bIntro = false) {
        m_UILoading.Play();
    }
    // Stop loading indicator
    public void Stop(bool bExtro = false) {
        m_UILoading.Stop();
    }
    // Is playing ?
    public bool IsPlaying() {
        return m_UILoading.IsWaiting();
    }
    #endregion
}
