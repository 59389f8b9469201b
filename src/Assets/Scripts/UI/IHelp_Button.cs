/*
 * A clue button that keeps its label in a required CCText and shows or hides itself together with
 * an optional separator.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
[RequireComponent(typeof(CCText))]
public class IHelp_Button : MonoBehaviour 
{
	public GameObject goSeparator;
	
	#region Setters
	public void SetText(string strText)
	{
		// Setting the text also makes the button visible.
		SetVisible(true);
		
		GetComponent<CCText>().Text = strText;
	}
	
	public string GetText()
	{
		return GetComponent<CCText>().Text;
	}
	
	public void SetBold(bool bBold)
	{
		if(bBold)
		{
			// Bold is shown as a larger uniform scale, 0.45 against 0.4.
			transform.localScale = new Vector3(0.45f, 0.45f, 0.45f);
		}
		else
		{
			transform.localScale = new Vector3(0.4f, 0.4f, 0.4f);
		}
	}
	
	public void SetVisible(bool bVisible)
	{
		gameObject.SetActive(bVisible);
		
		if(goSeparator != null)
		{
			goSeparator.SetActive(bVisible);
		}
	}
	#endregion
}
