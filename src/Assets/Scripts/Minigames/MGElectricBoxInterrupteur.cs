/*
 * An IsGoodAnimatedMinigame subclass that adds no code of its own.
 */
using UnityEngine;

public class MGElectricBoxInterrupteur : IsGoodAnimatedMinigame 
{
	
}
