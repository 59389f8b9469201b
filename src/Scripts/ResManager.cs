/*
 * Keeps the loaded resource bundles in load order and answers lookups for XML, dictionaries,
 * textures, sounds and items across them. File bundles are added by Load. User bundles are added
 * by CreateBundle, filled with the Add methods and loaded with LoadBundle. Unload asks bundles to
 * unload, and Update, which must run each frame, updates every bundle and removes one that reports
 * WaitDispose per call. IsUnloaded turns true only after that removal. GetXML merges every match;
 * the other asset lookups return the first matching bundle's result.
 */
using UnityEngine;
using System;
using System.Xml;
using System.Collections.Generic;

public class ResManager : Singleton<ResManager> {
    #region PROPERTIES
    public static readonly string aXMLPath = "/Standard/Tables/XML";
    public static readonly string aDicPath = "/Standard/Tables/Dictionary";
    public static readonly string aTexPath = "/Standard/Tables/Texture";
    public static readonly string aItemPath = "/Standard/Tables/Object";
    public static readonly string aSoundPath = "/Standard/Tables/Sound";

    /// <summary>
    /// Bundles in the order they were added; lookups scan in this order, so an earlier bundle wins
    /// for a duplicated texture, sound or item name.
    /// </summary>
    private List<ResBundle> m_lstBundles;
    #endregion

