/*
 * Creates screen-sized render textures on demand and keeps them in a list. RemoveRT takes one out,
 * releases it, nulls the caller's variable and asks Unity to unload unused assets.
 */
using UnityEngine;
using System.Collections.Generic;

// Manage Render Textures
public class RTManager : Singleton<RTManager> {
    #region PROPERTIES
    private List<RenderTexture> m_lstRT;
    #endregion

    #region METHODS
    protected override void OnCreate() {
        m_lstRT = new List<RenderTexture>();
    }
    // Get a Render Texture
    public RenderTexture GetRT(string strName = "rt") {
        // Size is taken from the screen at call time; a later resolution change does not resize
        // it.
        RenderTexture myRT = new RenderTexture(Screen.width, Screen.height, 2);
        myRT.name = strName;
        m_lstRT.Add(myRT);
        return myRT;
    }
    // Remove an unused Render Texture
    public void RemoveRT(ref RenderTexture rt) {
        m_lstRT.Remove(rt);
        rt.Release();
        rt = null;
        Resources.UnloadUnusedAssets();
    }
    #endregion
}
