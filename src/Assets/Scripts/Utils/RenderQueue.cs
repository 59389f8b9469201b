using UnityEngine;

// Force l'ordre de rendu du matériau de l'objet
public class RenderQueue : MonoBehaviour
{
	public int queue;
	
	void Update()
	{
		if (renderer != null)
			renderer.material.renderQueue = queue;
	}
}
