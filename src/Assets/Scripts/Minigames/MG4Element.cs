/*
 * Holds one cell of a grid puzzle: its collider, grid coordinates, cell type and the MG4Path that
 * currently owns it. Entry and exit pieces are cloned from m_lstBase, with index 1 to 4 chosen by
 * direction and index 0 for the end-cell piece, placed under the collider and tinted with the
 * owning path's color. AddToPath decides whether the cell may join a path, first asking the
 * previous path to Reset from this cell, and Reset removes the spawned pieces.
 */
using UnityEngine;

public class MG4Element
{
	UnityEngine.Color m_Color;
	UnityEngine.GameObject[] m_lstBase;
	
	int m_iPath;
	int m_iID;
	int m_iType; //0 = normal, 1 = end, 2 = blind

	Collider m_Collider;
	
	public int X;
	public int Y;
	
	UnityEngine.GameObject m_Object;
	MG4Path m_Path;

	UnityEngine.GameObject m_InObject;
	UnityEngine.GameObject m_OutObject;
	
	UnityEngine.GameObject m_OtherObject;

	public MG4Element(UnityEngine.GameObject[] lbase,  Collider col, int x, int y)
	{
		m_lstBase = lbase;		
		m_Collider = col;
		X = x;
		Y = y;
	}

	public int Type
	{
		get
		{
			return m_iType;
		}
		
		set
		{
			m_iType = value;
		}
	}

	public int Path
	{
		get
		{
			return m_iPath;
		}

		set
		{
			m_iPath = value;
		}
	}
	
	/// <summary>
	/// Clones a base piece as a child of the collider at its local origin and gives it a
	/// RenderQueue set to 30000. The static call is written as Object.Instantiate because this
	/// private method has the same name.
	/// </summary>
	void Instantiate(GameObject go, out GameObject goOut)
	{
		goOut = Object.Instantiate(go) as GameObject;
		goOut.transform.parent = m_Collider.transform;
		goOut.transform.localPosition = Vector3.zero;
		goOut.transform.localRotation = Quaternion.Euler(new Vector3(0, 90f, 0));
		goOut.SetActive(true);
		goOut.AddComponent<RenderQueue>();
		goOut.GetComponent<RenderQueue>().queue = 30000;
	}
	/// <summary>
	/// A direction outside the four cases falls back to index 0, the same piece that SetType uses
	/// for end cells.
	/// </summary>
	GameObject GetBaseWithDir(EMG4Direction dir)
	{
		int iIndex = 0;
		
		switch (dir)
		{
		case EMG4Direction.UP:
			iIndex = 1;
			break;
		case EMG4Direction.RIGHT:
			iIndex = 2;
			break;
		case EMG4Direction.DOWN:
			iIndex = 3;
			break;
		case EMG4Direction.LEFT:
			iIndex = 4;
			break;
		}

		return m_lstBase[iIndex];
	}
	
	public void SetIn(EMG4Direction dir)
	{
		// Any earlier entry piece is destroyed first, so the cell carries at most one.
		if (m_InObject != null)
		{
			Object.DestroyImmediate(m_InObject);
		}
		
		Instantiate(GetBaseWithDir(dir), out m_InObject);		
		m_InObject.renderer.material.color = m_Color;
	}

	public void SetOut(EMG4Direction dir)
	{
		if (m_OutObject != null)
		{
			Object.DestroyImmediate(m_OutObject);
		}

		Instantiate(GetBaseWithDir(dir), out m_OutObject);
		m_OutObject.renderer.material.color = m_Color;
	}
	
	/// <summary>
	/// Returns whether the cell joined p. A free cell always joins. If p already owns the cell, p
	/// is reset from here and the cell is refused unless p.IsEnd(this). If another path owns it,
	/// that path is reset from here; an end cell (type 1) is then refused, and any other cell is
	/// taken over by p and recolored.
	/// </summary>
	public bool AddToPath(MG4Path p)
	{
		//reset when edit a path but isn't good (violet pass into yellow case)
		bool bAdd = true;
		
		if (m_Path != null)
		{
			if (m_Path == p)						//case where yellow arrives on a violet way
			{
				if (!p.IsEnd(this))
				{
					bAdd = false;
					m_Path.Reset(this, bAdd);
				}
			}
			else
			{
				if (m_iType == 1)
				{
					bAdd = false;
				}
				m_Path.Reset(this, bAdd);
			}
		}
		
		if (bAdd)
		{
			m_Path = p;
			SetColor(p.PathColor);
		}
		return bAdd;
	}
	
	public void SetColor(Color c)
	{
		m_Color = c;
		if (m_InObject != null)
		{
			m_InObject.renderer.material.color = c;
		}
		
		if (m_OutObject != null)
		{
			m_OutObject.renderer.material.color = c;
		}
		if (m_OtherObject != null)
		{
			m_OtherObject.renderer.material.color = c;
		}
	}
	
	public bool IsRayCast(Ray ray)
	{
		RaycastHit hit;
		
		return m_Collider.Raycast(ray, out hit, 1000f);
	}
	
	public void SetType(int iType)
	{
		m_iType = iType;
		if (iType == 1)
		{
			Instantiate(m_lstBase[0], out m_OtherObject);
		}
	}
	
	/// <summary>
	/// The exit piece is always removed. bIn also removes the entry piece and unlinks the path, but
	/// end cells keep theirs. bOther removes the end-cell piece.
	/// </summary>
	public void Reset(bool bIn = true, bool bOther = false)
	{
		Object.DestroyImmediate(m_OutObject);
		if (bIn)
		{
			if (m_iType != 1)
			{
				m_Path = null;
			}
			Object.DestroyImmediate(m_InObject);
		}
		if (bOther)
		{
			Object.DestroyImmediate(m_OtherObject);
		}
	}
}
