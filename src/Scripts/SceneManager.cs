using UnityEngine;
using System.Collections.Generic;

// Les scènes chargées en plus de la scène de départ ; chaque scène a une racine qui porte son nom
public class SceneManager : Singleton<SceneManager> {
    #region PROPERTIES
    private List<string> m_lstLoading = new List<string>();
    private Dictionary<string, GameObject> m_dicRoots = new Dictionary<string, GameObject>();
    #endregion

    #region METHODS
    // Load a scene (the engine loads it at the end of the frame)
    public void LoadScene(string strName, bool bAdditive) {
        Application.LoadLevelAdditive(strName);
        m_lstLoading.Add(strName);
    }
    // Unload a scene: its root is destroyed
    public void UnloadScene(string strName) {
        GameObject root = GetSceneRoot(strName);
        if (root != null)
            Object.Destroy(root);
        m_dicRoots.Remove(strName);
        m_lstLoading.Remove(strName);
    }
    public bool IsSceneLoaded(string strName) {
        return GetSceneRoot(strName) != null;
    }
    // Is a scene still loading ?
    public bool IsLoading() {
        foreach (string strName in m_lstLoading.ToArray()) {
            if (!IsSceneLoaded(strName))
                return true;
        }
        return false;
    }
    public GameObject GetSceneRoot(string strName) {
        GameObject root;
        if (m_dicRoots.TryGetValue(strName, out root) && root != null)
            return root;
        root = m_lstLoading.Contains(strName) ? GameObject.Find("/" + strName) : null;
        if (root != null) {
            m_dicRoots[strName] = root;
            m_lstLoading.Remove(strName);
        }
        return root;
    }
    #endregion
}
