using UnityEngine;
using System.Collections.Generic;
using System.Xml;
using System.IO;

/// <summary>
/// STRUCT : Coordonnee
/// Represente une coordonnee en 2D
/// </summary>
public struct sMG4Position
{
	public int X;
	public int Y;
}

/// <summary>
/// ENUM : EMG4Direction
/// Represente une direction en 2D
/// </summary>
public enum EMG4Direction
{
	/// <summary>
	/// Opposite directions are negatives of each other, so multiplying by -1 reverses a direction.
	/// AddStep relies on this.
	/// </summary>
	NULL		= 0,
	UP 			= 1,
	DOWN 		= -1,
	RIGHT 		= 2,
	LEFT 		= -2
}


/// <summary>
/// CLASS : MG4Path
/// Representation d'une des pair de chemin lumineux
/// </summary>
public class MG4Path
{
	private MG4Element 			m_P1; 			// pemiere case du chemin lumineux
	private MG4Element 			m_P2; 			// deuxième case du chemin lumineux
	
	private List<MG4Element>	m_lstStep;		// liste des cases utilisées pour faire le chemin
	
	private Color 				m_Color;		// couleur du chemin
	
	private bool 				m_bComplete;	// le chemin est-t-il terminé ?
	
	
	/// <summary>
	/// Initializes a new instance of the <see cref="MG4Path"/> class.
	/// </summary>
	/// <param name='c'>
	/// C la couleur du chemin lumineux actuel.
	/// </param>
	/// <param name='p1'>
	/// Le premier element de path
	/// </param>
	/// <param name='p2'>
	/// Le deuxieme element de path.
	/// </param>
	public MG4Path(Color c, MG4Element p1, MG4Element p2)
	{
		m_Color = c;
		m_P1 = p1;
		m_P2 = p2;

		// Both ends are marked type 1 and registered on this path before any step exists.
		m_P1.SetType(1);
		m_P2.SetType(1);
		m_P1.AddToPath(this);
		m_P2.AddToPath(this);
		
		m_lstStep = new List<MG4Element>();
	}
	
	public Color PathColor { get { return m_Color; } }	// acceseur sur la couleur de path
	public int Count { get { return m_lstStep.Count; } }//acceseur sur la taille du chemin lumineux
	
	/// <summary>
	/// Determines whether this instance is end the specified e.
	/// </summary>
	/// <returns>
	/// <c>true</c> if this instance is end the specified e; otherwise, <c>false</c>.
	/// </returns>
	/// <param name='e'>
	/// ell représente une extremité du chemin lumineux
	/// </param>
	public bool IsEnd(MG4Element e)
	{
		// && binds tighter than ||. This is true only for an endpoint that is not the first step,
		// i.e. the end the trace did not start from.
		return (e == m_P1 && m_lstStep.Count > 0 && m_lstStep[0] != e || e == m_P2 && m_lstStep.Count > 0 && m_lstStep[0] != e);
	}
	
	/// <summary>
	/// Determines whether this instance is ray cast the specified ray.
	/// </summary>
	/// <returns>
	/// <c>true</c> if this instance is ray cast the specified ray; otherwise, <c>false</c>.
	/// </returns>
	/// <param name='ray'>
	/// Le rayon ayant pour origine la souris
	/// </param>
	public MG4Element IsRayCast(Ray ray)
	{
		// Endpoints are tested before the steps, so a hit on an endpoint always returns the
		// endpoint.
		if(m_P1.IsRayCast(ray))
			return m_P1;
		if(m_P2.IsRayCast(ray))
			return m_P2;
		foreach(MG4Element elt in m_lstStep)	
			if(elt.IsRayCast(ray))
				return elt;
		return null;
	}
	