    #region METHODS
    protected override void OnCreate() {
        m_lstBundles = new List<ResBundle>();
    }
    // Load a bundle from a file
    public void Load(string strBundle) {
        m_lstBundles.Add(new ResBundleFile(strBundle));
    }
    // Unload a bundle
    public void Unload(string strBundle) {
        // Every bundle with this name is asked to unload; it stays in the list until Update finds
        // it waiting for disposal.
        foreach (ResBundle myBundle in m_lstBundles) {
            if (myBundle.Name == strBundle)
                myBundle.Unload();
        }
    }
    // Update bundles
    public void Update() {
        ResBundle myBundleUnused = null;
        // Removing a bundle inside the foreach would break the enumeration, so removal happens
        // after the loop; when several bundles are waiting, only the last one is removed this
        // call.
        foreach (ResBundle myBundle in m_lstBundles) {
            myBundle.Update();
            if (myBundle.WaitDispose)
                myBundleUnused = myBundle;
        }
        if (myBundleUnused != null) {
            m_lstBundles.Remove(myBundleUnused);
            myBundleUnused = null;
        }
    }
    // Get an XML from bundle
    public XmlDocument GetXML(string strName) {
        // Starts as null so that the first matching document is taken as is.
        XmlDocument myXML = null;
        foreach (ResBundle myBundle in m_lstBundles) {
            if (myBundle.ContainXML(strName)) {
                // Trace with bundles B1 and B2 both holding the name: after B1 the result is X1;
                // after B2 it is X2 with X1's top-level nodes appended, so the later bundle's
                // document is returned and modified.
                myXML = MergeXMLDocument(myBundle.GetXML(strName), myXML);
            }
        }
        return myXML;
    }
    /// <summary>
    /// Copies documentB's root children into documentA's root and returns documentA, which is
    /// changed in place; if either side is null the other is returned unchanged, and two nulls give
    /// null.
    /// </summary>
    public static XmlDocument MergeXMLDocument(XmlDocument documentA, XmlDocument documentB) {
        if (documentA == null)
            return documentB;
        if (documentB == null)
            return documentA;
        foreach (XmlNode myNode in documentB.DocumentElement.ChildNodes) {
            XmlNode importNode = documentA.ImportNode(myNode, true);
            documentA.DocumentElement.AppendChild(importNode);
        }
        return documentA;
    }
    // Get a Dictionnary from bundle
    public FileDictionary GetDictionnary(string strBase, string strName) {
        foreach (ResBundle myBundle in m_lstBundles) {
            if (myBundle.Name == strBase && myBundle.ContainDictionnary(strName))
                return myBundle.GetDictionnary(strName);
        }
        return null;
    }
    // Get all Dictionnaries from a bundle
    public FileDictionary[] GetDictionnaries(string strBase) {
        // Only the first bundle with this name is asked.
        foreach (ResBundle myBundle in m_lstBundles) {
            if (myBundle.Name == strBase)
                return myBundle.GetDictionnaries();
        }
        return null;
    }
    // Get a texture from bundle
    public Texture GetTexture(string strName) {
        foreach (ResBundle myBundle in m_lstBundles) {
            if (myBundle.ContainTexture(strName))
                return myBundle.GetTexture(strName);
        }
        return null;
    }
    // Get a sound from bundle
    public AudioClip GetSound(string strName) {
        foreach (ResBundle myBundle in m_lstBundles) {
            if (myBundle.ContainSound(strName))
                return myBundle.GetSound(strName);
        }
        return null;
    }
    // Get an item from bundle
    public GameObject GetItem(string strName) {
        foreach (ResBundle myBundle in m_lstBundles) {
            if (myBundle.ContainItem(strName))
                return myBundle.GetItem(strName);
        }
        return null;
    }
    // Is this bundle loaded
    public bool IsLoaded(string strName) {
        foreach (ResBundle myBundle in m_lstBundles) {
            // The first bundle with this name decides, and it counts as loaded only when IsStopped
            // reports it done.
            if (myBundle.Name == strName) {
                if (myBundle.IsStopped())
                    return true;
                return false;
            }
        }
        return false;
    }
    // Is this bundle unloaded
    public bool IsUnloaded(string strName) {
        // Also true for a name that was never loaded.
        foreach (ResBundle myBundle in m_lstBundles) {
            if (myBundle.Name == strName)
                return false;
        }
        return true;
    }
    // Create User storable bundle
    public void CreateBundle(string strBundle) {
        m_lstBundles.Add(new ResBundleUser(strBundle));
    }
    // Add texture to User bundle
    public void AddTextureToBundles(string strPath, string strBundle) {
        foreach (ResBundle myBundle in m_lstBundles) {
            // Exact type check: only ResBundleUser itself matches, not a subclass, and only the
            // first matching bundle receives the path.
            if (myBundle.GetType() == typeof(ResBundleUser) && myBundle.Name == strBundle) {
                ((ResBundleUser)myBundle).AddTexture(strPath);
                return;
            }
        }
    }
    // Add sound to User bundle
    public void AddSoundToBundles(string strPath, string strBundle) {
        foreach (ResBundle myBundle in m_lstBundles) {
            if (myBundle.GetType() == typeof(ResBundleUser) && myBundle.Name == strBundle) {
                ((ResBundleUser)myBundle).AddSound(strPath);
                return;
            }
        }
    }
    // Add item to User bundle
    public void AddItemToBundles(string strPath, string strBundle) {
        foreach (ResBundle myBundle in m_lstBundles) {
            if (myBundle.GetType() == typeof(ResBundleUser) && myBundle.Name == strBundle) {
                ((ResBundleUser)myBundle).AddItem(strPath);
                return;
            }
        }
    }
    // Add cutscene to User bundle
    public void AddCutsceneToBundles(string strPath, string strBundle) {
        foreach (ResBundle myBundle in m_lstBundles) {
            if (myBundle.GetType() == typeof(ResBundleUser) && myBundle.Name == strBundle) {
                ((ResBundleUser)myBundle).AddCutscene(strPath);
                return;
            }
        }
    }
    // Load bundle
    public void LoadBundle(string strBundle) {
        // Unlike the Add methods, this loads every user bundle with this name, not only the first.
        foreach (ResBundle myBundle in m_lstBundles) {
            if (myBundle.GetType() == typeof(ResBundleUser) && myBundle.Name == strBundle) {
                ((ResBundleUser)myBundle).Load();
            }
        }
    }
    #endregion
}
