/*
 * Runs an in-app purchase, or a restore of earlier purchases, as a state graph driven by Android
 * billing plugin events. Launch records whether a product is being bought. On Android,
 * LaunchProcess enters Initialize, and the billingSupportedEvent handler then picks Purchase,
 * Restore or Error; on other platforms the product is unlocked at once. The purchase and restore
 * handlers move the graph to Success, Cancel or Error, and each of these shows a one-button
 * message through MessageUI and stops the graph once it closes. Handlers are subscribed in OnStart
 * and removed in OnDestroy, and Instance stays null until OnStart has run.
 */
using UnityEngine;

public class BuyMng : StateGraphMB {
	private StateMB Success;
	private StateMB Cancel;
	private StateMB Error;
	private StateMB NoProduct;
	private StateMB ParentalControl;
	
	/// <summary>
	/// Product id sent to the store; only a non-empty Launch sets it, so a restore keeps whatever
	/// id an earlier purchase left here.
	/// </summary>
	private string m_strProduct;

	private StateMB Initialize;
	private StateMB Purchase;
	private StateMB Restore;
	
	/// <summary>
	/// True for a purchase, false for a restore; it chooses the branch after billing support is
	/// reported and the wording of the Success and Error messages.
	/// </summary>
	private bool m_bPurchase;
	
	public IMessage MessageUI;
	public IWaiting WaitingUI;
	public ITitle TitleUI;
	
	private static BuyMng m_Instance = null;
	
	private readonly string ANDROID_PUBLICKEY = "YOUR_ANDROID_PUBLIC_KEY";
	
	public BuyMng() {}
	
	public static BuyMng Instance {
		get {
			return m_Instance;
		}
	}
	
	protected override void OnStart() {
		Debug.Log("OnStart BuyMgn");
		
		m_Instance = this;
		
		Success = new StateMB(this, "Success", StateSuccessBegin, StateSuccessUpdate, StateSuccessEnd);
		Cancel = new StateMB(this, "Cancel", StateCancelBegin, StateCancelUpdate, StateCancelEnd);
		Error = new StateMB(this, "Error", StateErrorBegin, StateErrorUpdate, StateErrorEnd);
		NoProduct = new StateMB(this, "NoProduct", StateNoProductBegin, StateNoProductUpdate, StateNoProductEnd);
		ParentalControl = new StateMB(this, "ParentalControl", StateParentalControlBegin, StateParentalControlUpdate, StateParentalControlEnd);
		
		Initialize = new StateMB(this, "Initialize", StateInitializeBegin, StateInitializeUpdate, StateInitializeEnd);
		Purchase = new StateMB(this, "Purchase", StatePurchaseBegin, StatePurchaseUpdate, StatePurchaseEnd);
		Restore = new StateMB(this, "Restore", StateRestoreBegin, StateRestoreUpdate, StateRestoreEnd);
		
		// The handlers are subscribed only after every state exists, since any of them may call
		// ChangeState with those states.
		Enable(true);
	}
	
	private void OnDestroy() {
		Debug.Log("OnDestroy BuyMgn");
		
		// Removing the handlers keeps the static plugin events from calling into a destroyed
		// manager.
		Enable(false);
	}

	/// <summary>
	/// An empty string selects restore mode: Launch("") sets m_bPurchase false and leaves
	/// m_strProduct as it was, while Launch("id") starts a purchase of "id". The check compares
	/// with string.Empty, so a null argument counts as a purchase of a null product.
	/// </summary>
	public void Launch(string strProduct) { 
		if (strProduct == string.Empty) {
			m_bPurchase = false;
		} else {
			m_strProduct = strProduct;
			m_bPurchase = true;
		}
		
		LaunchProcess();
	}
	
	public void init() {
		MessageUI.SetActive(false);
		WaitingUI.SetActive(false);
	}
	