	/// <summary>
	/// Reset path à l'etat precedent
	/// </summary>
	/// <param name='elt'>
	/// Elt.
	/// </param>
	/// <param name='strict'>
	/// Si <c>true</c> strict.
	/// </param>
	public void Reset(MG4Element elt, bool strict = false)
	{
		// Touching an endpoint discards the whole trace and restarts it with that endpoint as the
		// only step.
		if(elt == m_P1 || elt == m_P2)
		{
			if(m_lstStep != null)
			{
				Singleton<SoundManager>.Instance.PlaySound("Block_Light_Off",false,0.5f);
				
				foreach(MG4Element step in m_lstStep)
					step.Reset(true, false);
				m_lstStep.Clear();
				
			}
			m_lstStep.Add(elt);
			elt.SetColor(m_Color);
			m_bComplete = false;
		}
		else if(m_lstStep != null && m_lstStep.Count > 0)
		{
			// Searches for elt among the steps; if it is absent, nothing changes. Setting i to
			// int.MaxValue exits after the first match.
			int i = 0;
			do
			{
				if(m_lstStep[i] == elt)
				{
					if(i+1 < m_lstStep.Count)
					{
						Singleton<SoundManager>.Instance.PlaySound("Block_Light_Off",false,0.5f);
					}
					for(int j = i+1; j < m_lstStep.Count;j++)
						m_lstStep[j].Reset(true, false);
					// strict also drops elt itself; otherwise elt stays as the new last step.
					// Example: with steps A,B,C,D and elt B, strict keeps A and non-strict keeps
					// A,B.
					if(strict)
					{
						m_lstStep[i].Reset(true, false);
						if(i-1 >= 0)
							m_lstStep[i - 1].Reset(false, false);
						m_lstStep.RemoveRange(i, m_lstStep.Count - i);
					}
					else
					{
						m_lstStep[i].Reset(false, false);
						m_lstStep.RemoveRange(i+1, m_lstStep.Count - i - 1);
					}
					m_bComplete = false;
					i = int.MaxValue;
				}
				else
					++i;
			}while(i < m_lstStep.Count);
		}
	}
	
