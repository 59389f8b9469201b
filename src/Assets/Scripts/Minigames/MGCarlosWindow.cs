/*
 * Loads grid puzzles from an XML document. Each tab, looked up by id, places start cells, each
 * with a color group, and puzzle cells, some numbered as checkpoints, into grid slots. Pressing or
 * dragging over a free cell next to the end of a start's chain appends it to that chain in the
 * group's color, and checkpoints are taken only in ascending order. Pressing a start returns its
 * chain to the free list. When no free cell remains, the step's green light turns on and the next
 * tab loads, or the minigame succeeds after the last tab.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;

public class MG3ElementStart : MG3Element
{
	int m_iGroup;
	List<MG3Element> m_lstElements;
	
	public MG3ElementStart(GameObject go, Transform parent, int x, int y, int iGroup) : base(go, parent, x, y)
	{
		m_iGroup = iGroup;
	}
	
	public int Group
	{
		get
		{
			return m_iGroup;
		}
	}
	
	public List<MG3Element> List
	{
		get
		{
			return m_lstElements;
		}
	}
	
	public void AddElement(MG3Element elt)
	{
		if (m_lstElements == null)
		{
			m_lstElements = new List<MG3Element>();
		}
		m_lstElements.Add(elt);
	}
	
	/// <summary>
	/// Greys each chain element and drops the list, so callers that need the elements copy List
	/// before calling this.
	/// </summary>
	public void ClearList()
	{
		if (m_lstElements == null)
		{
			return;
		}
		foreach (MG3Element elt in m_lstElements)
		{
			elt.SetState(true);
		}
		m_lstElements.Clear();
		m_lstElements = null;
	}
	
	/// <summary>
	/// An inactive start accepts nothing. With no chain, adjacency is measured from the start
	/// itself; otherwise it is measured from the chain's last element, so chains grow one cell at a
	/// time from their end.
	/// </summary>
	public override bool IsNeighbor (MG3Element elt)
	{
		if (!m_bActive)
		{
			return false;
		}
		if (m_lstElements == null)
		{
			return base.IsNeighbor (elt);
		}
		return elt.IsNeighbor(m_lstElements[m_lstElements.Count-1]);
	}
	
	/// <summary>
	/// Chain elements have left the minigame's free list, so they are destroyed here with their
	/// start.
	/// </summary>
	public override void Destroy ()
	{
		if (m_lstElements != null)
		{
			foreach (MG3Element elt in m_lstElements)
			{
				elt.Destroy();
			}
		}
		base.Destroy ();
	}
}

public class MG3ElementCheck : MG3Element
{
	int m_iCheck;
	
	public MG3ElementCheck(GameObject go, Transform parent, int x, int y, int iCheck) : base(go, parent, x, y)
	{
		m_iCheck = iCheck;
	}
	
	public int CheckPoint
	{
		get
		{
			return m_iCheck;
		}
	}
}

public class MG3Element
{
	protected int m_iX;
	protected int m_iY;
	
	protected GameObject m_go;
	
	protected bool m_bActive = true;
	
	public MG3Element(GameObject go, Transform parent, int x, int y)
	{
		m_go = Object.Instantiate(go) as GameObject;
		m_go.transform.parent = parent;
		m_go.transform.localPosition = Vector3.zero;
		m_go.transform.localScale = Vector3.one;
		m_go.transform.localRotation = go.transform.localRotation;
		
		m_iX = x;
		m_iY = y;
	}
	
	public int X
	{
		get
		{
			return m_iX;
		}
	}
	
	public int Y
	{
		get
		{
			return m_iY;
		}
	}
	
	public GameObject Go
	{
		get
		{
			return m_go;
		}
	}
	
	public Transform Parent
	{
		get
		{
			return m_go.transform.parent;
		}
	}
	
	/// <summary>
	/// Requires a Manhattan distance of exactly 1: (2,3) and (2,4) are neighbors, while (2,3) and
	/// (3,4) are not.
	/// </summary>
	public virtual bool IsNeighbor(MG3Element elt)
	{
		return m_bActive && Mathf.Abs(elt.X - m_iX) + Mathf.Abs(elt.Y - m_iY) == 1;
	}
	
	public void SetActive(bool b)
	{
		m_bActive = b;
		m_go.SetActive(b);
	}
	
	/// <summary>
	/// Only groups 0 and 1 have a color; any other value leaves the element unchanged.
	/// </summary>
	public void SetState(bool b, int iColor)
	{
		switch (iColor)
		{
		case 0:
			SetState(b, new Color(0.93f, 0.49f, 0.19f));
			break;
		case 1:
			SetState (b, new Color(0.19f, 0.59f, 0.93f));
			break;
		}
	}
	
	public void SetState(bool b)
	{
		SetState(b, new Color(0.58f, 0.58f, 0.58f));
	}
	
	public void SetState(bool b, Color color)
	{
		m_go.SetActive(true);
		m_go.renderer.material.color = color;
	}
	
	public virtual void Destroy()
	{
		Object.DestroyImmediate(m_go);
	}
	
	public bool IsRayCast(Ray ray)
	{
		RaycastHit hit;
		// Hits are tested against the parent grid slot's collider, and inactive elements never
		// report a hit.
		return m_bActive && m_go.transform.parent.collider.Raycast(ray, out hit, 1000);
	}
}

public class MGCarlosWindow : AnimatedMinigame
{	
	public GameObject[] aGrid;
	public GameObject[] caseStart;
	public GameObject casePuzzle;
	
	public GameObject[] greenLights;
	
	public GameObject[] caseCheckPoint;
	
	bool m_bStarted;
	int m_iStep;
	
	int m_iStepCount;
	
	List<MG3Element> m_lstCase;
	List<MG3ElementStart> m_lstBeginCase;
	
	List<MG3Element> m_lstNewCase;
	
	XmlDocument m_xmlDoc;
	
	int m_iCheckPoint;
	
	/// <summary>
	/// m_bIntroNeeded comes from the tab's intro attribute. m_bIntro stays true while the player
	/// still has to choose a start.
	/// </summary>
	bool m_bIntroNeeded;
	bool m_bIntro;
	
	bool m_bFirstKeyDown;
	
	public override void Update ()
	{
		base.Update ();
		
		if (m_bPause)
		{
			return;
		}
		
		if (!m_bStarted)
		{
			return;
		}
		
		// After each puzzle load, input waits for a fresh press, so a button still held from the
		// last puzzle cannot capture cells in the new one.
		if (!m_bFirstKeyDown)
		{
			if (!Input.GetMouseButtonDown(0))
			{
				return;
			}
			
			m_bFirstKeyDown = true;
		}
		
		if (Input.GetMouseButtonDown(0) || Input.GetMouseButton(0))
		{
			Ray ray = usrCamera.ScreenPointToRay(Input.mousePosition);
			// Intro selection reacts only to a press. The chosen start stays, and every other
			// start is hidden and replaced by a grey free cell at its slot. These cells are
			// recorded in m_lstNewCase so the change can be undone.
			if (m_bIntro)
			{
				bool bFound = false;
				for (int k = 0; Input.GetMouseButtonDown(0) && !bFound && k < m_lstBeginCase.Count; k++)
				{
					if (m_lstBeginCase[k].IsRayCast(ray))
					{
						foreach (MG3ElementStart elt in m_lstBeginCase)
						{
							if (elt != m_lstBeginCase[k])
							{
								elt.SetActive(false);
								
								MG3Element pz = new MG3Element(casePuzzle, elt.Parent, elt.X, elt.Y);
								m_lstCase.Add(pz);
								m_lstNewCase.Add(pz);
								
								pz.SetState(true);
							}
						}
						bFound = true;
						m_bIntro = false;
					}
				}
				return;
			}
			int i = 0;
			MG3Element touched = null;
			for (; touched == null && i < m_lstBeginCase.Count && Input.GetMouseButtonDown(0); i++)
			{
				if (m_lstBeginCase[i].IsRayCast(ray))
				{
					if (m_lstBeginCase[i].List != null)
					{
						m_lstCase.AddRange(m_lstBeginCase[i].List);
					}
					m_lstBeginCase[i].ClearList();
					m_iCheckPoint = 0;
					// In intro tabs, pressing a start also restores every start, removes the
					// substitute cells and returns to intro selection.
					if (m_bIntroNeeded)
					{
						m_bIntro = true;
						foreach (MG3ElementStart elt in m_lstBeginCase)
						{
							elt.SetActive(true);
						}
						foreach (MG3Element elt in m_lstNewCase)
						{
							elt.Destroy();
							m_lstCase.Remove(elt);
						}
						m_lstNewCase.Clear();
					}
					return;
				}
			}
			
			i = 0;
			int j = 0;
			// Runs on press or hold. For a hit free cell, starts are tried in list order and the
			// first adjacent one takes it, so at most one cell is captured per frame. A checkpoint
			// is refused unless its number equals m_iCheckPoint.
			for (; touched == null && i < m_lstCase.Count; i++)
			{
				if (m_lstCase[i].IsRayCast(ray))
				{
					j = 0;
					for (; touched == null && j < m_lstBeginCase.Count;j++)
					{
						bool bDenied = false;
						if (m_lstCase[i].GetType() == typeof(MG3ElementCheck) && ((MG3ElementCheck)m_lstCase[i]).CheckPoint != m_iCheckPoint)
						{
							bDenied = true;
						}
						if (!bDenied && m_lstBeginCase[j].IsNeighbor(m_lstCase[i]))
						{
							m_lstBeginCase[j].AddElement(m_lstCase[i]);
							touched = m_lstCase[i];
						}
					}
				}
			}
			if (touched != null)
			{
				m_lstCase.Remove(touched);
				Singleton<SoundManager>.Instance.PlaySound("SFX_Tic", false, 0.75f);
				// The inner loop increments j once more before its condition sees touched, so j-1
				// is the accepting start: a match at j=2 leaves j at 3.
				touched.SetState(false, m_lstBeginCase[j-1].Group);
				if (touched.GetType() == typeof(MG3ElementCheck))
				{
					m_iCheckPoint++;
				}
				CheckWin();
			}
		}
	}
	
	void CheckWin()
	{
		// An empty free list means every puzzle cell has been captured. With three tabs, steps 0
		// and 1 load the tab whose id is one higher, and step 2 succeeds.
		if (m_lstCase.Count == 0)
		{
			greenLights[m_iStep].SetActive(true);
			
			Singleton<SoundManager>.Instance.PlaySound("SFX_Win", false, 0.75f);
			if (m_iStep < m_iStepCount-1)
			{
				ResetPuzzle();
				InitializePuzzle(m_iStep+1);
			}
			else
			{
				Succeed();
			}
		}
	}
	
	public override void Reset ()
	{
		base.Reset ();
		
		// Only a started minigame is torn down. m_iStep returns to 0 so the next Play loads the
		// first tab.
		if (m_bStarted)
		{
			m_bStarted = false;
			m_iStep = 0;
		
			ResetPuzzle();
		}
	}
	
	public override void Play ()
	{
		base.Play ();
		
		if (!m_bStarted)
		{
			ResetPuzzle();
			InitializePuzzle(m_iStep, "CarlosWindowPuzzle");
			m_bStarted = true;
		}
	}
	
	public override void Stop ()
	{
		base.Stop ();
	}
	
	void InitializePuzzle(int iPuzzle, string strDoc)
	{
		m_xmlDoc = Singleton<ResManager>.Instance.GetXML(strDoc);
		InitializePuzzle(iPuzzle);
	}
	
	/// <summary>
	/// Builds fresh lists without destroying old objects, so both callers run ResetPuzzle first.
	/// </summary>
	void InitializePuzzle(int iPuzzle)
	{
		AddSignal(iPuzzle.ToString());
		
		helpKeys = new string[1];
		// Tabs 6, 7 and 9 get their own help key, and every other id uses the default.
		switch (iPuzzle)
		{
		case 6:
			helpKeys[0] = "help2_0";
			break;
		case 7:
			helpKeys[0] = "help3_0";
			break;
		case 9:
			helpKeys[0] = "help4_0";
			break;
		default:
			helpKeys[0] = "help1_0";
			break;
		}
			
		
		m_HUD.UpdateHelp(helpKeys);
		
		m_bFirstKeyDown = false;
		
		m_bFinished = false;
		
		m_lstCase = new List<MG3Element>();
		m_lstNewCase = new List<MG3Element>();
		
		m_lstBeginCase = new List<MG3ElementStart>();
		
		XmlNode root = m_xmlDoc.DocumentElement;
		XmlNodeList lstNodes = root.SelectNodes("descendant::tab");
		m_iStepCount = lstNodes.Count;
		
		XmlNode node = root.SelectSingleNode("descendant::tab[@id='"+iPuzzle+"']");
		m_bIntroNeeded = node.Attributes["intro"] != null;
		m_bIntro = m_bIntroNeeded;
		
		lstNodes = node.ChildNodes;
		
		m_iStep = iPuzzle;
		m_iCheckPoint = 0;
		for (int i = 0; i < lstNodes.Count; i++)
		{
			// Grid slots are row-major with a stride of 11, so x=2, y=3 uses aGrid[25]. The
			// coordinates and the group and check attributes must parse as integers.
			int x = int.Parse(lstNodes[i].Attributes["x"].InnerText);
			int y = int.Parse(lstNodes[i].Attributes["y"].InnerText);
			
			MG3Element elt = null;
			switch (lstNodes[i].Name)
			{
			case "startPoint":
				int group = int.Parse(lstNodes[i].Attributes["group"].InnerText);
				
				elt = new MG3ElementStart(caseStart[group], aGrid[x*11+y].transform, x, y, group);
				
				m_lstBeginCase.Add(elt as MG3ElementStart);
				break;
			case "puzzlePoint":
				if (lstNodes[i].Attributes["check"] != null)
				{
					int iCheck = int.Parse(lstNodes[i].Attributes["check"].InnerText);
					elt = new MG3ElementCheck(caseCheckPoint[iCheck], aGrid[x*11+y].transform, x, y, iCheck);
				}
				else
				{
					elt = new MG3Element(casePuzzle, aGrid[x*11+y].transform, x, y);
				}
				
				m_lstCase.Add(elt);
				break;
			}
			elt.SetState(true);
		}
	}
	
	void ResetPuzzle()
	{
		if (m_lstCase != null)
		{
			foreach (MG3Element elt in m_lstCase)
			{
				elt.Destroy();
			}
			m_lstCase.Clear();
			m_lstCase = null;
		}
		if (m_lstBeginCase != null)
		{
			foreach (MG3Element beg in m_lstBeginCase)
			{
				beg.Destroy();
			}
			m_lstBeginCase.Clear();
			m_lstBeginCase = null;
		}
	}
}
