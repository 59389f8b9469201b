/*
 * Keeps localized text dictionaries in two levels, keyed by base name and then dictionary name,
 * with FileDictionary values that GetText queries by UID. Load builds FileDictionary objects from
 * Resources paths of the form base/language/Dictionary/name, using LangManager's current language.
 * Add takes ready-made dictionaries from ResManager instead. Unload and Remove drop entries, and
 * Unload also asks Unity to free unused assets.
 */
using System.Collections.Generic;
using UnityEngine;

public class TextManager : Singleton<TextManager>
{
	#region Variables
	
#pragma warning disable 414 // The private field is assigned but its value is never used.

	Dictionary<string, Dictionary<string, FileDictionary>> 		m_Dictionary = new Dictionary<string, Dictionary<string, FileDictionary>>();
	/// <summary>
	/// Registers the shared dictionary under base "Common" and name "Dictionary".
	/// </summary>
	public void Load()
	{
		if (!m_Dictionary.ContainsKey("Common"))
			m_Dictionary.Add("Common", new Dictionary<string, FileDictionary>());
		
		if (!m_Dictionary["Common"].ContainsKey("Dictionary"))
			m_Dictionary["Common"].Add("Dictionary", new FileDictionary("Common/" + LangManager.Instance.GetLang() + "/Dictionary/Dictionary"));
	}
	public void Unload()
	{
		m_Dictionary.Clear();
		m_Dictionary = null;
	}
	public void Load(string strBase, string strDictionnary = "")
	{
		if (!m_Dictionary.ContainsKey(strBase))
			m_Dictionary.Add(strBase, new Dictionary<string, FileDictionary>());
		
		// An empty name loads every TextAsset in the folder, keyed by asset name. Names already
		// present are kept, so a later call does not replace them with another language's text.
		if (strDictionnary == string.Empty)
		{
			Object[] obj = Resources.LoadAll(strBase + "/" + LangManager.Instance.GetLang() + "/Dictionary", typeof(TextAsset));
			foreach (Object o in obj)
			{
				if (!m_Dictionary[strBase].ContainsKey(o.name))
				{
					m_Dictionary[strBase].Add(o.name, new FileDictionary((TextAsset)o));
				}
			}
		}
		else if (!m_Dictionary[strBase].ContainsKey(strDictionnary))
		{
			m_Dictionary[strBase].Add(strDictionnary, new FileDictionary(strBase + "/" + LangManager.Instance.GetLang() + "/Dictionary/" + strDictionnary));
		}
	}
	public void Unload(string strBase, string strDictionnary = "")
	{
		if (!m_Dictionary.ContainsKey(strBase))
			return;
		
		if (strDictionnary == string.Empty)
		{
			// Clears the base's dictionaries but keeps the base key.
			m_Dictionary[strBase].Clear();
		}
		else
		{
			if (!m_Dictionary[strBase].ContainsKey(strDictionnary))
				return;
			
			m_Dictionary[strBase].Remove(strDictionnary);
		}
		
		// Frees TextAssets that are no longer referenced once their dictionaries are dropped.
		Resources.UnloadUnusedAssets();
	}
	public void Add(string strBase, string strDictionnary = "")
	{
		Debug.Log("add base " + (strBase + " " + strDictionnary));
		if (!m_Dictionary.ContainsKey(strBase))
			m_Dictionary.Add(strBase, new Dictionary<string, FileDictionary>());
		
		if (strDictionnary == string.Empty)
		{
			List<FileDictionary> lstFile = new List<FileDictionary>(ResManager.Instance.GetDictionnaries(strBase));
			
			foreach (FileDictionary iFile in lstFile)
			{
				Debug.Log("add dict " + iFile.Name);
				if (!m_Dictionary[strBase].ContainsKey(iFile.Name))
				{
					m_Dictionary[strBase].Add(iFile.Name, iFile);
				}
			}
		}
		else if (!m_Dictionary[strBase].ContainsKey(strDictionnary))
		{
			m_Dictionary[strBase].Add(strDictionnary, ResManager.Instance.GetDictionnary(strBase, strDictionnary));
		}
	}
	/// <summary>
	/// Same as Unload but without releasing Resources assets.
	/// </summary>
	public void Remove(string strBase, string strDictionnary = "")
	{
		Debug.Log("remove base " + (strBase + " " + strDictionnary));
		if (!m_Dictionary.ContainsKey(strBase))
			return;
		
		if (strDictionnary == string.Empty)
		{
			m_Dictionary[strBase].Clear();
		}
		else
		{
			if (!m_Dictionary[strBase].ContainsKey(strDictionnary))
				return;
			
			m_Dictionary[strBase].Remove(strDictionnary);
		}
	}
	#endregion
	#region Function
	/// <summary>
	/// The base and dictionary must already be loaded, or the Dictionary indexer throws
	/// KeyNotFoundException. An unknown UID returns an empty string, and a literal backslash-n in
	/// the text becomes a real newline.
	/// </summary>
	public string GetText(string strUID, string strDictionary, string strBase)
	{
		if (m_Dictionary[strBase][strDictionary].ContainsKey(strUID))
		{
			return m_Dictionary[strBase][strDictionary][strUID].Replace("\\n", "\n");
		}
		
		return string.Empty;
	}
	#endregion
}
