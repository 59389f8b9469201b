/*
 * Helpers that test a ray against one collider up to 1000 units, and set a layer on an object and
 * all its descendants.
 */
using UnityEngine;

public static class Utils
{
	// Le rayon touche-t-il ce collider
	public static bool IsRayCast(Ray ray, Collider col)
	{
		RaycastHit hit;
		return col.Raycast(ray, out hit, 1000.0f);
	}
	
	public static void SetLayerRecursively(GameObject go, int iLayer)
	{
		go.layer = iLayer;
		foreach (Transform child in go.transform)
			SetLayerRecursively(child.gameObject, iLayer);
	}
}
