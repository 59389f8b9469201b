using UnityEngine;
using System.IO;
using System.Collections.Generic;

// Two save slots, each a text file in the persistent data folder with one KEY=VALUE a line
public class SaveManager : Singleton<SaveManager> {
    #region PROPERTIES
    private int m_iSlot = 0;
    private Dictionary<string, int> m_dicData = new Dictionary<string, int>();
    #endregion

    #region METHODS
    private string GetPath(int iSlot) {
        return Path.Combine(Application.persistentDataPath, "Save" + iSlot + ".txt");
    }
    public bool SaveExists(int iSlot) {
        return File.Exists(GetPath(iSlot));
    }
    // Choose a slot and read it (a slot never saved is empty)
    public void Load(int iSlot) {
        m_iSlot = iSlot;
        m_dicData.Clear();
        if (!SaveExists(iSlot))
            return;
        foreach (string strLine in File.ReadAllLines(GetPath(iSlot))) {
            int iSplit = strLine.IndexOf('=');
            int iValue;
            if (iSplit > 0 && int.TryParse(strLine.Substring(iSplit + 1), out iValue))
                m_dicData[strLine.Substring(0, iSplit)] = iValue;
        }
    }
    public void Erase(int iSlot) {
        if (SaveExists(iSlot))
            File.Delete(GetPath(iSlot));
        if (iSlot == m_iSlot)
            m_dicData.Clear();
    }
    // 0 for a key never saved
    public int GetSavedData(string strKey) {
        int iValue;
        return m_dicData.TryGetValue(strKey, out iValue) ? iValue : 0;
    }
    // Set a value; bSave writes the slot now
    public void SaveData(string strKey, int iValue, bool bSave = true) {
        m_dicData[strKey] = iValue;
        if (bSave) {
            List<string> lstLines = new List<string>();
            foreach (KeyValuePair<string, int> pair in m_dicData)
                lstLines.Add(pair.Key + "=" + pair.Value);
            File.WriteAllLines(GetPath(m_iSlot), lstLines.ToArray());
        }
    }
    #endregion
}
