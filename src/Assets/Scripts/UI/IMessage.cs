/*
 * Shows a localized message box with either one OK button or a Yes/No pair, and reads clicks on
 * the buttons that are visible. Launch sets the text, calls Play and enables only the colliders
 * for the chosen type. OnWaitUpdate then tests each left click against the active colliders,
 * stores the Yes/No answer and calls Exit, after which callers can read IsYes.
 */
using UnityEngine;

public class IMessage : UserInterface
{
	#region Texts

	public TextMesh MyText;
	
	public TextMesh TextOk;
	public TextMesh TextYes;
	public TextMesh TextNo;
	
	public Collider ColliderOK;
	public Collider ColliderYes;
	public Collider ColliderNo;
	
	// The answer of a yes/no message once it is closed: true for Yes
	private bool m_bYes;
	public bool IsYes() { return m_bYes; }
	
	protected override void OnStart()
	{
		base.OnStart();
		SetActive(false);
    }
	#endregion

	public void Launch(string strMsg, EMessageType type = EMessageType.MESSAGE_OK)
	{
		MyText.text = TextManager.Instance.GetText(strMsg, "Dictionary", "Menu");
		
		Play();
		
		// Both branches set all three colliders, so buttons left on by an earlier Launch of the
		// other type are turned off.
		switch(type)
		{
		case EMessageType.MESSAGE_OK:
			ColliderOK.gameObject.SetActive(true);
			ColliderYes.gameObject.SetActive(false);
			ColliderNo.gameObject.SetActive(false);
			
			TextOk.text = TextManager.Instance.GetText("BTOk", "Dictionary", "Menu");
			break;
		case EMessageType.MESSAGE_YESNO:
			ColliderOK.gameObject.SetActive(false);
			ColliderYes.gameObject.SetActive(true);
			ColliderNo.gameObject.SetActive(true);
			
			TextYes.text = TextManager.Instance.GetText("BTYes", "Dictionary", "Menu");
			TextNo.text = TextManager.Instance.GetText("BTNo", "Dictionary", "Menu");
			break;
		}
	}
	
	protected override void OnWaitUpdate()
	{
		if(Input.GetMouseButtonDown(0))
		{
			RaycastHit hit;
			Ray ray = renderCamera.ScreenPointToRay(Input.mousePosition);
			// The activeSelf check stops hidden buttons from catching clicks; rays are tested out
			// to 1000 units from the render camera.
			if(ColliderOK.gameObject.activeSelf && ColliderOK.Raycast(ray, out hit, 1000.0f))
			{
				Exit();
			}
			if(ColliderYes.gameObject.activeSelf && ColliderYes.Raycast(ray, out hit, 1000.0f))
			{
				m_bYes = true;
				Exit();
			}
			if(ColliderNo.gameObject.activeSelf && ColliderNo.Raycast(ray, out hit, 1000.0f))
			{
				m_bYes = false;
				Exit();
			}
		}
	}
}
