/*
 * Serves a group's XML documents, dictionaries, textures, sounds and prefabs by asset name,
 * filling the tables through the StateGraph states built in the base constructor. While in
 * Loading, each update calls LoadNext until it returns false, then calls StopState. ResBundleFile
 * enters Loading as soon as it is built and fills one table per update. ResBundleUser stays in
 * Waiting until Load() and fills all of its tables in one pass. Unload() moves to Unloading, whose
 * update runs OnUnload, empties every table and raises WaitDispose.
 */
using UnityEngine;
using System.Xml;
using System.Collections.Generic;

// A group of resources served by asset name. IsStopped() tells that it is loaded; once unloaded,
// WaitDispose tells ResManager to drop it.
public abstract class ResBundle : StateGraph {
    #region PROPERTIES
    protected State Waiting;
    protected State Loading;
    protected State Unloading;

    private string m_strName;
    private bool m_bWaitDispose = false;
    private Dictionary<string, XmlDocument> m_dicXML = new Dictionary<string, XmlDocument>();
    private Dictionary<string, FileDictionary> m_dicDictionnaries = new Dictionary<string, FileDictionary>();
    protected Dictionary<string, Texture> m_dicTextures = new Dictionary<string, Texture>();
    protected Dictionary<string, AudioClip> m_dicSounds = new Dictionary<string, AudioClip>();
    protected Dictionary<string, GameObject> m_dicItems = new Dictionary<string, GameObject>();
    #endregion

    #region METHODS
    protected ResBundle(string strName) {
        m_strName = strName;
        // Waiting has no update, so a bundle in it does nothing until Load or Unload changes the
        // state.
        Waiting = new State(this, "Waiting", null, null, null);
        Loading = new State(this, "Loading", null, StateLoadingUpdate, null);
        Unloading = new State(this, "Unloading", null, StateUnloadingUpdate, null);
    }
    public string Name {
        get { return m_strName; }
    }
    public bool WaitDispose {
        get { return m_bWaitDispose; }
    }
    public void Unload() {
        ChangeState(Unloading);
    }
    // Loads one more part on each update; false once everything is loaded
    protected abstract bool LoadNext();

    private void StateLoadingUpdate() {
        if (!LoadNext())
            StopState();
    }
    // Called once when the bundle is unloaded
    protected virtual void OnUnload() {
    }
    private void StateUnloadingUpdate() {
        // The flag is raised only at the end of this method, so if this update runs again while
        // the state stays Unloading, OnUnload is skipped and only the already-empty tables are
        // cleared again.
        if (!m_bWaitDispose)
            OnUnload();
        m_dicXML.Clear();
        m_dicDictionnaries.Clear();
        m_dicTextures.Clear();
        m_dicSounds.Clear();
        m_dicItems.Clear();
        m_bWaitDispose = true;
    }

    protected void AddXML(TextAsset asset) {
        XmlDocument doc = new XmlDocument();
        doc.LoadXml(asset.text);
        // Keyed by the asset's name, so a later asset of the same name replaces the earlier
        // document. LoadXml throws on malformed text and leaves the exception to the load step
        // that called it.
        m_dicXML[asset.name] = doc;
    }
    protected void AddDictionnary(TextAsset asset) {
        m_dicDictionnaries[asset.name] = new FileDictionary(asset);
    }

    public bool ContainXML(string strName) {
        return m_dicXML.ContainsKey(strName);
    }
    // A copy, so that merging bundles never adds to the bundle's own document
    public XmlDocument GetXML(string strName) {
        return (XmlDocument)m_dicXML[strName].CloneNode(true);
    }
    public bool ContainDictionnary(string strName) {
        return m_dicDictionnaries.ContainsKey(strName);
    }
    public FileDictionary GetDictionnary(string strName) {
        // This Get method and the others below use the dictionary indexer, which throws
        // KeyNotFoundException for an unknown name, so callers check the matching Contain method
        // first.
        return m_dicDictionnaries[strName];
    }
    public FileDictionary[] GetDictionnaries() {
        // A new array on each call, with the dictionaries in no set order.
        return new List<FileDictionary>(m_dicDictionnaries.Values).ToArray();
    }
    public bool ContainTexture(string strName) {
        return m_dicTextures.ContainsKey(strName);
    }
    public Texture GetTexture(string strName) {
        return m_dicTextures[strName];
    }
    public bool ContainSound(string strName) {
        return m_dicSounds.ContainsKey(strName);
    }
    public AudioClip GetSound(string strName) {
        return m_dicSounds[strName];
    }
    public bool ContainItem(string strName) {
        return m_dicItems.ContainsKey(strName);
    }
    public GameObject GetItem(string strName) {
        return m_dicItems[strName];
    }
    #endregion
}

