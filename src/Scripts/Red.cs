using UnityEngine;

// Le point de départ du jeu : il crée les sessions, les fait tourner à chaque frame et passe du menu au jeu et retour
public class Red : MonoBehaviour
{
	// Vrai quand le jeu fait tourner les niveaux (faux quand un niveau est ouvert seul)
	public static bool gameRunning = false;
	
	private MenuSession m_MenuSession = null;
	private GameSession m_GameSession = null;
	
	void Awake()
	{
		gameRunning = true;
	}
	
	void Start()
	{
		Singleton<LoadingManager>.Instance.Load();
		Singleton<PopupManager>.Instance.Load();
		Texture2D texBlack = new Texture2D(1, 1);
		texBlack.SetPixel(0, 0, Color.black);
		texBlack.Apply();
		Singleton<FadeManager>.Instance.Initialize(texBlack);
		// Les polices et les textes du chapitre
		gameObject.AddComponent<Managers>();
		LaunchMenu();
	}
	
	void Update()
	{
		Singleton<ResManager>.Instance.Update();
		Singleton<SoundManager>.Instance.Update();
		Singleton<PopupManager>.Instance.Update();
		
		if (m_MenuSession != null)
		{
			m_MenuSession.Update();
			// Un emplacement de sauvegarde a été choisi
			if (m_MenuSession.IsUnloaded())
			{
				m_MenuSession = null;
				m_GameSession = new GameSession();
				m_GameSession.Launch();
			}
		}
		else if (m_GameSession != null)
		{
			m_GameSession.Update();
			// Quitter, fin de la démo ou fin du générique
			if (m_GameSession.IsStopped())
			{
				m_GameSession = null;
				LaunchMenu();
			}
		}
	}
	
	void OnGUI()
	{
		if (m_MenuSession != null)
			m_MenuSession.OnGUI();
		if (m_GameSession != null)
			m_GameSession.OnGUI();
		Singleton<PopupManager>.Instance.OnGUI();
		Singleton<FadeManager>.Instance.OnGUI();
	}
	
	private void LaunchMenu()
	{
		m_MenuSession = new MenuSession();
		m_MenuSession.Load();
	}
}
