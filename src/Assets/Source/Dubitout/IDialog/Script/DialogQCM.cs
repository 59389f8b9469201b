/*
 * Multiple-choice step: the first text child is the question and the rest are the answers. It can
 * first play the question, then shows the choices, polls the UI for a pick, can play the chosen
 * answer, and takes its next offset from that answer.
 */
using System.Xml;
using UnityEngine;
using System.Collections.Generic;

public class DialogQCM : DialogStep
{
    internal string strPnj = string.Empty;
    internal bool bClear;
	private bool m_bIsAsked;
	private bool m_bIsChoosed;
	private bool m_bPlayQuestion;
	private bool m_bPlayAnswer;

	private int selected;

	private List<DialogTXT> choices = new List<DialogTXT> ();

    public DialogQCM(XmlNode node, Dialog dialog)
        : base(node, dialog)
    {
        // A missing pnj attribute, or a key missing from CorrespondingTable, throws.
        strPnj = CorrespondingTable.pnj[node.Attributes["pnj"].InnerText];
        bClear = bool.Parse(node.Attributes["clearPnj"].InnerText);

		// playQuestion and playAnswer both default to true.
		if (node.Attributes["playQuestion"] != null)
		{
			m_bPlayQuestion = bool.Parse(node.Attributes["playQuestion"].InnerText);
		}
		else
		{
			m_bPlayQuestion = true;
		}
		
		if (node.Attributes["playAnswer"] != null)
		{
			m_bPlayAnswer = bool.Parse(node.Attributes["playAnswer"].InnerText);
		}
		else
		{
			m_bPlayAnswer = true;
		}

        foreach (XmlNode childNode in node.ChildNodes)
        {
            if (childNode.Name == "text")
            {
                choices.Add(new DialogTXT(childNode, dialog));
            }
        }
    }

	public override void Play (CallBackCutscene cb)
	{
		m_bIsFinished = m_bIsChoosed = false;
		// When the question is not played, the choices are shown at once.
		m_bIsAsked = !m_bPlayQuestion;

		if (m_bIsAsked)
			ShowQcm ();
		else
			choices [0].Play (null);
	}

	private void ShowQcm()
	{
		IDialog dialogUI = DialogManager.Instance.GetDialogUI ();
		DialogTXT question = choices [0];
		int nb = choices.Count;
		// The question at index 0 is left out. For example, 4 text children give 3 choices, and UI
		// index 0 maps to choices[1].
		string[] choice = new string[nb - 1];
		for (int i = 1; i < nb; ++i)
			choice [i - 1] = choices [i].mText;

		dialogUI.ShowQcm (question.mText, mDialog.ChapName, choice);
	}

	public override void Update ()
	{
		if (!m_bIsAsked)
		{
			DialogTXT question = choices [0];
			question.Update ();
			// Assignment inside the test: m_bIsAsked turns true once the question text ends.
			if (m_bIsAsked = question.IsFinished ())
			{
				IDialog dialogUI = DialogManager.Instance.GetDialogUI ();
				dialogUI.Clear ();
				dialogUI.ActivatePnj (strPnj, bClear, ResManager.Instance.GetTexture (strPnj));
				ShowQcm ();
			}
		}
		else if (m_bIsChoosed)
		{
			DialogTXT choice = choices [selected + 1];
			choice.Update ();
			m_bIsFinished = choice.IsFinished();
		}
		else
		{
			IDialog dialogUI = DialogManager.Instance.GetDialogUI ();
			// A negative value means no choice has been made yet.
			selected = dialogUI.UpdateQcm ();
			if (selected >= 0)
			{
				dialogUI.HideQcm ();

				DialogTXT choice = choices [selected + 1];
				// The answer's failValue is added only when its text is not played; otherwise 0 is
				// added.
				mDialog.AddFail (m_bPlayAnswer ? 0 : choice.failValue);

				if (m_bPlayAnswer)
				{
					m_bIsChoosed = true;
					choice.Play (null);
				}
				else
				{
					m_bIsFinished = true;
				}
			}
		}
	}

	/// <summary>
	/// selected + 1 skips the question entry.
	/// </summary>
	public override int GetNextStep()
	{
		return choices [selected + 1].GetNextStep ();

	}
}