	private void Enable(bool bEnable) {
		if (bEnable) {
			Debug.LogWarning("BuyMng : Enable event");
			
	        IABAndroidManager.billingSupportedEvent += billingSupportedEvent;
	
	        IABAndroidManager.purchaseSignatureVerifiedEvent += purchaseSignatureVerifiedEvent;
	       	IABAndroidManager.purchaseSucceededEvent += purchaseSucceededEvent;
	        IABAndroidManager.purchaseCancelledEvent += purchaseCancelledEvent;
	        IABAndroidManager.purchaseRefundedEvent += purchaseRefundedEvent;
	        IABAndroidManager.purchaseFailedEvent += purchaseFailedEvent;
	
	        IABAndroidManager.transactionsRestoredEvent += transactionsRestoredEvent;
	        IABAndroidManager.transactionRestoreFailedEvent += transactionRestoreFailedEvent;
		} else {
			Debug.LogWarning("BuyMng : Disable event");
		    IABAndroidManager.billingSupportedEvent -= billingSupportedEvent;
	
	        IABAndroidManager.purchaseSignatureVerifiedEvent -= purchaseSignatureVerifiedEvent;
	        IABAndroidManager.purchaseSucceededEvent -= purchaseSucceededEvent;
	        IABAndroidManager.purchaseCancelledEvent -= purchaseCancelledEvent;
	        IABAndroidManager.purchaseRefundedEvent -= purchaseRefundedEvent;
	        IABAndroidManager.purchaseFailedEvent -= purchaseFailedEvent;
	
	        IABAndroidManager.transactionsRestoredEvent -= transactionsRestoredEvent;
	        IABAndroidManager.transactionRestoreFailedEvent -= transactionRestoreFailedEvent;
		}
    }
	
	public void LaunchProcess() {
		// Off Android no store is contacted: the stored product is unlocked through LicenseMng and
		// the Success message opens straight away, in restore mode too.
		if (Application.platform == RuntimePlatform.Android) {
			ChangeState(Initialize);
		} else {
			Singleton<LicenseMng>.Instance.Unlock(m_strProduct);
			ChangeState(Success);
		}
	}
	
	public void Stop() {
		StopState();		
	}
	

	
	#region State Initialize
	// State Initialize
	private void StateInitializeBegin() {
		// StateInitializeEnd hides this waiting indicator again; the plugin answers through
		// billingSupportedEvent, which moves the graph on, so the Update callback has nothing to
		// do.
		WaitingUI.Play();
		IABAndroid.init(ANDROID_PUBLICKEY);
	}
	
	private void StateInitializeUpdate() {
		
	}
	
	private void StateInitializeEnd() {
		WaitingUI.Stop();
	}
	#endregion
	
	#region State Purchase
	// State Purchase
	private void StatePurchaseBegin() {
		Debug.Log("StatePurchaseBegin");
		// The result arrives later through the succeeded, cancelled or failed handlers, and
		// StatePurchaseEnd hides the waiting indicator when one of them changes state.
		IABAndroid.purchaseProduct(m_strProduct);
		
		WaitingUI.Play();
	}
	
	private void StatePurchaseUpdate() {
		
	}
	
	private void StatePurchaseEnd() {
		WaitingUI.Stop();
	}
	#endregion
	
	#region  State Restore
	// State Restore
	private void StateRestoreBegin() {
		// The restore ends through transactionsRestoredEvent, which leads to Success, or
		// transactionRestoreFailedEvent, which leads to Error.
		IABAndroid.restoreTransactions();
		
		WaitingUI.Play();
	}
	
	private void StateRestoreUpdate() {
		
	}
	
	private void StateRestoreEnd() {
		WaitingUI.Stop();
	}
	#endregion
	
	#region State Success, Fail, NoProduct, ParentalControl
	// State Success
	private void StateSuccessBegin() {
		// TitleUI is refreshed on every success, purchase or restore, before the message opens.
		TitleUI.Refresh();
		
		if (m_bPurchase) {
			MessageUI.Launch("PurchaseSuccess", EMessageType.MESSAGE_OK);
		} else {
			MessageUI.Launch("RestoreSuccess", EMessageType.MESSAGE_OK);
		}
	}
	
