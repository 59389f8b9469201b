/*
 * Shows a Dialog-table text under a given parent, and later moves back to the starting parent,
 * clears the text and hides itself.
 */
using UnityEngine;

public class IDialogInGame : MonoBehaviour {
	public CCText textField;
	
	private Transform initParent;
	
	// Use this for initialization
	void Start () {
		// Remembers the scene parent so Stop can reattach the dialog there.
		initParent = transform.parent;
	}
	
	public void Start (Transform parent, string strText, string strChap) {
		if(!gameObject.activeSelf)
			gameObject.SetActive(true);
		
		textField.Text = TextManager.Instance.GetText(strText, "Dialog", strChap);
		
		transform.parent = parent;
	}
	
	public void Stop ()
	{	
		transform.parent = initParent;
		textField.Text = string.Empty;
		gameObject.SetActive(false);
	}
}
