/*
 * True/false step that shows its text children one at a time with the speaker's portrait. A wrong
 * answer ends it with offset 1, and answering all of them correctly ends it with the last
 * question's offset.
 */
using System.Xml;
using UnityEngine;
using System.Collections.Generic;

public class DialogTrueFalse : DialogStep
{
    internal string strPnj = string.Empty;
    internal bool bClear;
	private int currentQuestion;
	private int m_nextStep;
	private readonly List<DialogTXT> questions = new List<DialogTXT> ();

        public DialogTrueFalse(XmlNode node, Dialog dialog) : base(node, dialog)
	{
		strPnj = CorrespondingTable.pnj [node.Attributes ["pnj"].InnerText];
		bClear = bool.Parse(node.Attributes ["clearPnj"].InnerText);
		
		foreach (XmlNode childNode in node.ChildNodes) 
		{
			if (childNode.Name == "text")
			{
					questions.Add(new DialogTXT(childNode, dialog));
			}
		}
                
	}
	
	public override void Play (CallBackCutscene cb)
	{
		m_bIsFinished = false;
		currentQuestion = 0;
		ShowCurrentQuestion ();
	}

	private void ShowCurrentQuestion()
	{
		IDialog dialogUI = DialogManager.Instance.GetDialogUI ();
		DialogTXT question = questions [currentQuestion];

		dialogUI.ActivatePnj (strPnj, bClear, ResManager.Instance.GetTexture (strPnj));
		dialogUI.ShowTrueFalse (question.mText, mDialog.ChapName, strPnj);
	}
	
	public override void Update()
	{
		IDialog dialogUI = DialogManager.Instance.GetDialogUI ();
		int selected = dialogUI.UpdateTrueFalse ();
		if (selected >= 0)
		{
			dialogUI.HideTrueFalse ();

			DialogTXT question = questions [currentQuestion];
			// UI index 0 counts as true. For example, if the answer is false and the player picks
			// 0, it is wrong and the offset is 1.
			if (question.answer != (selected == 0))
			{
				m_nextStep = 1;
				m_bIsFinished = true;
			}
			else
			{
				currentQuestion ++;
				if (currentQuestion >= questions.Count)
				{
					// The offset comes from the last question only.
					m_nextStep = question.GetNextStep();
					m_bIsFinished = true;
				}
				else
				{
					ShowCurrentQuestion ();
				}
			}
		}
	}

	public override int GetNextStep()
	{
		return m_nextStep;
	}

}
