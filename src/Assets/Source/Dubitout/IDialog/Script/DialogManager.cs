/*
 * Singleton that keeps the loaded Dialog objects, ticks their state machines and forwards intro
 * and extro requests to the IDialog UI in the IDialog scene. Initialize must run before
 * LoadDialog, which reads the XML, and before any dialog plays, which needs the UI. Lookups by
 * name act on the first match in load order, except UnloadDialog.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

public class DialogManager : Singleton<DialogManager>
{
    private List<Dialog> m_lstDialog;
    private IDialog m_DialogUI;

    private XmlDocument m_DialogsXML;

    public DialogManager()
    {
    }

    protected override void OnCreate()
    {
        base.OnCreate();
        m_lstDialog = new List<Dialog>();
    }

    /// <summary>
    /// Its caller has to run this each frame; nothing else advances the dialogs.
    /// </summary>
    public void Update()
    {
        foreach (Dialog dialog in m_lstDialog)
        {
            dialog.Update();
        }
    }

    public void Initialize()
    {
        m_DialogsXML = ResManager.Instance.GetXML("Dialog");
        // The UI is looked up once by its root path, so the IDialog scene must already be loaded;
        // it starts hidden.
        if (m_DialogUI == null)
        {
            m_DialogUI = GameObject.Find("/IDialog").GetComponent<IDialog>();
            m_DialogUI.SetActive(false);
        }
    }

    public void Load()
    {
        SceneManager.Instance.LoadScene("IDialog", true);
    }

    public bool IsLoaded()
    {
        return SceneManager.Instance.IsSceneLoaded("IDialog"); 
    }

    public void Unload()
    {
        SceneManager.Instance.UnloadScene("IDialog");
    }
    
    public void LoadDialog(string strDialog)
    {
        // Takes the first Dialog element at any depth with this name; when nothing matches, the
        // Dialog constructor gets null and throws.
        m_lstDialog.Add(new Dialog(m_DialogsXML.DocumentElement.SelectSingleNode("descendant::Dialog[@name='" + strDialog + "']")));
    }

    public void UnloadDialog(string strDialog)
    {
        Dialog dialog = null;
        foreach (Dialog d in m_lstDialog)
        {
            if (d.Name == strDialog)
            {
                d.Unload();
                dialog = d;
            }
        }
        // Removal waits until after the loop, because the list cannot change while it is being
        // enumerated.
        if (dialog != null)
        {
            m_lstDialog.Remove(dialog);
        }
        dialog = null;
    }

    /// <summary>
    /// Returns true for an unknown name; otherwise it reports whether that dialog's state machine
    /// is stopped.
    /// </summary>
    public bool IsDialogLoaded(string strDialog)
    {
        foreach (Dialog dialog in m_lstDialog)
        {
            if (dialog.Name == strDialog)
            {
                return dialog.IsStopped();
            }
        }
        return true;
    }

    public IDialog GetDialogUI()
    {
        return m_DialogUI;
    }

    public void LaunchDialog(string strDialog, CallBack callback, SuccessCallBack succedCallback, SuccessCallBack failCallback)
    {
        foreach (Dialog dialog in m_lstDialog)
        {
            if (dialog.Name == strDialog)
            {
                dialog.Play(callback, succedCallback, failCallback);
                return;
            }
        }
    }
    public void LaunchDialog(string strDialog, CallBack callback, SuccessCallBack succedCallback, SuccessCallBack failCallback, CallBackCutscene cbMess)
    {
        foreach (Dialog dialog in m_lstDialog)
        {
            if (dialog.Name == strDialog)
            {
                dialog.Play(callback, succedCallback, failCallback, cbMess);
                return;
            }
        }
    }

    public void StopDialog(string strDialog)
    {
        // Only hides the UI; the dialog's state machine keeps running.
        m_DialogUI.SetActive(false);
    }

    public void LaunchIntro()
    {
        GetDialogUI().LaunchIntro();
    }

    public void LaunchExtro()
    {
        GetDialogUI().LaunchExtro();
    }

    public bool IsInIntro()
    {
        return GetDialogUI().IsInIntro();
    }

    public bool IsInExtro()
    {
        return GetDialogUI().IsInExtro();
    }
}
