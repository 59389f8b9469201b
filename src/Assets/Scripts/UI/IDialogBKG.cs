/*
 * Stretches and centres this background over the text field's rendered bounds on its first Update,
 * and keeps its renderer hidden until then.
 */
using UnityEngine;

public class IDialogBKG : MonoBehaviour {
	
	public GameObject textField;
	
	private bool bInitialized;

	// Use this for initialization
	void Start () {
		bInitialized = false;
		gameObject.renderer.enabled = false;
	
	}
	
	// Update is called once per frame
	void Update () {
	
		if(!bInitialized)
		{
			UpdateScale();
			gameObject.renderer.enabled = true;
			bInitialized = true;
		}
	}

	void UpdateScale()
	{
		float fTotalScale = GetScale(transform.parent);
		
		transform.position = textField.renderer.bounds.center;
		// World-space bounds are divided by 10 times the combined parent scale to get a local
		// scale; for example, bounds 4 wide under a total parent scale of 0.5 give an x scale of
		// 0.8.
		transform.localScale = new Vector3((textField.renderer.bounds.max.x - textField.renderer.bounds.min.x)/(10*fTotalScale), 1, (textField.renderer.bounds.max.y - textField.renderer.bounds.min.y)/(10*fTotalScale));
	
	}

	/// <summary>
	/// Multiplies localScale.x recursively from tf up to the root; tf must not be null, so this
	/// object needs a parent.
	/// </summary>
	public float GetScale(Transform tf)
	{
		if(tf.parent == null)
		{
			return tf.localScale.x;
		}
		else
		{
			return tf.localScale.x * GetScale(tf.parent);
		}
	}
	
}
