/*
 * A single line of dialog text read from an XML node. The constructor parses the node and
 * registers the speaker textures with ResManager under the dialog's name, Play shows the text
 * through the dialog UI, and Update marks the step finished once the voice ends or the mouse is
 * released after a short delay. GetNextStep then gives either iNext or -1 when the node is marked
 * as an exit.
 */
using System.Xml;
using UnityEngine;

public class DialogTXT : DialogStep
{
    string strPattern;
	internal string mText;
    internal string strPnj = string.Empty;
    string strAddPnj = string.Empty;
    string strState;
    bool bIG;
    internal bool bClear;
    bool bLeft;
    readonly float fTimer = 0.5f;
    int iShort;
    bool bForceBKG;
    bool bExit = false;
    internal int failValue;
    internal bool answer;

    float fStartTimer;
    int iNext;

    /// <summary>
    /// The pnj, state, clearPnj, left and short attributes are read without a null check, so a node
    /// missing any of them throws; exit, fail, forceBkg, iNext and answer are optional and default
    /// to false, 0, false, 1 and false.
    /// </summary>
    public DialogTXT(XmlNode node, Dialog dialog)
        : base(node, dialog)
    {
        mText = node.InnerText;
        strPnj = CorrespondingTable.pnj[node.Attributes["pnj"].InnerText];
        if (node.Attributes["addPnj"] != null)
        {
            strAddPnj = CorrespondingTable.pnj[node.Attributes["addPnj"].InnerText];
        }
        strState = CorrespondingTable.state[node.Attributes["state"].InnerText];
        bClear = bool.Parse(node.Attributes["clearPnj"].InnerText);
        bLeft = bool.Parse(node.Attributes["left"].InnerText);
        iShort = int.Parse(node.Attributes["short"].InnerText);
        if (node.Attributes["exit"] != null)
        {
            bExit = bool.Parse(node.Attributes["exit"].InnerText);
        }
        else
        {
            bExit = false;
        }

        if (node.Attributes["fail"] != null)
        {
			failValue = int.Parse(node.Attributes["fail"].InnerText);
		}
		else
		{
			failValue = 0;
		}
        if (node.Attributes["forceBkg"] != null)
        {
            bForceBKG = bool.Parse(node.Attributes["forceBkg"].InnerText);
        }
        else
        {
            bForceBKG = false;
        }

        if (node.Attributes["iNext"] != null)
        {
            iNext = int.Parse(node.Attributes["iNext"].InnerText);
        }
        else
        {
            iNext = 1;
        }

		if (node.Attributes["answer"] != null)
		{
			answer = bool.Parse(node.Attributes["answer"].InnerText);
		}
		else
		{
			answer = false;
		}

		// The texture path uses the part of the speaker key before its first underscore as a
		// folder: for "Bob_Angry" it is "Common/Standard/Characters/Bob/Bob_Angry", or
		// ".../Bob/IG_Bob_Angry" in game.
		if (!mDialog.InGame)
		{
			if (strPnj != string.Empty)
				ResManager.Instance.AddTextureToBundles("Common/Standard/Characters/" + strPnj.Split('_')[0]+"/" + strPnj, mDialog.Name);
			if (strAddPnj !=  string.Empty)
				ResManager.Instance.AddTextureToBundles("Common/Standard/Characters/" + strAddPnj.Split('_')[0]+"/" + strAddPnj, mDialog.Name);
		}
		else
		{
			if (strPnj != string.Empty)
				ResManager.Instance.AddTextureToBundles("Common/Standard/Characters/" + strPnj.Split('_')[0]+"/IG_" + strPnj, mDialog.Name);
		}
    }

	public string GetPnj()
	{
		return strPnj;
	}
	
	public override void Play(CallBackCutscene cb)
    {
        // failValue is added on every Play, including repeat plays; when no fail attribute is
        // given it is 0.
        mDialog.AddFail(failValue);
        m_bIsFinished = false;
        fStartTimer = Time.time;
		if (!mDialog.InGame)
		{
			DialogManager.Instance.GetDialogUI().ShowText(mText, strPnj, strState, ResManager.Instance.GetTexture(strPnj), mDialog.InGame, bClear, bLeft, iShort, mDialog.ChapName, bForceBKG);
		}
        else
		{
			// The "IG_" prefix matches the texture name registered in the constructor for in-game
			// dialogs.
			DialogManager.Instance.GetDialogUI().ShowText(mText, strPnj, strState, ResManager.Instance.GetTexture("IG_"+strPnj), mDialog.InGame, bClear, bLeft, iShort, mDialog.ChapName, bForceBKG);
		}
        if (strAddPnj != string.Empty)
        {
            DialogManager.Instance.GetDialogUI().ShowPnj(ResManager.Instance.GetTexture(strAddPnj));
        }
    }

    public override void Update()
    {
        if (!m_bIsFinished)
        {
            if (DialogManager.Instance.GetDialogUI().IsVoiceFinished() || Input.GetMouseButtonUp(0))
            {
                // Input that comes before fTimer is ignored and is not remembered: a click
                // released 0.3 s after Play does nothing, and another click or the end of the
                // voice is needed after 0.5 s.
                if (Time.time - fStartTimer > fTimer)
                {
                    m_bIsFinished = true;
                }
            }
        }
    }

    public override int GetNextStep()
    {
        // The exit flag takes priority over any iNext value.
        if (bExit)
        {
            return -1;
        }
        return iNext;
    }
}
