/// <summary>
/// Intro steps that hand control to RewardManager: Play clears the finished flag and launches an
/// intro, and the step finishes only when RewardManager invokes OnRewardEnd. InferenceIntro
/// launches the monolog intro and InterrogationIntro the dialog intro; both always return 1 as the
/// next step.
/// </summary>
public abstract class DialogIntro : DialogStep
{
    public DialogIntro(Dialog dialog) : base(null, dialog) { }

    public override void Play(CallBackCutscene cb)
    {
        m_bIsFinished = false;
    }
    protected void OnRewardEnd()
    {
        m_bIsFinished = true;
    }
    public override int GetNextStep()
    {
        return 1;
    }
}

public class InferenceIntro : DialogIntro
{
    public InferenceIntro(Dialog dialog) : base(dialog) { }

    public override void Play(CallBackCutscene cb)
    {
        base.Play(cb);
        RewardManager.Instance.LaunchMonologIntro(new RewardCallBack(OnRewardEnd));
    }
}

public class InterrogationIntro : DialogIntro
{
    public InterrogationIntro(Dialog dialog) : base(dialog) { }

    public override void Play(CallBackCutscene cb)
    {
        base.Play(cb);
        RewardManager.Instance.LaunchDialogIntro(new RewardCallBack(OnRewardEnd));
    }
}
