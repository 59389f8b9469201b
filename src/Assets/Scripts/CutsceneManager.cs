/*
 * Keeps the loaded cutscenes by name, forwards playback calls and queries to the matching
 * CutsceneObject, and ticks all of them from Update. Queries on a name that was never loaded
 * return false, and play or stop calls on it do nothing.
 */
using UnityEngine;
using System.Collections.Generic;

public class CutsceneManager : Singleton<CutsceneManager> {
	private Dictionary<string, CutsceneObject> m_aCutscene = new Dictionary<string, CutsceneObject>();
	
	public void Load(string strName) {
		// Dictionary.Add throws ArgumentException when the name is already present, so a name must
		// be unloaded before it is loaded again.
		m_aCutscene.Add(strName, new CutsceneObject(strName));
	}
	
	public void Unload(string strName) {
		if (m_aCutscene.ContainsKey(strName)) {
			// The cutscene's content and scene are released before the entry is dropped; unknown
			// names are ignored.
			m_aCutscene[strName].Unload();
			m_aCutscene.Remove(strName);
		}
	}

	// In Intro
	public bool IsInIntro(string strName) {
		if (m_aCutscene.ContainsKey(strName)) {
			return m_aCutscene[strName].IsInIntro();
		}
		return false;
	}
	
	// Stopped
	public bool IsStopped(string strName) {
		if (m_aCutscene.ContainsKey(strName)) {
			return m_aCutscene[strName].IsStopped();
		}
		return false;
	}
	
	// Pause
	public bool IsPaused(string strName) {
		if (m_aCutscene.ContainsKey(strName)) {
			return m_aCutscene[strName].IsPaused();
		}
		return false;
	}
	
	// Play a cutscene
	public void PlayCutscene(string strName, CallBack callback, bool bIntro = false) {
		if (m_aCutscene.ContainsKey(strName)) {
			m_aCutscene[strName].Play(callback, bIntro);
		}
	}
	
	// Play a cutscene with callback from Cutscene
	public void PlayCutscene(string strName, CallBack callback, CallBackCutscene callbackCutscene, bool bIntro = false) {
		if (m_aCutscene.ContainsKey(strName)) {
			m_aCutscene[strName].Play(callback, callbackCutscene, bIntro);
		}
	}
		
	// Stop a cutscene
	public void StopCutscene(string strName, bool bExtro = false) {
		if (m_aCutscene.ContainsKey(strName)) {
			m_aCutscene[strName].Stop(bExtro);
		}
	}
 	
	// Loaded
	public bool IsLoaded() {
		return true;
	}
	
	// Loaded
	public bool IsLoaded(string strName) {
		return true;
	}
	
	// Update
	public void Update() {
		// Each CutsceneObject advances its own state graph here.
		foreach(KeyValuePair<string, CutsceneObject> pair in m_aCutscene) {
			pair.Value.Update();
		}
	}
}
