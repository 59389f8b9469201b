// Stand-in for the Unity 4 engine (not Unity's code): input, time, screen, the platform, resources and
// the log. The caller sets the pointer with Input.SetMouse before a frame; Resources reads the files
// under src/Assets/Resources, found by walking up from the working folder or the program's folder.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public class Gyroscope
	{
		public bool enabled;
		public Vector3 rotationRate;
	}

	public static class Input
	{
		private static Vector3 s_Pending, s_Position;
		private static bool s_bPending, s_bHeld, s_bDown, s_bUp;
		public static bool multiTouchEnabled;
		public static Gyroscope gyro = new Gyroscope();

		// Stand-in: where the pointer is and whether it is pressed, from the next frame on.
		public static void SetMouse(Vector3 position, bool bPressed)
		{
			s_Pending = position;
			s_bPending = bPressed;
		}
		internal static void NextFrame()
		{
			s_bDown = s_bPending && !s_bHeld;
			s_bUp = !s_bPending && s_bHeld;
			s_bHeld = s_bPending;
			s_Position = s_Pending;
		}
		public static Vector3 mousePosition { get { return s_Position; } }
		public static bool GetMouseButton(int button) { return button == 0 && s_bHeld; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && s_bDown; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && s_bUp; }
	}

	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
	}

	public static class Screen
	{
		public static int width = 1280;
		public static int height = 720;
		public static float dpi = 0.0f;
	}

	public static partial class Application
	{
		// Stand-in settings: the platform (not Android unless set) and the save folder
		// (RED_DATA_PATH when set, else Red under the user's local application data).
		public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
		public static SystemLanguage systemLanguage = SystemLanguage.English;
		private static string s_strDataPath;
		public static string persistentDataPath
		{
			get
			{
				if (s_strDataPath == null)
				{
					s_strDataPath = Environment.GetEnvironmentVariable("RED_DATA_PATH");
					if (string.IsNullOrEmpty(s_strDataPath))
						s_strDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "Red");
				}
				Directory.CreateDirectory(s_strDataPath);
				return s_strDataPath;
			}
			set { s_strDataPath = value; }
		}
	}

	public static partial class Application
	{
		// Loads a scene at the end of the frame: the engine's scenes are not part of the project, so the
		// host or test that needs one registers what it holds in Engine.Scenes.
		public static void LoadLevelAdditive(string strName)
		{
			Engine.s_lstToLoad.Add(strName);
		}
	}

	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier { get { return "standin-device-0001"; } }
	}

	public static class Handheld
	{
		public static void PlayFullScreenMovie(string strMovie, Color bkg, FullScreenMovieControlMode mode)
		{
			Debug.Log("Movie: " + strMovie);
		}
	}

	public static class Debug
	{
		public static void Log(object o) { Console.WriteLine(o); }
		public static void LogWarning(object o) { Console.WriteLine("Warning: " + o); }
		public static void LogError(object o) { Console.Error.WriteLine("Error: " + o); }
	}

	public class TextAsset : Object
	{
		public string text { get; private set; }
		public TextAsset(string strText) { text = strText; }
	}

	public class AsyncOperation {}

	public static class Resources
	{
		private static string s_strRoot;
		// Stand-in setting: the Resources folder, by default src/Assets/Resources above the working folder or the program's folder.
		public static string Root
		{
			get
			{
				if (s_strRoot == null)
					s_strRoot = Search(Directory.GetCurrentDirectory()) ?? Search(AppContext.BaseDirectory);
				return s_strRoot;
			}
			set { s_strRoot = value; }
		}
		private static string Search(string dir)
		{
			for (DirectoryInfo d = new DirectoryInfo(dir); d != null; d = d.Parent)
			{
				string p = Path.Combine(d.FullName, "src", "Assets", "Resources");
				if (Directory.Exists(p))
					return p;
			}
			return null;
		}

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static Object Load(string path, Type type)
		{
			string dir = Path.Combine(Root, Path.GetDirectoryName(path) ?? string.Empty);
			if (!Directory.Exists(dir))
				return null;
			foreach (string file in Directory.GetFiles(dir, Path.GetFileName(path) + ".*"))
			{
				Object o = Read(file);
				if (o != null && type.IsInstanceOfType(o))
					return o;
			}
			return null;
		}
		public static Object[] LoadAll(string path, Type type)
		{
			List<Object> lst = new List<Object>();
			string dir = Path.Combine(Root, path);
			if (Directory.Exists(dir))
				foreach (string file in Directory.GetFiles(dir, "*", SearchOption.AllDirectories))
				{
					Object o = Read(file);
					if (o != null && type.IsInstanceOfType(o))
						lst.Add(o);
				}
			return lst.ToArray();
		}
		public static void UnloadAsset(Object o) {}
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }

		private static Object Read(string file)
		{
			Object o;
			switch (Path.GetExtension(file).ToLowerInvariant())
			{
				case ".txt": case ".xml": case ".bytes": case ".csv":
					o = new TextAsset(File.ReadAllText(file)); break;
				case ".png": case ".jpg": case ".tga":
					o = new Texture2D(1, 1); break;
				case ".wav":
					o = new AudioClip(null, WavLength(file)); break;
				case ".ttf": case ".otf":
					o = new Font(); break;
				default:
					return null;
			}
			o.name = Path.GetFileNameWithoutExtension(file);
			return o;
		}
		// Seconds of sound in a PCM wave file: data bytes over bytes per second.
		private static float WavLength(string file)
		{
			byte[] b = File.ReadAllBytes(file);
			if (b.Length < 44)
				return 0.0f;
			int byteRate = BitConverter.ToInt32(b, 28);
			int pos = 12;
			while (pos + 8 <= b.Length)
			{
				string id = System.Text.Encoding.ASCII.GetString(b, pos, 4);
				int size = BitConverter.ToInt32(b, pos + 4);
				if (id == "data")
					return byteRate > 0 ? (float)size / byteRate : 0.0f;
				pos += 8 + size;
			}
			return 0.0f;
		}
	}
}
