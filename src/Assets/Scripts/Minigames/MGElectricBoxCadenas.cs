/*
 * Declares a minigame with no members beyond its IsGoodAnimatedMinigame base.
 */
using UnityEngine;

public class MGElectricBoxCadenas : IsGoodAnimatedMinigame 
{
	
}
