using System.Collections.Generic;
using UnityEngine;

// A text table: one KEY=VALUE a line (split at the first '='), '#' starts a comment line,
// a written \n in a value stands for a new line (TextManager.GetText turns it into one)
public class FileDictionary
{
	private Dictionary<string, string> m_Entries = new Dictionary<string, string>();
	private string m_strName;
	
	public FileDictionary(string strResourcePath)
	{
		// The name is the text after the last '/'. With no '/', LastIndexOf gives -1, so the whole
		// path is kept.
		m_strName = strResourcePath.Substring(strResourcePath.LastIndexOf('/') + 1);
		TextAsset asset = Resources.Load(strResourcePath, typeof(TextAsset)) as TextAsset;
		if (asset != null)
			Parse(asset.text);
		else
			Debug.LogWarning("Dictionary not found: " + strResourcePath);
	}
	
	public FileDictionary(TextAsset asset)
	{
		m_strName = asset.name;
		Parse(asset.text);
	}
	
	private void Parse(string strText)
	{
		foreach (string strLine in strText.Split('\n'))
		{
			string strEntry = strLine.TrimEnd('\r');
			int iSplit = strEntry.IndexOf('=');
			// iSplit <= 0 skips lines with no '=' and lines with an empty key.
			if (strEntry.StartsWith("#") || iSplit <= 0)
				continue;
			// If a key appears twice, the later line wins.
			m_Entries[strEntry.Substring(0, iSplit).Trim()] = strEntry.Substring(iSplit + 1).Trim();
		}
	}
	
	public string Name { get { return m_strName; } }
	
	public bool ContainsKey(string strKey) { return m_Entries.ContainsKey(strKey); }
	
	/// <summary>
	/// Throws for an unknown key, so callers check ContainsKey first.
	/// </summary>
	public string this[string strKey] { get { return m_Entries[strKey]; } }
	
	public void Clear() { m_Entries.Clear(); }
}
