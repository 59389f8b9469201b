/*
 * Credits stage for phase P4: it uses the Credits level and adds nothing to the base Play.
 */
using UnityEngine;

public class Stage_Credits_P4 : Stage
{
	public static string	LEVEL_NAME	= "Credits";
	public static string	PHASE		= "P4";
	public static string	NAME		= PHASE + "_" + LEVEL_NAME;

	public Stage_Credits_P4( GameSession game )
		: base( game )
	{
		m_strName	= NAME;
		m_strLevel	= Stage_Credits_P4.LEVEL_NAME;
	}

	public override void	Play()
	{
		base.Play();
	}
}
