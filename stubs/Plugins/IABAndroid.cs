// Stand-in for the Android in-app billing plugin (not its code). It answers unpaid, on the frame after
// each call as the store does: billing is supported, a purchase ends cancelled and a restore restores
// nothing. Only a test's own call to AnswerPaid makes a purchase succeed.
using System;
using System.Collections.Generic;
using UnityEngine;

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
		IABAndroidManager.Answer(() => IABAndroidManager.Raise(IABAndroidManager.billingSupportedEvent, true));
	}

	public static void purchaseProduct(string productId)
	{
		if (s_bPaid)
			IABAndroidManager.Answer(() => IABAndroidManager.Raise(IABAndroidManager.purchaseSucceededEvent, productId));
		else
			IABAndroidManager.Answer(() => IABAndroidManager.Raise(IABAndroidManager.purchaseCancelledEvent, productId));
	}

	public static void restoreTransactions()
	{
		IABAndroidManager.Answer(() => { if (IABAndroidManager.transactionsRestoredEvent != null) IABAndroidManager.transactionsRestoredEvent(); });
	}
}

// The plugin's receiver of the store's answers: an object of the scene that hands them on in its Update
public class IABAndroidManager : MonoBehaviour
{
	public static Action<bool> billingSupportedEvent;
	public static Action<string, string> purchaseSignatureVerifiedEvent;
	public static Action<string> purchaseSucceededEvent;
	public static Action<string> purchaseCancelledEvent;
	public static Action<string> purchaseRefundedEvent;
	public static Action<string> purchaseFailedEvent;
	public static Action transactionsRestoredEvent;
	public static Action<string> transactionRestoreFailedEvent;

	private static IABAndroidManager s_Instance;
	private readonly List<Action> m_lstAnswers = new List<Action>();

	internal static void Answer(Action answer)
	{
		if (!s_Instance)
			s_Instance = new GameObject("IABAndroidManager").AddComponent<IABAndroidManager>();
		s_Instance.m_lstAnswers.Add(answer);
	}

	internal static void Raise<T>(Action<T> evt, T arg)
	{
		if (evt != null)
			evt(arg);
	}

	void Update()
	{
		Action[] answers = m_lstAnswers.ToArray();
		m_lstAnswers.Clear();
		foreach (Action answer in answers)
			answer();
	}
}
