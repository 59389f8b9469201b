/*
 * Turns one dialog XML element into a list of playable steps and runs them through a state
 * machine. The constructor registers a resource bundle and enters Loading, which builds the steps,
 * may wrap them with intro and reward steps, then waits for the bundle and stops. Play resets the
 * counters and enters Intro for dialogs that are not in game, or Playing directly for in-game
 * ones. Playing updates the current step each frame, and NextStep moves by the relative offset
 * that step returns, ending through the callbacks and, for dialogs that are not in game, the Extro
 * state.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

public class Dialog : StateGraph
{
    /// <summary>
    /// Called with the dialog name when it ends: straight from NextStep for in-game dialogs,
    /// otherwise when the Extro state ends.
    /// </summary>
    private CallBack m_EndCallback;
    private SuccessCallBack m_SuccedCallback;
    private SuccessCallBack m_FailedCallback;
    /// <summary>
    /// Passed to every step's Play; only the four-argument Play overload sets it, so otherwise it
    /// keeps its earlier value or null.
    /// </summary>
    private CallBackCutscene m_MessageCallBack;

    private string m_strName;

    private List<DialogStep> m_lstStep;

    private State Loading;
    private State Playing;
    private State Intro;
    private State Extro;

    private XmlNode m_rootNode;

    /// <summary>
    /// Index into m_lstStep of the step being played; m_nbFail is the running fail total handed to
    /// the success and fail callbacks.
    /// </summary>
    int m_iCurrentStep;
    int m_nbFail;

    string m_strChapter;
    bool m_bInGame;

    public Dialog(XmlNode node)
    {
        m_rootNode = node;
        // The name, ingame and chap attributes are required: a missing one throws, and bool.Parse
        // throws on anything other than true or false.
        m_strName = node.Attributes["name"].InnerText;
        m_bInGame = bool.Parse(node.Attributes["ingame"].InnerText);
        m_strChapter = node.Attributes["chap"].InnerText;

        Loading = new State(this, "Loading", new StateMethod(StateLoadingBegin), new StateMethod(StateLoadingUpdate), new StateMethod(StateLoadingEnd), null);
        Playing = new State(this, "Playing", new StateMethod(StatePlayingBegin), new StateMethod(StatePlayingUpdate), new StateMethod(StatePlayingEnd), null);
        Intro = new State(this, "Intro", new StateMethod(StateIntroBegin), new StateMethod(StateIntroUpdate), new StateMethod(StateIntroEnd), null);
        Extro = new State(this, "Extro", new StateMethod(StateExtroBegin), new StateMethod(StateExtroUpdate), new StateMethod(StateExtroEnd), null);

        // The bundle must exist before Loading builds the steps, because cutscene steps register
        // their assets under this name.
        ResManager.Instance.CreateBundle(m_strName);
        m_lstStep = new List<DialogStep>();
        ChangeState(Loading);
    }

    public string Name
    {
        get { return m_strName; }
    }

    public string ChapName
    {
        get { return m_strChapter; }
    }
    public bool InGame
    {
        get { return m_bInGame; }
    }

    /// <summary>
    /// Resetting the index and fail count lets a loaded dialog be replayed; the step list itself is
    /// not rebuilt.
    /// </summary>
    public void Play(CallBack callback, SuccessCallBack succedCallback, SuccessCallBack failedCallback)
    {
        m_EndCallback = callback;
        m_SuccedCallback = succedCallback;
        m_FailedCallback = failedCallback;
        m_iCurrentStep = 0;
        m_nbFail = 0;
        if (m_bInGame)
        {
            ChangeState(Playing);
        }
        else
        {
            ChangeState(Intro);
        }
    }

    public void Play(CallBack callback, SuccessCallBack succedCallback, SuccessCallBack failedCallback, CallBackCutscene callbackCutscene)
    {
        m_MessageCallBack = callbackCutscene;
        Play(callback, succedCallback, failedCallback);
    }

    public int GetNbFail()
    {
        return m_nbFail;
    }

    public void AddFail(int value)
    {
        m_nbFail += value;
    }
    public void Unload()
    {
        ResManager.Instance.Unload(m_strName);
    }

    /// <summary>
    /// Child element names pick the step type and unknown names are skipped; qcm, tf, car and
    /// identikit count as puzzles.
    /// </summary>
    private void StateLoadingBegin()
    {
        bool isPuzzle = false;

        foreach (XmlNode node in m_rootNode.ChildNodes)
        {
            switch (node.Name)
            {
                case "text":
                    m_lstStep.Add(new DialogTXT(node, this));
                    break;
                case "act":
                    m_lstStep.Add(new DialogCutscene(node, this));
                    break;
                case "popup":
                    m_lstStep.Add(new DialogPopup(node, this));
                    break;
                case "qcm":
                    isPuzzle = true;
                    m_lstStep.Add(new DialogQCM(node, this));
                    break;
				case "tf":
					isPuzzle = true;
					m_lstStep.Add(new DialogTrueFalse(node, this));
					break;
				case "car":
					isPuzzle = true;
					m_lstStep.Add(new DialogCarousel(node, this));
					break;
					case "identikit":
					isPuzzle = true;
					m_lstStep.Add(new DialogIdentikit(node, this));
					break;
				case "bilanidentikit":
					m_lstStep.Add(new DialogIdentikitBilan(node, this));
					break;
				case "binaryCheck" :
					m_lstStep.Add(new DialogBinaryCheck(node,this));
					break ;
            }
        }

        // An explicit rewardType wins; without it, only puzzle dialogs get a type inferred from
        // their speakers, and other dialogs get no intro or reward step.
        if (m_rootNode.Attributes["rewardType"] != null)
        {
            UpdateWithType(m_rootNode.Attributes["rewardType"].InnerText);
        }
        else if (isPuzzle)
        {
            UpdateWithType(GetRewardType());
        }

        // Loaded only after every step is built, so cutscenes added by DialogCutscene constructors
        // are part of the bundle.
        ResManager.Instance.LoadBundle(m_strName);
    }

    /// <summary>
    /// Compares the speaker prefix before the first underscore across steps whose exact type is
    /// DialogTXT. For example, a_1 then a_2 gives Inference, while a_1 then b_1 returns
    /// Interrogation at the first mismatch.
    /// </summary>
    private string GetRewardType()
    {
        string pnj = string.Empty;
        foreach (DialogStep step in m_lstStep)
        {
            if (step.GetType() == typeof(DialogTXT))
            {
                if (pnj == string.Empty)
                {
                    pnj = ((DialogTXT)step).GetPnj().Split('_')[0];
                }
                else if (pnj != ((DialogTXT)step).GetPnj().Split('_')[0])
                {
                    return "Interrogation";
                }
            }
        }
        return "Inference";
    }

    /// <summary>
    /// Inserting at index 0 shifts every step by one, which works because steps move by relative
    /// offsets; unknown type strings add nothing.
    /// </summary>
    private void UpdateWithType(string strType)
    {
        switch (strType)
        {
            case "Bilan":
                m_lstStep.Add(new DebriefReward(this));
                break;
            case "Inference":
                m_lstStep.Insert(0, new InferenceIntro(this));
                m_lstStep.Add(new InferenceReward(this));
                break;
            case "Interrogation":
                m_lstStep.Insert(0, new InterrogationIntro(this));
                m_lstStep.Add(new InterrogationReward(this));
                break;
        }
    }

    /// <summary>
    /// Stopping here is what DialogManager.IsDialogLoaded reports as loaded.
    /// </summary>
    private void StateLoadingUpdate()
    {
        if (ResManager.Instance.IsLoaded(m_strName))
        {
            StopState();
        }
    }

    private void StateLoadingEnd()
    {

    }

    private void StateIntroBegin()
    {
        DialogManager.Instance.LaunchIntro();
    }

    private void StateIntroUpdate()
    {
        if (!DialogManager.Instance.IsInIntro())
        {
            ChangeState(Playing);
        }
    }

    private void StateIntroEnd()
    {

    }

    private void StateExtroBegin()
    {
        DialogManager.Instance.LaunchExtro();
    }

    private void StateExtroUpdate()
    {
        if (!DialogManager.Instance.IsInExtro())
        {
            StopState();
        }
    }
    /// <summary>
    /// For dialogs that are not in game, the end callback waits until the extro has finished.
    /// </summary>
    private void StateExtroEnd()
    {
        m_EndCallback(m_strName);
    }

    private void StatePlayingBegin()
    {
        DialogManager.Instance.GetDialogUI().SetActive(true);
        DialogManager.Instance.GetDialogUI().Reset();
        LaunchStep();
    }

    /// <summary>
    /// Updated each frame; a finished step hands over to NextStep.
    /// </summary>
    private void StatePlayingUpdate()
    {
        DialogStep step = m_lstStep[m_iCurrentStep];
        step.Update();
        if (step.IsFinished())
        {
            NextStep();
        }
    }
    private void StatePlayingEnd()
    {

    }

    private void LaunchStep()
    {
        m_lstStep[m_iCurrentStep].Play(m_MessageCallBack);
    }

    /// <summary>
    /// GetNextStep is a relative offset, and a negative one means failure. For example, with 5
    /// steps at index 2, offset 1 plays index 3, offset 3 reaches 5 and ends as a success, and
    /// offset -1 ends as a failure.
    /// </summary>
    private void NextStep()
    {
        DialogManager.Instance.GetDialogUI().Clear();
        int iNext = m_lstStep[m_iCurrentStep].GetNextStep();
        m_iCurrentStep += iNext;
        if (iNext < 0 || m_iCurrentStep >= m_lstStep.Count)
        {
            DialogManager.Instance.GetDialogUI().Reset();
            // In-game dialogs stop straight away with no success or fail callback and no extro.
            if (m_bInGame)
            {
                StopState();
                m_EndCallback(m_strName);
            }
            else
            {
                if (iNext > 0 && m_SuccedCallback != null)
                {
                    m_SuccedCallback(m_strName, m_nbFail);
                }
                if (iNext < 0 && m_FailedCallback != null)
                {
                    m_FailedCallback(m_strName, m_nbFail);
                }
                // On failure, when the index has landed more than two steps before the end and the
                // list ends with a reward, play that reward as a loss instead of going to the
                // extro. For example, with 6 steps, index 3 and offset -1 give 2, which is below
                // 4, so the index jumps to 5.
                if (iNext < 0 && m_iCurrentStep < m_lstStep.Count - 2 && NeedReward())
                {
                    // The cast relies on the last step being one of the reward types that
                    // NeedReward checks.
                    m_iCurrentStep = m_lstStep.Count - 1;
                    ((DialogReward)m_lstStep[m_iCurrentStep]).SetWin(false);
                    m_lstStep[m_iCurrentStep].Play(m_MessageCallBack);
                }
                else
                {
                    ChangeState(Extro);
                }
            }

        }
        else
        {
            // Reaching the last step normally marks the reward as a win; an offset of 0 replays
            // the same step.
            if (m_iCurrentStep == m_lstStep.Count - 1 && NeedReward())
            {
                ((DialogReward)m_lstStep[m_iCurrentStep]).SetWin(true);
                DialogManager.Instance.GetDialogUI().Reset();
            }
            m_lstStep[m_iCurrentStep].Play(m_MessageCallBack);
        }
    }

    /// <summary>
    /// Only these exact types count; a subclass of them would not match.
    /// </summary>
    private bool NeedReward()
    {
        return m_lstStep[m_lstStep.Count - 1].GetType() == typeof(DebriefReward)
            || m_lstStep[m_lstStep.Count - 1].GetType() == typeof(InferenceReward)
            || m_lstStep[m_lstStep.Count - 1].GetType() == typeof(InterrogationReward);
    }
}