	/// <summary>
	/// Adds a step.
	/// </summary>
	/// <returns>
	/// <c>true</c>, if step was added, <c>false</c> otherwise.
	/// </returns>
	/// <param name='elt'>
	/// Elt l'element à ajouter au chemin lumineux
	/// </param>
	/// <param name='dir'>
	/// Dir direction de l'element précédent
	/// </param>
	public bool AddStep(MG4Element elt, EMG4Direction dir)
	{
		// Needs at least one step, which Reset on an endpoint provides. Example: dir RIGHT (2)
		// sets the out side of the previous step, and IN on elt becomes LEFT (-2).
		if(!m_bComplete && elt.AddToPath(this))
		{
			m_lstStep[m_lstStep.Count - 1].SetOut(dir);
			m_lstStep[m_lstStep.Count - 1].SetColor(m_Color);
			elt.SetIn((EMG4Direction)((int)dir * -1));
			m_lstStep.Add(elt);
			
			// The path is complete once both endpoints are among the steps; no further step is
			// accepted after that.
			if(m_lstStep.Contains(m_P1) && m_lstStep.Contains(m_P2))
			{
				m_bComplete = true;
			}
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Begins with.
	/// </summary>
	/// <returns>
	/// <c>true</c>, si un chemin commence avec les element, sinon <c>false</c>.
	/// </returns>
	/// <param name='elt'>
	/// Elt, l'element à tester
	/// </param>
	public bool BeginWith(MG4Element elt)
	{
		return elt == m_P1 || elt == m_P2;
	}
	
	/// <summary>
	/// Determines whether this instance is complete.
	/// </summary>
	/// <returns>
	/// <c>true</c> si le chemin est terminé; otherwise, <c>false</c>.
	/// </returns>
	public bool IsComplete()
	{
		return m_bComplete;
	}
	
	/// <summary>
	/// Resets all path.
	/// </summary>
	public void ResetAll()
	{
		foreach(MG4Element step in m_lstStep)
			step.Reset(true,true);
		m_P1.Reset(true, true);
		m_P2.Reset(true, true);
	}
}

/// <summary>
/// CLASS : MG4Vigirama
/// Class du minijeu appelée par les stages
/// </summary>
public class MGVigirama : AnimatedMinigame
{
	/// <summary>
	/// Cases is read in row-major order with this width: index z maps to X = z % 7, Y = z / 7, so z
	/// = 10 gives (3, 1).
	/// </summary>
	static readonly int 					m_iBoardSize = 7; 						// taille de la grille
	static readonly EMG4Direction [] 		m_directionToCheck = {EMG4Direction.UP,EMG4Direction.DOWN,EMG4Direction.RIGHT,EMG4Direction.LEFT};//direction possible
	
	private List<MG4Path> 					m_lstPath;								// liste des chemin lumineux
	private List<MG4Element> 				m_Board;								// liste des elements (case de la grille)
	
	public Collider [] 						Cases;									// les collider sur les cases de la grille
	public GameObject [] 					Bases;									// les fond de cases (pool)
	/// <summary>
	/// Level ids in the XML are 1-based.
	/// </summary>
	private int 							m_iCurrentID = 1;						// ID du niveaux actuel
	private int 							m_iTotalID;								// le nombre total de niveaux
	private string							xmlDoc;									// l'xml des originnes/destination des chemins lumineux
	
	private bool 							m_bWin;									// victoire ?
	private bool 							m_bStarted;								// démarré ?
	
	private bool 							m_bMouseDown;							// si le touch / click est enfoncée
	
	private MG4Element 						m_currentElement;						// l'element actuellement pointé
	private int 							m_iCurrentPath;							// index du chemin actuellement tracé
	
	
	/// <summary>
	/// Play ce minigame.
	/// </summary>
	public override void Play() 
	{
		base.Play();
		StartGame();
		m_bStarted = true;
	}
	
	/// <summary>
	/// Starts the game.
	/// </summary>
	public void StartGame()
	{
		// m_iTotalID is 0 before the first InitializePuzzle, so the first call always starts at
		// level 1.
		if(m_iCurrentID > m_iTotalID) m_iCurrentID = 1;
		ResetPuzzle();
		InitializePuzzle();       
	}

	/// <summary>
	/// Resets the puzzle.
	/// Remet le puzzle à zero
	/// </summary>
	private void ResetPuzzle()
	{		
		// Null before the first InitializePuzzle.
		if(m_lstPath == null)
			return;
		
		for(int i = 0; i < m_lstPath.Count;i++)
			m_lstPath[i].ResetAll();
		m_lstPath.Clear();
    }
	
	/// <summary>
	/// Gets the color.
	/// </summary>
	/// <returns>
	/// The color correspondant à la chaine de carateres
	/// </returns>
	/// <param name='color'>
	/// Color la chaine de carateres
	/// </param>
	private Color GetColor(string color)
	{
		switch(color)
		{
		case "Blue":
			return new Color(36/255.0f,177/255.0f,218/255.0f,1);
		case "Red":
			return new Color(177/255.0f,33/255.0f,23/255.0f,1);
		case "Yellow":
			return new Color(245/255.0f,208/255.0f,40/255.0f,1);
		case "Cyan":
			return new Color(0.0f,1.0f,1.0f,1);
		case "Green":
			return new Color(46/255.0f,231/255.0f,70/255.0f,1);
		case "White":
			return Color.white;
		case "Magenta":
			return new Color(0xB5/255.0f,0x43/255.0f,0x88/255.0f,1);
		case "Grey":
			return new Color(166/255.0f,173/255.0f,179/255.0f,1);
		// Unknown names fall back to white.
		default:
			return new Color(255/255.0f,255/255.0f,255/255.0f,1);
		}	
	}
	
	/// <summary>
	/// Initialises this minigame.
	/// </summary>
	private void InitializePuzzle() 
	{
		m_lstPath = new List<MG4Path>();
		
		XmlDocument xmlDonne = Singleton<ResManager>.Instance.GetXML("VigiramaPuzzle");
		
		XmlNode root = xmlDonne.DocumentElement;
		XmlNodeList lstLevel;
		
		// Every tab element counts as a level. Exactly one must carry the current id, or
		// lstLevel[0] is null.
		lstLevel = root.SelectNodes("descendant::tab");
		m_iTotalID = lstLevel.Count;
		lstLevel = root.SelectNodes("descendant::tab[@id='" + m_iCurrentID.ToString()+ "']");
		lstLevel = lstLevel[0].ChildNodes;	
		
		// The board is rebuilt from the colliders for every level, so each level starts from new
		// elements.
		m_Board = new List<MG4Element>();
		int z = 0;		
		foreach(Collider col in Cases)
		{
			m_Board.Add(new MG4Element(Bases, col, z%m_iBoardSize ,Mathf.FloorToInt(z/(float)m_iBoardSize)));
			z++;
	
		}
		
		for(int i = 0; i < lstLevel.Count; i++)
		{
			// The cell index is X + 7 * Y, e.g. start (2, 3) is element 23.
			MG4Element p1 = m_Board[int.Parse(lstLevel[i].Attributes["startCaseXPos"].InnerText)+m_iBoardSize * int.Parse(lstLevel[i].Attributes["startCaseYPos"].InnerText)];
			MG4Element p2 = m_Board[int.Parse(lstLevel[i].Attributes["endCaseXPos"].InnerText)+m_iBoardSize * int.Parse(lstLevel[i].Attributes["endCaseYPos"].InnerText)];
			// Path holds the 1-based position of this pair in m_lstPath.
			p1.Path = m_lstPath.Count+1;
			p2.Path = m_lstPath.Count+1;
			m_lstPath.Add(new MG4Path(GetColor(lstLevel[i].Attributes["name"].InnerText),p1,p2));
		}
		
		m_bWin = false;
	}

	/// <summary>
	/// Determines whether this chemin or element is type 1 . les chemin lumineux ne peuvent
	/// se croiser avec les cases de type 1 (extremité du chemin lumineux)
	/// </summary>
	/// <returns>
	/// <c>true</c> si le chemin est de type 1 sinon <c>false</c>.
	/// </returns>
	/// <param name='iPath'>
	/// index du chemin à tester
	/// </param>
	/// <param name='elt'>
	/// l'element à tester
	/// </param>
	private bool IsType1(int iPath, MG4Element elt)
	{
		// Another path's endpoint blocks the trace; the current path's own endpoints do not.
		for (int i = 0; i < m_lstPath.Count; i++)
			if(i != iPath && m_lstPath[i].BeginWith(elt))
				return true;
		return false;
	}
	
	/// <summary>
	/// Update called once per frame.
	/// </summary>
	public override void Update() 
	{
		base.Update();
		
		if (!m_bStarted || m_bPause) return;
		
		if(m_bFinished)
			return;

		// The level counter advances before the signal, so clearing level 1 sends "level2". Past
		// the last level the game finishes instead of loading another puzzle.
		if(m_bWin)
		{
			m_bMouseDown = false;
			ResetPuzzle();
			m_iCurrentID++;
			AddSignal("level"+m_iCurrentID);
			if(m_iCurrentID > m_iTotalID)
				m_bFinished = true;
			else
				InitializePuzzle();
			return;
		}
		
		if(m_bMouseDown)
		{
			if (Input.GetMouseButtonUp(0))
			{
				m_currentElement = null;
				m_iCurrentPath = 0;
				m_bMouseDown = false;
				return;
			}
			
			Ray ray = usrCamera.ScreenPointToRay(Input.mousePosition);
			MG4Element elt;

			int index = -1;
			// Only the four cells next to the current one are tried, in UP, DOWN, RIGHT, LEFT
			// order. A drag therefore advances at most one cell per frame, and the first neighbour
			// hit wins.
			foreach(EMG4Direction dir in m_directionToCheck)
			{
				if((index = GetIndexWithDirection(m_currentElement, dir)) >= 0)
				{
					elt = m_Board[index];
					if(!IsType1(m_iCurrentPath, elt) && elt.IsRayCast(ray) && !m_lstPath[m_iCurrentPath].IsComplete())
					{
						bool result = m_lstPath[m_iCurrentPath].AddStep(elt, dir);
						bool isResult = m_lstPath[m_iCurrentPath].IsComplete();
						if (isResult)
						{
							Singleton<SoundManager>.Instance.PlaySound("Block_Light_Ok",false,0.35f);
						}
						else if(result)
						{
							Singleton<SoundManager>.Instance.PlaySound("Block_Light_On",false,0.4f);
						}
						else
						{
							Singleton<SoundManager>.Instance.PlaySound("Block_Light_Off",false,0.4f);
						}
						
						m_currentElement = elt;
						if(IsWin())
							m_bWin = true;
						return;
					}
				}
			}
		}
		else 
		{
			// A press picks the first path whose endpoint or step is under the pointer and cuts
			// its trace back to that cell.
			if (Input.GetMouseButtonDown(0))
			{
				Ray ray = usrCamera.ScreenPointToRay(Input.mousePosition);
				int i = 0;
				foreach(MG4Path path in m_lstPath)
				{
					m_currentElement = path.IsRayCast(ray);
					if(m_currentElement != null)
					{
						path.Reset(m_currentElement, false);
						m_iCurrentPath = i;
						m_bMouseDown = true;
						return;
					}
					++i;
				}
			}
		}
	}
	
	/// <summary>
	/// Determines whether this instance is win.
	/// </summary>
	/// <returns>
	/// <c>true</c> if this instance is win; otherwise, <c>false</c>.
	/// </returns>
	private bool IsWin()
	{
		int iTotalCase = 0;
		foreach(MG4Path path in m_lstPath)
		{
			
			if(!path.IsComplete())
				return false;
			iTotalCase += path.Count;
		}
		
		// A win needs every path complete and the step counts to add up to all 49 cells, so the
		// whole board must be covered.
		return iTotalCase == m_iBoardSize * m_iBoardSize;
	}
	
	/// <summary>
	/// Gets the index with direction.
	/// Recupere l'index de l'element dont l'index est egal à l'index de element + direction
	/// </summary>
	/// <returns>
	/// L'index de l'element dont l'index est egal à l'index de element + direction ou -1
	/// </returns>
	/// <param name='elt'>
	/// Elt l'element.
	/// </param>
	/// <param name='dir'>
	/// Dir la direction.
	/// </param>
	private int GetIndexWithDirection(MG4Element elt, EMG4Direction dir)
	{
		// Y grows downward, so UP subtracts a row. Edges return -1, e.g. X = 6 with RIGHT. X = 3,
		// Y = 2 with UP gives 10. NULL also gives -1.
		switch(dir)
		{
		case EMG4Direction.UP:
			if(elt.Y == 0)
				return -1;
			return elt.X + (elt.Y-1) * m_iBoardSize;
		case EMG4Direction.DOWN:
			if(elt.Y == m_iBoardSize - 1)
				return -1;
			return elt.X + (elt.Y+1) * m_iBoardSize;
		case EMG4Direction.RIGHT:
			if(elt.X == m_iBoardSize - 1)
				return -1;
			return elt.X + 1 + (elt.Y) * m_iBoardSize;
		case EMG4Direction.LEFT:
			if(elt.X == 0)
				return -1;
			return elt.X - 1 + (elt.Y) * m_iBoardSize;
		}
		return -1;
	}
}
