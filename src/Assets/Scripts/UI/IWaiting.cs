/*
 * A waiting interface that deactivates itself when it starts.
 */
using UnityEngine;

public class IWaiting : UserInterface
{
	protected override void OnStart()
	{
		base.OnStart();
		SetActive(false);
	}
}
