/*
 * Dialog step that plays one named cutscene, finishes when the cutscene's end callback fires, then
 * moves by a fixed offset.
 */
using System.Xml;


public class DialogCutscene : DialogStep
{
    string m_strCutscene;
    int iNext;

    public DialogCutscene(XmlNode node, Dialog dialog)
        : base(node, dialog)
    {
        m_strCutscene = node.Attributes["name"].InnerText;
        // iNext is optional and defaults to 1, the following step; a negative value makes
        // Dialog.NextStep treat the step as a failure.
        if (node.Attributes["iNext"] != null)
        {
            iNext = int.Parse(node.Attributes["iNext"].InnerText);
        }
        else
        {
            iNext = 1;
        }
        // Registered at construction so the cutscene loads with the dialog's bundle.
        ResManager.Instance.AddCutsceneToBundles(m_strCutscene, mDialog.Name);
    }

    public override void Play(CallBackCutscene cb)
    {
        DialogManager.Instance.GetDialogUI().Reset();
        m_bIsFinished = false;
        CutsceneManager.Instance.PlayCutscene(m_strCutscene, new CallBack(OnCutsceneEnd), cb, false);
    }

    private void OnCutsceneEnd(string strCutscene)
    {
        CutsceneManager.Instance.StopCutscene(strCutscene, false);
        m_bIsFinished = true;
    }

    public override int GetNextStep()
    {
        return iNext;
    }
}
