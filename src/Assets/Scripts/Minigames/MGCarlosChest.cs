/*
 * A minigame that adds nothing to its Minigame base.
 */
using UnityEngine;

public class MGCarlosChest : Minigame 
{
	
}
