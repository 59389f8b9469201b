// Stand-in for the Unity 4 engine (not Unity's code): renderers, cameras, colliders, animation and
// particles. Nothing is drawn. A box collider covers its transform's position +/- half its scale in
// screen units, and a camera's ray is cast straight at the screen point.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum RuntimePlatform { WindowsPlayer, LinuxPlayer, OSXPlayer, IPhonePlayer, Android }
	public enum SystemLanguage { English, French, German, Italian, Spanish }
	public enum FullScreenMovieControlMode { Full, Minimal, CancelOnInput, Hidden }
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
	public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
	public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }
	public enum PlayMode { StopSameLayer, StopAll }
	public enum TransparencySortMode { Default, Perspective, Orthographic }
	public enum DepthTextureMode { None, Depth, DepthNormals }
	public enum AnimationCullingType { AlwaysAnimate, BasedOnRenderers }
	public enum FFTWindow { Rectangular, Triangle, Hamming, Hanning, Blackman, BlackmanHarris }

	public class Texture : Object
	{
		public int width, height;
	}

	public class Texture2D : Texture
	{
		private Color[] m_aPixels;
		public Texture2D(int w, int h) { width = w; height = h; m_aPixels = new Color[w * h]; }
		public void SetPixel(int x, int y, Color c) { m_aPixels[y * width + x] = c; }
		public void SetPixels(Color[] colors) { m_aPixels = (Color[])colors.Clone(); }
		public void Apply() {}
	}

	public class RenderTexture : Texture
	{
		public RenderTexture(int w, int h, int depth) { width = w; height = h; }
		public void Release() {}
		public void DiscardContents() {}
	}

	public class Font : Object {}

	public class Material : Object
	{
		public Color color = Color.white;
		public Texture mainTexture;
		public int renderQueue;
		public void SetTexture(string strProperty, Texture tex) { if (strProperty == "_MainTex") mainTexture = tex; }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material material = new Material();
		public Bounds bounds
		{
			get
			{
				Vector3 half = transform.localScale * 0.5f;
				Bounds b;
				b.center = transform.position;
				b.min = b.center - half;
				b.max = b.center + half;
				return b;
			}
		}
		internal override Component CloneFor(GameObject owner)
		{
			Renderer r = (Renderer)base.CloneFor(owner);
			r.material = new Material { color = material.color, mainTexture = material.mainTexture, renderQueue = material.renderQueue };
			return r;
		}
	}

	public class TextMesh : Component
	{
		public string text;
	}

	public class ParticleSystem : Component
	{
		public bool isPlaying;
		/// <summary>
		/// The argument is ignored and no particles are emitted; in Unity, passing true also plays
		/// the child particle systems.
		/// </summary>
		public void Play(bool bWithChildren) { isPlaying = true; }
		public void Pause(bool bWithChildren) { isPlaying = false; }
	}

	public class Collider : Component
	{
		public bool enabled = true;

		/// <summary>
		/// Only the ray origin's x and y are checked against the box; the direction and the
		/// distance are ignored, unlike Unity, which hits only along the ray within that distance.
		/// </summary>
		public bool Raycast(Ray ray, out RaycastHit hit, float distance)
		{
			hit = new RaycastHit();
			if (!enabled || !gameObject.activeInHierarchy)
				return false;
			Vector3 c = transform.position, half = transform.localScale * 0.5f;
			if (Mathf.Abs(ray.origin.x - c.x) > Mathf.Abs(half.x) || Mathf.Abs(ray.origin.y - c.y) > Mathf.Abs(half.y))
				return false;
			// Only the collider is filled in; point, normal and distance stay at their defaults,
			// whereas Unity sets them for a hit.
			hit.collider = this;
			return true;
		}
	}

	public class BoxCollider : Collider {}

	public static class Physics
	{
		// The nearest (smallest z) enabled collider under the ray.
		public static bool Raycast(Ray ray, out RaycastHit hit, float distance)
		{
			hit = new RaycastHit();
			bool bFound = false;
			foreach (GameObject root in Engine.s_lstRoots.ToArray())
				foreach (Collider c in root.transform.CollectInChildren<Collider>())
				{
					RaycastHit h;
					if (c.Raycast(ray, out h, distance) && (!bFound || c.transform.position.z < hit.collider.transform.position.z))
					{
						hit = h;
						bFound = true;
					}
				}
			return bFound;
		}
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60.0f;
		public float orthographicSize = 5.0f;
		public float aspect = 16.0f / 9.0f;
		public float depth;
		public Rect rect = new Rect(0, 0, 1, 1);
		public Color backgroundColor;
		public RenderTexture targetTexture;
		public DepthTextureMode depthTextureMode;
		public TransparencySortMode transparencySortMode;
		public bool useOcclusionCulling = true;

		public Ray ScreenPointToRay(Vector3 p) { return new Ray(new Vector3(p.x, p.y, -1000.0f), Vector3.forward); }
		/// <summary>
		/// Returns the point unchanged, unlike Unity, which projects it through the camera into
		/// pixel coordinates.
		/// </summary>
		public Vector3 WorldToScreenPoint(Vector3 p) { return p; }
		public void Render() {}
	}

	public class AnimationEvent
	{
		public float time;
		public string functionName;
	}

	public class AnimationClip : Object
	{
		public float length;
		internal readonly List<AnimationEvent> m_lstEvents = new List<AnimationEvent>();
		public AnimationClip() {}
		public AnimationClip(string strName, float fLength) { name = strName; length = fLength; }
		public void AddEvent(AnimationEvent evt) { m_lstEvents.Add(evt); }
	}

	public class AnimationState
	{
		public string name;
		public bool enabled;
		public float speed = 1.0f;
		public float weight = 1.0f;
		public int layer;
		public float time;
		public AnimationClip clip;
		internal float m_fEventsAt = float.MaxValue;
		public float normalizedTime
		{
			get { return clip.length > 0 ? time / clip.length : 1.0f; }
			set { time = value * clip.length; }
		}
	}

	// A clip plays for its length in stand-in time (scaled by its state's speed).
	public class Animation : Behaviour, IEnumerable
	{
		private List<AnimationState> m_lstStates = new List<AnimationState>();
		public AnimationCullingType cullingType;

		public void AddClip(AnimationClip clip, string strName)
		{
			m_lstStates.Add(new AnimationState { name = strName, clip = clip });
		}
		public AnimationState this[string strName]
		{
			get
			{
				foreach (AnimationState s in m_lstStates)
					if (s.name == strName)
						return s;
				return null;
			}
		}
		public bool isPlaying { get { foreach (AnimationState s in m_lstStates) if (IsRunning(s)) return true; return false; } }
		public bool Play(string strName)
		{
			AnimationState s = this[strName];
			if (s == null)
				return false;
			Advance();
			// Other states keep playing here; Unity's default PlayMode.StopSameLayer stops the
			// other animations on the same layer.
			s.enabled = true;
			s.time = 0;
			s.m_fEventsAt = -1.0f;
			return true;
		}
		public bool Play(string strName, PlayMode mode)
		{
			if (mode == PlayMode.StopAll)
				Stop();
			return Play(strName);
		}
		public void PlayQueued(string strName) { m_strQueued = strName; }
		public bool IsPlaying(string strName) { AnimationState s = this[strName]; return s != null && IsRunning(s); }
		public void Stop() { foreach (AnimationState s in m_lstStates) s.enabled = false; }
		public IEnumerator GetEnumerator() { return m_lstStates.ToArray().GetEnumerator(); }

		private float m_fLast;
		private string m_strQueued;
		private bool IsRunning(AnimationState s)
		{
			Advance();
			return s.enabled;
		}
		// Moves every playing state on by the time passed since it was last looked at; each frame
		// (bEvents) sends the events of the clip that the state has passed since the last frame.
		internal void Advance(bool bEvents = false)
		{
			float dt = Time.time - m_fLast;
			m_fLast = Time.time;
			bool bAny = false;
			foreach (AnimationState s in m_lstStates.ToArray())
			{
				if (s.enabled)
				{
					s.time = Mathf.Min(s.time + dt * s.speed, s.clip.length);
					if (s.time >= s.clip.length)
						s.enabled = false;
					else
						bAny = true;
				}
				if (!bEvents || s.m_fEventsAt >= s.time)
					continue;
				foreach (AnimationEvent evt in s.clip.m_lstEvents.ToArray())
					if (evt.time > s.m_fEventsAt && evt.time <= s.time)
						Engine.SendMessage(gameObject, evt.functionName);
				s.m_fEventsAt = s.time;
			}
			if (!bAny && m_strQueued != null)
			{
				string q = m_strQueued;
				m_strQueued = null;
				Play(q);
			}
		}
		internal override Component CloneFor(GameObject owner)
		{
			Animation a = (Animation)base.CloneFor(owner);
			a.m_lstStates = new List<AnimationState>();
			foreach (AnimationState s in m_lstStates)
				a.m_lstStates.Add(new AnimationState { name = s.name, clip = s.clip });
			return a;
		}
	}
}
