/// <summary>
/// Succeeds as soon as every AIsGoodManager in components reports IsGood during the Play state,
/// then disables touch on all of them; pausing disables the components' own updates.
/// </summary>
public class IsGoodAnimatedMinigame : AnimatedMinigame {
	public AIsGoodManager[] components;

	public override void Pause(bool bPause) {
		base.Pause(bPause);
		foreach (AIsGoodManager component in components)
			component.enabled = !bPause;
	}

	public override void Play() {
		base.Play();
		ComponentsActivation(true);
	}

	private bool CheckComponents() {
		bool allGood = true;
		int nb = components.Length;
		for (int i = 0; allGood && (i < nb); i++) {
			allGood &= components[i].IsGood();
		}
		return allGood;
	}
	
	private void ComponentsActivation(bool activate) {
		int nb = components.Length;
		for (int i = 0; i < nb; i++) {
			components[i].SetTouchActive(activate);
		}
	}
	
	public override void Update() {
		base.Update();
		switch (m_state) {
			case MGState.Play : {
				if (CheckComponents()) {
					ComponentsActivation(false);
					Succeed();
				}
				break;
			}
		}
	}
}
