// Stand-in for the Android in-app billing plugin (not its code). It answers at once and unpaid:
// billing is supported, a purchase ends cancelled and a restore restores nothing. Only a test's own
// call to AnswerPaid makes a purchase succeed.
using System;

public static class IABAndroid
{
	private static bool s_bPaid = false;

	// For a test only: purchases succeed (true) or are cancelled (false, the default)
	public static void AnswerPaid(bool bPaid)
	{
		s_bPaid = bPaid;
	}

	public static void init(string publicKey)
	{
		IABAndroidManager.Raise(IABAndroidManager.billingSupportedEvent, true);
	}

	public static void purchaseProduct(string productId)
	{
		if (s_bPaid)
			IABAndroidManager.Raise(IABAndroidManager.purchaseSucceededEvent, productId);
		else
			IABAndroidManager.Raise(IABAndroidManager.purchaseCancelledEvent, productId);
	}

	public static void restoreTransactions()
	{
		if (IABAndroidManager.transactionsRestoredEvent != null)
			IABAndroidManager.transactionsRestoredEvent();
	}
}

public static class IABAndroidManager
{
	public static Action<bool> billingSupportedEvent;
	public static Action<string, string> purchaseSignatureVerifiedEvent;
	public static Action<string> purchaseSucceededEvent;
	public static Action<string> purchaseCancelledEvent;
	public static Action<string> purchaseRefundedEvent;
	public static Action<string> purchaseFailedEvent;
	public static Action transactionsRestoredEvent;
	public static Action<string> transactionRestoreFailedEvent;

	internal static void Raise<T>(Action<T> evt, T arg)
	{
		if (evt != null)
			evt(arg);
	}
}