// The tables of a group under Resources/<group>: XML, textures, sounds and items from ResManager's paths,
// dictionaries from the same path in the language's folder (<group>/<LANG>/Tables/Dictionary)
public class ResBundleFile : ResBundle {
    /// <summary>
    /// Which table the next LoadNext call fills. The post-increment in the switch means the first
    /// five calls see 0 to 4 and return true, and the sixth sees 5 and returns false, so a file
    /// bundle needs six updates to stop.
    /// </summary>
    private int m_iPart = 0;

    public ResBundleFile(string strName) : base(strName) {
        ChangeState(Loading);
    }
    protected override bool LoadNext() {
        switch (m_iPart++) {
            case 0:
                // The type filter passed to LoadAll is what makes the casts in these loops hold.
                foreach (Object o in Resources.LoadAll(Name + ResManager.aXMLPath, typeof(TextAsset)))
                    AddXML((TextAsset)o);
                return true;
            case 1:
                // Every "/Standard/" in the dictionary path becomes "/" + the current language +
                // "/", so dictionaries come from the language's folder. A path without
                // "/Standard/" is used unchanged.
                string strDicPath = ResManager.aDicPath.Replace("/Standard/", "/" + LangManager.Instance.GetLang() + "/");
                foreach (Object o in Resources.LoadAll(Name + strDicPath, typeof(TextAsset)))
                    AddDictionnary((TextAsset)o);
                return true;
            case 2:
                foreach (Object o in Resources.LoadAll(Name + ResManager.aTexPath, typeof(Texture)))
                    m_dicTextures[o.name] = (Texture)o;
                return true;
            case 3:
                foreach (Object o in Resources.LoadAll(Name + ResManager.aSoundPath, typeof(AudioClip)))
                    m_dicSounds[o.name] = (AudioClip)o;
                return true;
            case 4:
                foreach (Object o in Resources.LoadAll(Name + ResManager.aItemPath, typeof(GameObject)))
                    m_dicItems[o.name] = (GameObject)o;
                return true;
        }
        return false;
    }
}

// Resources registered one by one by their Resources path, loaded on Load(); its cutscenes are
// registered with CutsceneManager while it is loaded
public class ResBundleUser : ResBundle {
    /// <summary>
    /// Paths recorded by the Add methods. They are read only inside LoadNext, so anything added
    /// after a load is picked up only by a later Load.
    /// </summary>
    private List<string> m_lstCutscenes = new List<string>();
    private List<string> m_lstTextures = new List<string>();
    private List<string> m_lstSounds = new List<string>();
    private List<string> m_lstItems = new List<string>();

    public ResBundleUser(string strName) : base(strName) {
        ChangeState(Waiting);
    }
    public void AddTexture(string strPath) {
        m_lstTextures.Add(strPath);
    }
    public void AddSound(string strPath) {
        m_lstSounds.Add(strPath);
    }
    public void AddItem(string strPath) {
        m_lstItems.Add(strPath);
    }
    public void AddCutscene(string strName) {
        m_lstCutscenes.Add(strName);
    }
    public void Load() {
        ChangeState(Loading);
    }
    protected override bool LoadNext() {
        foreach (string strPath in m_lstTextures) {
            Texture tex = Resources.Load(strPath, typeof(Texture)) as Texture;
            // A path that loads nothing is skipped without error. The table is keyed by the
            // asset's name, not its path, so one name reached by two paths keeps the last asset.
            if (tex != null)
                m_dicTextures[tex.name] = tex;
        }
        foreach (string strPath in m_lstSounds) {
            AudioClip clip = Resources.Load(strPath, typeof(AudioClip)) as AudioClip;
            if (clip != null)
                m_dicSounds[clip.name] = clip;
        }
        foreach (string strPath in m_lstItems) {
            GameObject item = Resources.Load(strPath, typeof(GameObject)) as GameObject;
            if (item != null)
                m_dicItems[item.name] = item;
        }
        foreach (string strName in m_lstCutscenes)
            CutsceneManager.Instance.Load(strName);
        // Everything is loaded in this single call, so the bundle stops on its first update after
        // Load.
        return false;
    }
    protected override void OnUnload() {
        // Releases, by the same names, the cutscenes that LoadNext registered.
        foreach (string strName in m_lstCutscenes)
            CutsceneManager.Instance.Unload(strName);
    }
}