	private void StateSuccessUpdate() {
		// Polled while in this state, so the graph stops only after the player closes the OK
		// message; Cancel, Error, ParentalControl and NoProduct end the same way.
		if (MessageUI.IsStopped()) {
			Stop();
		}
	}
	
	private void StateSuccessEnd() {
		
	}
	
	// State Cancel
	private void StateCancelBegin() {
		MessageUI.Launch("PurchaseCancel", EMessageType.MESSAGE_OK);
	}
	
	private void StateCancelUpdate() {
		if (MessageUI.IsStopped()) {
			Stop();
		}
	}
	
	private void StateCancelEnd() {
		
	}
	
	// State Error
	private void StateErrorBegin() {
		if (m_bPurchase) {
			MessageUI.Launch("PurchaseError", EMessageType.MESSAGE_OK);
		} else {
			MessageUI.Launch("RestoreError", EMessageType.MESSAGE_OK);
		}
	}
	
	private void StateErrorUpdate() {
		if (MessageUI.IsStopped()) {
			Stop();
		}
	}
	
	private void StateErrorEnd() {
		
	}
	
	// State Parental Control
	private void StateParentalControlBegin() {
		MessageUI.Launch("ParentalControl", EMessageType.MESSAGE_OK);
	}
	
	private void StateParentalControlUpdate() {
		if (MessageUI.IsStopped()) {
			Stop();
		}
	}
	
	private void StateParentalControlEnd() {
		
	}
	
	// State No Product
	private void StateNoProductBegin() {
		MessageUI.Launch("NoProduct", EMessageType.MESSAGE_OK);
	}
	
	private void StateNoProductUpdate() {
		if (MessageUI.IsStopped()) {
			Stop();
		}
	}
	
	private void StateNoProductEnd() {
		
	}
	#endregion
	
	
	#region billing events
    void billingSupportedEvent(bool isSupported) {
		Debug.Log("billingSupportedEvent " + isSupported.ToString());
		
		// When billing is unsupported the graph goes to Error, whose text still follows
		// m_bPurchase: PurchaseError or RestoreError.
		if (isSupported) {
			if (m_bPurchase) {
				ChangeState(Purchase);
			} else { 
				ChangeState(Restore);
			}
		} else {
			ChangeState(Error);
		}
    }
    
    
    /// <summary>
    /// The signed data and signature are only logged.
    /// </summary>
    void purchaseSignatureVerifiedEvent(string signedData, string signature) {
        Debug.Log("purchaseSignatureVerifiedEvent. signedData: " + signedData + ", signature: " + signature);
    }
    
    void purchaseSucceededEvent(string productId) {
        Debug.Log("purchaseSucceededEvent: " + productId);
        // The reported product is unlocked in either mode, but the state changes only for a
        // purchase; in restore mode Success waits for transactionsRestoredEvent.
        Singleton<LicenseMng>.Instance.Unlock(productId);
		if (m_bPurchase) {
        	ChangeState(Success);
		}
    }
    
    void purchaseCancelledEvent(string productId) {
        Debug.Log("purchaseCancelledEvent: " + productId);
		ChangeState(Cancel);
    }
    
    void purchaseRefundedEvent(string productId) {
        // Refunds are only logged; this code leaves the license and the state as they are.
        Debug.Log("purchaseRefundedEvent: " + productId);
    }
    
    void purchaseFailedEvent(string productId) {
        Debug.Log("purchaseFailedEvent ");
        // The product id is not used; the Error state shows the generic PurchaseError or
        // RestoreError text.
        ChangeState(Error);
    }


    void transactionsRestoredEvent() {
        Debug.Log("transactionsRestoredEvent ");
        ChangeState(Success);
    }
    
    void transactionRestoreFailedEvent(string error) {
        Debug.Log("transactionRestoreFailedEvent ");
		// The error text is only received; Error shows RestoreError because m_bPurchase is false
		// in restore mode.
		ChangeState(Error);
    }
    #endregion
}
