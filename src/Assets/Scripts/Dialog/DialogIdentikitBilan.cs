/*
 * Identikit variant that always moves on by 1 but, while m_nextStep is below 5 (fewer than four
 * matching parts), adds failValue (default 1) to the dialog on each call to GetNextStep.
 */
using System.Xml;

public class DialogIdentikitBilan : DialogIdentikit {
	private int failValue;
	
	public DialogIdentikitBilan(XmlNode node, Dialog dialog) : base(node, dialog) {
		failValue = 1;
		if (node.Attributes["failValue"] != null) {
			failValue = int.Parse(node.Attributes["failValue"].InnerText);
		}		
	}
	
	public override int GetNextStep() {
		if (m_nextStep < 5) {
			mDialog.AddFail(failValue);
		}
		
		return 1;
	}

}
