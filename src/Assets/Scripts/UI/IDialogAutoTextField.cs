/*
 * Shrinks a text field's width to fit its text on one line each time the text length changes, then
 * shows this object's renderer and the background's renderer on the next frame. Start records the
 * starting width as the upper bound for every refit.
 */
using UnityEngine;

public class IDialogAutoTextField : MonoBehaviour {
	private float fWidthMax;
	private int iStringLenght;
	
	public CCText textField;
	public GameObject BackGround;
	bool bWaitOneFrame;
	
	
	// Use this for initialization
	void Start () {
		fWidthMax = textField.Width;
	}
	
	// Update is called once per frame
	void Update () {
		
		// A refit or multi-line text in an earlier frame sets this flag, so the renderers appear
		// only once the width has settled.
		if(bWaitOneFrame)
		{
			renderer.enabled = true;
			BackGround.renderer.enabled = true;
		}
		if(iStringLenght != textField.Length)
		{
			// Refits only when the field is narrower than its start width or the text fits on one
			// line.
			if(textField.Width < fWidthMax || textField.LineCount == 1)
			{

				iStringLenght = textField.Length;
				textField.Width = fWidthMax;
				
				// Narrows one unit at a time until the text wraps or the width reaches 1, then
				// widens one unit back to the narrowest one-line width.
				while(textField.LineCount == 1 && textField.Width > 1)
				{
					textField.Width -= 1;
				}
				textField.Width += 1;
				
				bWaitOneFrame = true;
			}
		}
		// Multi-line text is left at its current width and is shown from the next frame.
		if(textField.LineCount > 1)
			bWaitOneFrame = true;
	}
}
