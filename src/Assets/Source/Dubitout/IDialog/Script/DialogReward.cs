/// <summary>
/// End-of-sequence reward steps that, like the intro steps, launch a RewardManager sequence in Play
/// and finish when the OnRewardEnd callback fires. bWin is passed to the launch and also picks the
/// next step, so SetWin has to be called before Play for both to agree.
/// </summary>
public abstract class DialogReward : DialogStep
{
    protected bool bWin = true;

    public DialogReward(Dialog dialog) : base(null, dialog) { }

    public override void Play(CallBackCutscene cb)
    {
        m_bIsFinished = false;
    }
    protected void OnRewardEnd()
    {
        m_bIsFinished = true;
    }

    public void SetWin(bool b)
    {
        bWin = b;
    }

    /// <summary>
    /// bWin starts true, so unless SetWin(false) was called this returns 1; a loss returns -1.
    /// </summary>
    public override int GetNextStep()
    {
        return bWin ? 1 : -1;
    }
}

public class DebriefReward : DialogReward
{
    public DebriefReward(Dialog dialog) : base(dialog) { }

    public override void Play(CallBackCutscene cb)
    {
        base.Play(cb);
        RewardManager.Instance.LaunchDebriefReward(bWin, new RewardCallBack(OnRewardEnd));
    }
}
public class InferenceReward : DialogReward
{
    public InferenceReward(Dialog dialog) : base(dialog) { }

    public override void Play(CallBackCutscene cb)
    {
        base.Play(cb);
        RewardManager.Instance.LaunchMonologReward(bWin, new RewardCallBack(OnRewardEnd));
    }
}

public class InterrogationReward : DialogReward
{
    public InterrogationReward(Dialog dialog) : base(dialog) { }

    public override void Play(CallBackCutscene cb)
    {
        base.Play(cb);
        RewardManager.Instance.LaunchDialogReward(bWin, new RewardCallBack(OnRewardEnd));
    }
}
