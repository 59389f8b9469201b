/*
 * Dialog step that shows an identikit: the player builds a face from four parts, each chosen among
 * a set of characters, and the result is scored against the expected answer. As in DialogCarousel,
 * the question text may play before the portrait and the picker appear. The next step grows by one
 * for each matching part, and DialogIdentikitBilan reads that score from m_nextStep.
 */
using System.Xml;
using UnityEngine;

public class DialogIdentikit : DialogStep {
	private static readonly int NB_PERSO = 8;
	private static readonly int NB_PART = 4;
	
	internal string strPnj = string.Empty;
	internal bool bClear = false;
	internal int[] m_result;
	protected int m_nextStep;
	private DialogTXT question;
	
	private bool m_bPlayQuestion;
	private bool m_bIsAsked;
	private int[] m_perso;
	
	public DialogIdentikit(XmlNode node, Dialog dialog) : base(node, dialog) {
		strPnj = CorrespondingTable.pnj[node.Attributes["pnj"].InnerText];
		bClear = bool.Parse(node.Attributes["clearPnj"].InnerText);
			
		// The expected answer holds one integer per part, such as "2, 5, 1, 7"; each value is
		// trimmed before parsing.
		string[] strResult = node.Attributes["result"].InnerText.Split(',');
		m_result = new int[strResult.Length];
		for (int i = 0; i < strResult.Length; i++) {
			m_result[i] = int.Parse(strResult[i].Trim());
		}
		
		m_nextStep = 1;
		
		if (node.Attributes["playQuestion"] != null) {
			m_bPlayQuestion = bool.Parse(node.Attributes["playQuestion"].InnerText);
		} else {
			m_bPlayQuestion = true;
		}
		
		// perso
		int nbPerso;
		if (node.Attributes["persos"] != null) {
			string[] persos = node.Attributes["persos"].InnerText.Split(',');
			nbPerso = persos.Length;
			m_perso = new int[nbPerso];
			for (int i = 0; i < nbPerso; i++) {
				m_perso[i] = int.Parse(persos[i]);
			}
		} else {
			// Without a persos attribute, characters 0 to 7 are offered.
			nbPerso = NB_PERSO;
			m_perso = new int[nbPerso];
			for (int i = 0; i < nbPerso; i++) {
				m_perso[i] = i;
			}
		}
		
		
		for (int i = 0; i < nbPerso; i++) {
			for (int j = 0; j < NB_PART; j++) {
			 	// For each offered character c and part j, the texture "j_c" is registered:
			 	// character 3 gives 0_3, 1_3, 2_3 and 3_3, and ShowCurrentQuestion fetches them by
			 	// those short names.
			 	Singleton<ResManager>.Instance.AddTextureToBundles("Common/Standard/Identikit/" + j + "_" + m_perso[i], mDialog.Name);	
			}
		}

		foreach(XmlNode subNode in node.ChildNodes) {
			if (subNode.Name == "text") {
				question = new DialogTXT(subNode, dialog);
			}
		}
	}
	
	public override void Play(CallBackCutscene cb) {
		m_bIsFinished = false;
		
		m_bIsAsked = !m_bPlayQuestion;
		if (m_bIsAsked) {
			ShowCurrentQuestion();
		} else {
			question.Play(null);
		}
	}
	
	public override void Update() {
		if(!m_bIsAsked) {
			question.Update();
			m_bIsAsked = question.IsFinished();
			if(m_bIsAsked) {
				IDialog dialogUI = Singleton<DialogManager>.Instance.GetDialogUI();
				dialogUI.Clear();
				dialogUI.ActivatePnj(strPnj, bClear, Singleton<ResManager>.Instance.GetTexture(strPnj));
				
				ShowCurrentQuestion();
			}
		}
		else {
			IDialog dialogUI = Singleton<DialogManager>.Instance.GetDialogUI();
			int [] answer = dialogUI.UpdateIdentikit();
			// Null means the player has not validated a face yet.
			if(answer != null) {
				dialogUI.HideIdentikit();
				
				m_nextStep = 1;		
				// Starting from 1, each matching part adds one: with result 2,5,1,7 and answer
				// 2,5,0,7 there are 3 matches, so the next step is 4. The answer array must be at
				// least as long as m_result.
				for (int i = 0; i < m_result.Length; ++i) {
					if (answer[i] == m_result[i]) {
						m_nextStep ++;
					}
				}				
				
				m_bIsFinished = true;
			}
		}
	}
	
	public override int GetNextStep() {
		return m_nextStep;
	}
	
	private void ShowCurrentQuestion() {

		// Indexed by offered character, in m_perso order, then by part.
		Texture[][] textures = new Texture[m_perso.Length][];
		for (int i = 0; i < m_perso.Length; i++) {
			textures[i] = new Texture[NB_PART];
			for (int j = 0; j < NB_PART; j++) {
				textures[i][j] = Singleton<ResManager>.Instance.GetTexture(j + "_" + m_perso[i]);
			}
		}
			
		IDialog dialogUI = Singleton<DialogManager>.Instance.GetDialogUI();
		dialogUI.ShowIdentikit(question.mText, mDialog.ChapName, strPnj, textures, !m_bPlayQuestion);
	}
}
