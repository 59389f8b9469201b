/*
 * A loading screen that adds nothing to its StateGraphMB base.
 */
using UnityEngine;

public class ILoading : StateGraphMB 
{
}
