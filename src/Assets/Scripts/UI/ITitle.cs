/*
 * A title menu with two save slots. Each slot button starts a new or saved game or launches a
 * purchase, and each delete button opens a confirm panel before that slot is erased. SetText
 * rebuilds all labels and the per-slot buy flags from the save and license state. Refresh enables
 * the camera and calls it, and it runs again after an erase. OnWaitUpdate takes clicks only while
 * the message and waiting interfaces are both stopped, and switches between the menu and confirm
 * objects.
 */
using UnityEngine;

public class ITitle : UserInterface {
	public Collider btSlot0;
	public Collider btSlot1;
	
	public TextMesh btSlot0Text;
	public TextMesh btSlot1Text;
	
	public Collider btSlot0Delete;
	public Collider btSlot1Delete;
	
	public Collider btConfirm;
	public Collider btCancel;
	
	public TextMesh btSureText;
	public TextMesh btConfirmText;
	public TextMesh btCancelText;
	
	public Collider btRestore;
	public TextMesh btRestoreText;
	
	public GameObject menu;
	public GameObject confirm;
	
	public Camera renderCamera;
	
	public BuyMng buyMng;
	public IMessage uiMsg;
	public IWaiting uiWait;
	
	/// <summary>
	/// SetText sets these flags when a saved slot must be bought before play, and they make that
	/// slot's button launch a purchase instead of loading.
	/// </summary>
	private bool bSlot0Buy;
	private bool bSlot1Buy;
	
	/// <summary>
	/// The slot picked by a delete button, read when the erase is confirmed.
	/// </summary>
	private int m_slotToErase;
	
	protected override void OnStart()
	{
		base.OnStart();
		
		menu.SetActive(true);
		confirm.SetActive(false);
		btRestore.gameObject.SetActive(false);
		btRestoreText.gameObject.SetActive(false);
	}
	
	#region UI Management
	
	public override void StateIntroBegin()
	{
		base.StateIntroBegin();
	}
	#endregion
	
	public void Refresh()
	{		
		renderCamera.enabled = true;
		SetText();
	}
	
	void SetText()
	{
		btRestoreText.text = TextManager.Instance.GetText("Restore", "Dictionary", "Menu");
		bool bSlot0Present = SaveManager.Instance.SaveExists(0);
		bool bSlot1Present = SaveManager.Instance.SaveExists(1);
        // Both flags are reset first so that a slot erased or unlocked since the last call stops
        // asking for a purchase.
        bSlot0Buy = false;
        bSlot1Buy = false; 
		
		if(bSlot0Present)
		{
			// With the license unlocked, a saved slot always continues. Otherwise the save is
			// loaded to read FULLGAME, and a value of 1 turns the slot into a purchase button.
			if(LicenseMng.Instance.IsUnlock())
				btSlot0Text.text = TextManager.Instance.GetText("continueMsg", "Dictionary", "Menu");
			else
			{
				SaveManager.Instance.Load(0);
				if(SaveManager.Instance.GetSavedData("FULLGAME") == 1)
				{
					bSlot0Buy = true;
					btSlot0Text.text = TextManager.Instance.GetText("purchaseMsg", "Dictionary", "Menu");
				}
				else
					btSlot0Text.text = TextManager.Instance.GetText("continueMsg", "Dictionary", "Menu");
			}
		}
		else
		{
			btSlot0Text.text = TextManager.Instance.GetText("newMesg", "Dictionary", "Menu");
		}
		
		if(bSlot1Present)
		{
			if(LicenseMng.Instance.IsUnlock())
				btSlot1Text.text = TextManager.Instance.GetText("continueMsg", "Dictionary", "Menu");
			else
			{
				SaveManager.Instance.Load(1);
				if(SaveManager.Instance.GetSavedData("FULLGAME") == 1)
				{
					bSlot1Buy = true;
					btSlot1Text.text = TextManager.Instance.GetText("purchaseMsg", "Dictionary", "Menu");
				}
				else
					btSlot1Text.text = TextManager.Instance.GetText("continueMsg", "Dictionary", "Menu");
			}
		}
		else
		{
			btSlot1Text.text = TextManager.Instance.GetText("newMesg", "Dictionary", "Menu");
		}
		
		btSureText.text = TextManager.Instance.GetText("sure", "Dictionary", "Menu");
		btConfirmText.text = TextManager.Instance.GetText("confirm", "Dictionary", "Menu");
		btCancelText.text = TextManager.Instance.GetText("cancel", "Dictionary", "Menu");
		
		// Delete buttons appear only for slots that hold a save.
		btSlot0Delete.gameObject.SetActive(bSlot0Present);
		btSlot1Delete.gameObject.SetActive(bSlot1Present);
	}
	
	protected override void OnWaitUpdate()
	{
		// Clicks are ignored while a message or the waiting interface is running.
		if(uiMsg.IsStopped() && uiWait.IsStopped())
		{
			if(Input.GetMouseButtonDown(0))
			{
				RaycastHit hit;
				Ray ray = renderCamera.ScreenPointToRay(Input.mousePosition);
				
				// Delete buttons are tested before slot buttons, so a click that hits both opens
				// the delete confirmation.
				if(menu.activeSelf)
				{
					// DELETE
					if(btSlot0Delete.Raycast(ray, out hit, 1000.0f))
					{
						menu.SetActive(false);
						confirm.SetActive(true);
						
						m_slotToErase = 0;
					}
					else if(btSlot1Delete.Raycast(ray, out hit, 1000.0f))
					{
						menu.SetActive(false);
						confirm.SetActive(true);
						
						m_slotToErase = 1;
					}
					
					// START GAME
					else if(btSlot0.Raycast(ray, out hit, 1000.0f))
					{
						if(bSlot0Buy)
							buyMng.Launch(LicenseMng.Instance.PRODUCT);
						else
						{
							// Loads the chosen slot before calling Exit.
							SaveManager.Instance.Load(0);
		
							Exit();
						}
					}
					else if(btSlot1.Raycast(ray, out hit, 1000.0f))
					{
						if(bSlot1Buy)
							buyMng.Launch(LicenseMng.Instance.PRODUCT);
						else
						{
							SaveManager.Instance.Load(1);
		
							Exit();
						}
					}
					
					else if(btRestore.Raycast(ray, out hit, 1000.0f))
					{
						// The restore button launches the buy manager with an empty product id.
						buyMng.Launch(string.Empty);
					}
				}
				else if(confirm.activeSelf)
				{
					if(btConfirm.Raycast(ray, out hit, 1000.0f))
					{
						// SetText runs after the erase so the slot shows the new-game label and
						// its delete button is hidden.
						SaveManager.Instance.Erase(m_slotToErase);
						SetText();
						
						menu.SetActive(true);
						confirm.SetActive(false);
					}
					else if(btCancel.Raycast(ray, out hit, 1000.0f))
					{
						menu.SetActive(true);
						confirm.SetActive(false);
					}
				}
			
			}
		}
	}
}
