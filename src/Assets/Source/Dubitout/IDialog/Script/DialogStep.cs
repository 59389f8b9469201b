/*
 * Base for dialog steps: the constructor ignores its XmlNode and subclasses parse it, while
 * subclasses set m_bIsFinished from Play, Update or callbacks.
 */
using UnityEngine;
using System.Xml;

public abstract class DialogStep
{
    protected bool m_bIsFinished;
    float m_fStartTime;

    protected Dialog mDialog;

    public abstract void Play(CallBackCutscene cb);
    public abstract int GetNextStep();

    public DialogStep(XmlNode node, Dialog dialog)
    {
        mDialog = dialog;
    }

    public bool IsFinished()
    {
        return m_bIsFinished;
    }

    public virtual void Update()
    {

    }
}
