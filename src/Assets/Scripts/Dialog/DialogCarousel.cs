/*
 * Dialog step that asks a question and lets the player pick one of several pictured answers in a
 * carousel; each answer has its own next-step value and fail value. The question text can play
 * first, and once it finishes the speaker's portrait is shown and the carousel opens. The chosen
 * index then sets the next step and adds that answer's fail value to the dialog.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

public class CarouselItem {
	public string name;
	public int iNext;
	public int failValue;

	public CarouselItem(string name, int iNext, int failValue = 0) {
		this.name = name;
		this.iNext = iNext;
		this.failValue = failValue;
	}
}

public class DialogCarousel : DialogStep {
	internal string strPnj = string.Empty;
	internal bool bClear = false;
	/// <summary>
	/// Kept in XML order, so the index returned by UpdateCarousel selects the matching entry.
	/// </summary>
	private readonly List<CarouselItem> items = new List<CarouselItem>();
	private DialogTXT question;
	private int m_nextStep;

	private bool m_bPlayQuestion;
	private bool m_bIsAsked;


	public DialogCarousel(XmlNode node, Dialog dialog) : base(node, dialog) {
		// The pnj and clearPnj attributes are required, and the pnj value must be a key of
		// CorrespondingTable.pnj.
		strPnj = CorrespondingTable.pnj[node.Attributes["pnj"].InnerText];
		bClear = bool.Parse(node.Attributes["clearPnj"].InnerText);

		if (node.Attributes["playQuestion"] != null) {
			m_bPlayQuestion = bool.Parse(node.Attributes["playQuestion"].InnerText);
		} else {
			m_bPlayQuestion = true;
		}

		foreach(XmlNode subNode in node.ChildNodes) {
			if (subNode.Name == "text") {
				// A text child is needed even when playQuestion is false, because
				// ShowCurrentQuestion reads question.mText; if there are several text children,
				// the last one wins.
				question = new DialogTXT(subNode, dialog);
			} else if (subNode.Name == "item") {
				string name = subNode.Attributes["tex"].InnerText;
				int iNext = 1;
				if (subNode.Attributes["iNext"] != null) {
					iNext = int.Parse(subNode.Attributes["iNext"].InnerText);
				}
				
				int fail = 0;
				if (subNode.Attributes["fail"] != null) {
					fail = int.Parse(subNode.Attributes["fail"].InnerText);
				}
				
				// Registered under the full path but fetched in ShowCurrentQuestion by the short
				// name "Car_" + name.
				Singleton<ResManager>.Instance.AddTextureToBundles("Common/Standard/Carousel/Car_" + name, mDialog.Name);
				
				items.Add(new CarouselItem(name, iNext, fail));
			}
		}
	}

	public override void Play(CallBackCutscene cb) {
		m_bIsFinished = false;

		// With playQuestion false the carousel opens at once, without clearing the UI or
		// activating the portrait.
		m_bIsAsked = !m_bPlayQuestion;
		if (m_bIsAsked) {
			ShowCurrentQuestion();
		} else {
			question.Play(null);
		}
	}
	

	public override void Update() {
		if(!m_bIsAsked) {
			question.Update();
			m_bIsAsked = question.IsFinished();
			if(m_bIsAsked) {
				IDialog dialogUI = Singleton<DialogManager>.Instance.GetDialogUI();
				dialogUI.Clear();
				dialogUI.ActivatePnj(strPnj, bClear, Singleton<ResManager>.Instance.GetTexture(strPnj));
				
				ShowCurrentQuestion();
			}
		} else {
			IDialog dialogUI = Singleton<DialogManager>.Instance.GetDialogUI();
			int answer = dialogUI.UpdateCarousel();
			// A negative value means no answer yet, so the step keeps polling.
			if(answer >= 0) {
				dialogUI.HideCarousel();
				
				m_nextStep = items[answer].iNext;
				// The fail value is added only once, at the moment of the choice.
				mDialog.AddFail(items[answer].failValue);
				
				m_bIsFinished = true;
			}
		}
	}

	public override int GetNextStep() {
		return m_nextStep;
	}

	private void ShowCurrentQuestion() {
		int nb = items.Count;
		Texture[] textures = new Texture[nb];
		for (int i = 0; i < nb; i++) {
			textures[i] = Singleton<ResManager>.Instance.GetTexture("Car_" + items[i].name);
		}

		IDialog dialogUI = Singleton<DialogManager>.Instance.GetDialogUI();
		dialogUI.ShowCarousel(question.mText, mDialog.ChapName, strPnj, textures, !m_bPlayQuestion);		
	}
}
