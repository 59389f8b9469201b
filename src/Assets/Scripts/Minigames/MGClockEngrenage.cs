/*
 * A minigame that takes all its behavior from IsGoodAnimatedMinigame.
 */
using UnityEngine;

public class MGClockEngrenage : IsGoodAnimatedMinigame
{
	
}
