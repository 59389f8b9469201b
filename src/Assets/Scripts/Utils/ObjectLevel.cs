/*
 * Wraps one clickable object of a level, its collider and a help marker. The marker is a copy of
 * the level's cursor, made the first time help is shown, moved onto the object by Update and
 * destroyed by Clear, so a later show makes a new copy.
 */
using UnityEngine;

// Un objet cliquable du niveau ; son aide est une copie du curseur du niveau posée sur lui
public class ObjectLevel
{
	private GameObject m_MainObject;
	private Collider m_MainCollider;
	private Transform m_Cursor;
	private GameObject m_Help = null;
	
	public ObjectLevel(GameObject go, Transform cursor)
	{
		m_MainObject = go;
		m_MainCollider = go.collider;
		m_Cursor = cursor;
	}
	
	public GameObject MainObject { get { return m_MainObject; } }
	
	public Collider MainCollider { get { return m_MainCollider; } }
	
	public void SetColliderEnable(bool bEnable)
	{
		if (m_MainCollider != null)
			m_MainCollider.enabled = bEnable;
	}
	
	public void SetHelpVisible(bool bVisible)
	{
		if (m_Cursor == null)
			return;
		if (bVisible && m_Help == null)
			m_Help = Object.Instantiate(m_Cursor.gameObject) as GameObject;
		if (m_Help != null)
		{
			// Even when asked to show, the copy stays hidden while the object is inactive in the
			// hierarchy.
			m_Help.SetActive(bVisible && m_MainObject.activeInHierarchy);
			Update();
		}
	}
	
	public void Update()
	{
		if (m_Help != null)
			m_Help.transform.position = m_MainObject.transform.position;
	}
	
	public void Clear()
	{
		if (m_Help != null)
			Object.Destroy(m_Help);
		m_Help = null;
	}
}
