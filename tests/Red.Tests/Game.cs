using System;
using System.IO;
using System.Reflection;
using UnityEngine;

// What every test starts from: a new engine, no singleton left from another test, the game's own data
static class Game
{
	public static readonly string ResourcesRoot = Resources.Root;
	
	public static void Reset(bool bNewSaveFolder = true)
	{
		Engine.Reset();
		Resources.Root = ResourcesRoot;
		if (bNewSaveFolder)
			Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "red-save-" + Guid.NewGuid().ToString("N"));
		foreach (Type t in typeof(ResManager).Assembly.GetTypes())
			for (Type b = t.BaseType; b != null; b = b.BaseType)
				if (b.IsGenericType && b.GetGenericTypeDefinition() == typeof(Singleton<>) && !b.ContainsGenericParameters)
					b.GetField("s_Instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
	}
	
	// Runs the ResManager's updates until the bundle is loaded
	public static void LoadBundle(string strName)
	{
		for (int i = 0; i < 20 && !ResManager.Instance.IsLoaded(strName); i++)
			ResManager.Instance.Update();
	}
	
	// A Resources folder of the test's own, with the given files
	public static string TempResources(params string[] pathAndText)
	{
		string root = Path.Combine(Path.GetTempPath(), "red-res-" + Guid.NewGuid().ToString("N"));
		for (int i = 0; i < pathAndText.Length; i += 2)
		{
			string file = Path.Combine(root, pathAndText[i]);
			Directory.CreateDirectory(Path.GetDirectoryName(file));
			File.WriteAllText(file, pathAndText[i + 1]);
		}
		Resources.Root = root;
		return root;
	}
}
