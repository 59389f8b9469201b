using UnityEngine;

// Le composant posé sur la racine de chaque niveau
public class Level : LevelBase
{
	// Les objets cliquables du niveau : ceux qui portent un collider, dans l'ordre de la hiérarchie,
	// hors des mini-jeux (même ceux qui sont cachés au départ, pour SetInteractiveObjectActive)
	protected override void OnStart()
	{
		base.OnStart();
		foreach (Transform child in transform)
			AddInteractiveObjects(child);
	}
	
	private void AddInteractiveObjects(Transform tr)
	{
		if (tr == aCursor || tr.GetComponent<Minigame>() != null || tr.GetComponent<Camera>() != null)
			return;
		if (tr.collider != null)
			AddInteractiveObject(tr.gameObject);
		foreach (Transform child in tr)
			AddInteractiveObjects(child);
	}
	
	// En pause, douce (un dialogue en jeu, le HUD) ou non
	public bool IsPaused()
	{
		return IsInPause() || IsSoftPaused();
	}
}
