/*
 * Holds two static lookup tables used when dialog XML is parsed. pnj turns a
 * character-and-expression key into the name of a portrait image, so many expressions share one
 * image. state maps expression names to "Normal". The shown callers read pnj through the indexer,
 * so a key missing here throws KeyNotFoundException during parsing.
 */
using UnityEngine;
using System.Collections.Generic;

public class CorrespondingTable {
	/// <summary>
	/// Example: "Red_Thinking" resolves to "Red_Attentif", which DialogCarousel and DialogIdentikit
	/// then pass to ResManager.GetTexture as the portrait name. Most expressions without a portrait
	/// of their own fall back to the character's neutral one, and every commentator and journalist
	/// key resolves to "Radio". Keys are case-sensitive, because the dictionary uses the default
	/// string comparer.
	/// </summary>
	static public Dictionary<string, string> pnj = new Dictionary<string, string>() 
    {
		{"Red_Neutral", "Red_Neutral"},
		{"Red_Ironical", "Red_Neutral"},
		{"Red_Ironic", "Red_Neutral"},
		{"Red_Ask", "Red_Neutral"},
		{"Red_Thinking", "Red_Attentif"},
		{"Red_Confused", "Red_Neutral"},
		{"Red_Surprised", "Red_Neutral"},
		{"Red_Blase", "Red_Attentif"},
		{"Red_Suspicious", "Red_Attentif"},
		{"Red_Angry", "Red_Colere"},
		
		{"Robert_Neutral", "Robert_Neutral"},
		{"Robert_Confused", "Robert_Confus"},
		{"Robert_Surprised", "Robert_Neutral"},
		{"Robert_Laugh", "Robert_Neutral"},
		{"Robert_Smile", "Robert_Neutral"},
		{"Robert_Angry", "Robert_Neutral"},
		{"Robert_Blase", "Robert_Neutral"},
		
    	{"Theresa_Neutral", "Theresa_Neutral"},
    	{"Theresa_Ironic", "Theresa_Neutral"},
		{"Theresa_Angry", "Theresa_Angry"},
		{"Theresa_Cynical", "Theresa_Neutral"},
		
		{"Sonia_Neutral", "Sonia_Neutral"},
		{"Sonia_Angry", "Sonia_Angry"},
		{"Sonia_Cynic", "Sonia_Neutral"},
		{"Sonia_Surprised", "Sonia_Neutral"},
		{"Sonia_Afraid", "Sonia_Neutral"},
		{"Sonia_Ironic", "Sonia_Neutral"},
		{"Sonia_Smile", "Sonia_Neutral"},
		
		{"Raoul_Neutral", "Raoul_Neutral"},
		{"Raoul_Laugh", "Raoul_Neutral"},
		{"Raoul_Surprised", "Raoul_Hallu"},
		{"Raoul_Afraid", "Raoul_Neutral"},
		{"Raoul_Confused", "Raoul_Hallu"},
		
		{"Carlos_GunNeutral" , "Carlos_Neutral"},
		{"Carlos_GunIronic" , "Carlos_Neutral"},
		{"Carlos_GunSuspicious" , "Carlos_Neutral"},
		{"Carlos_GunLaugh" , "Carlos_Neutral"},
				
		{"Carlos_Neutral", "Carlos_Neutral"},
		{"Carlos_Angry", "Carlos_Neutral"},
		{"Carlos_Laugh", "Carlos_Neutral"},
		{"Carlos_Ironic", "Carlos_Neutral"},
		{"Carlos_Surprised", "Carlos_Neutral"},
		{"Carlos_Confused", "Carlos_Neutral"},
		
		{"Telephone", "Telephone"},
		
		{"Tutorial", "Tutorial"},
		
		{"Doorkeeper", "Doorkeeper"},	
		{"Doorkeeper_Neutral", "Doorkeeper"},
		
		{"Radio", "Radio"},	
		{"Commentator_Thinking", "Radio"},
		{"Commentator_Neutral", "Radio"},
		{"Commentator_Blase", "Radio"},	
		{"Journalist_Neutral", "Radio"},
		{"Journalist_Surprised", "Radio"},
		{"Journalist_Blase", "Radio"},
		{"Journalist_BlasÃ©", "Radio"},
		{"Journalist_Smile", "Radio"}
	};
	
	/// <summary>
	/// All four keys map to "Normal".
	/// </summary>
	static public Dictionary<string, string> state = new Dictionary<string, string>() {
		{"Neutral", "Normal"},
		{"Normal", "Normal"},
		{"Thinking", "Normal"},
		{"GunNeutral", "Normal"}
	};
}
