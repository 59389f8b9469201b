/*
 * Dialog step that branches on how many fail bits the dialog holds; Play does nothing, and the
 * first Update marks the step finished.
 */
using UnityEngine;
using System.Xml;

public class DialogBinaryCheck : DialogStep {
	private int nbFailMax;
    
	public DialogBinaryCheck(XmlNode node, Dialog dialog) : base(node, dialog) {
		nbFailMax = int.Parse(node.Attributes["nbFailMax"].InnerText);
	}
	
	public override void Play(CallBackCutscene cb) {

	}

	public override void Update() {
		m_bIsFinished = true;
	}
	
	public override int GetNextStep() {
		// count the number of fails
		int nbFail = 0;
		
		int fail = mDialog.GetNbFail();
		
		do {
			// Counts the set bits: a fail value of 11 (binary 1011) gives 3, so with nbFailMax 2
			// the step returns -1, and with 3 or more it returns 1.
			if ((fail & 1) == 1) {    // LSB == 1
				nbFail++;
			}
			fail = fail >> 1;
		}while(fail > 0);
		
		// too much fail
		if (nbFail > nbFailMax) {
			return -1;
		}
		else {
			return 1;
		}
	}
}
