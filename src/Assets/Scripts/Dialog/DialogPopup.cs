/*
 * Dialog step that clears the dialog text, asks a yes/no popup and branches to iYes or iNo from
 * the answer; the step finishes when the popup callback arrives.
 */
using UnityEngine;
using System.Xml;

public class DialogPopup : DialogStep {
	private string m_strPop;
	private int m_iYes;
	private int m_iNo;
	
	private bool bAnswer;

	public DialogPopup(XmlNode node, Dialog dialog) : base(node, dialog) {
		m_strPop = node.Attributes["name"].InnerText;
		m_iYes = int.Parse(node.Attributes["iYes"].InnerText);
		m_iNo = int.Parse(node.Attributes["iNo"].InnerText);
	}
	
	public override void Play(CallBackCutscene cb) {
		// Clear the dialog text
		Singleton<DialogManager>.Instance.GetDialogUI().Reset();
		
		m_bIsFinished = false;
		
		Singleton<PopupManager>.Instance.LaunchPopUpYesNo(m_strPop, mDialog.ChapName, OnPopupEnd, EPopupAnchor.ANCHOR_MIDDLECENTER, false);
	}
	
	private void OnPopupEnd(string strPopup, int iAnswer) {
		Singleton<PopupManager>.Instance.ExitPopUp(strPopup);
		// Answer 0 is yes; any other value counts as no.
		if (iAnswer == 0) {
			bAnswer = true;
		} else {
			bAnswer = false;
		}
		
		m_bIsFinished = true;
	}
	
	public override int GetNextStep() {
		// Before any answer bAnswer is false, so iNo is returned.
		return bAnswer ? m_iYes : m_iNo;
	}
}
