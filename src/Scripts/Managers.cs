/*
 * Unity Start hook that loads the font manager first and then the "Chap1" text set, both through
 * their singletons.
 */
using UnityEngine;

public class Managers : MonoBehaviour {
    #region PROPERTIES
    private FontManager fontManager;
    private TextManager textManager;
    #endregion

    #region METHODS
    #region MONO
    void Start() {
        fontManager = Singleton<FontManager>.Instance;
        fontManager.Load();
        textManager = Singleton<TextManager>.Instance;
        textManager.Load("Chap1", string.Empty);
    }
    void Update() {
    }
    #endregion
    #endregion
}
