// Stand-in for the Unity 4 engine (not Unity's code): objects, the scene hierarchy, components and
// the MonoBehaviour messages. Engine.RunFrame() runs one frame; the example and the tests call it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool m_bDestroyed;
		public string name { get; set; }

		public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.m_bDestroyed; }
		public static bool operator ==(Object a, Object b)
		{
			bool aNull = !a, bNull = !b;
			if (aNull || bNull)
				return aNull && bNull;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return ReferenceEquals(this, o); }
		public override int GetHashCode() { return base.GetHashCode(); }

		public static Object Instantiate(Object original)
		{
			GameObject go = original as GameObject;
			if (go != null)
				return go.Clone(null);
			Component c = original as Component;
			if (c != null)
				return c.gameObject.Clone(null).GetComponent(c.GetType());
			Object copy = (Object)original.MemberwiseClone();
			copy.name = original.name + "(Clone)";
			return copy;
		}
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			Object copy = Instantiate(original);
			GameObject go = copy as GameObject;
			if (go == null && copy is Component)
				go = ((Component)copy).gameObject;
			if (go != null)
			{
				go.transform.position = position;
				go.transform.rotation = rotation;
			}
			return copy;
		}
		public static void Destroy(Object obj) { if (obj) Engine.s_lstToDestroy.Add(obj); }
		public static void DestroyImmediate(Object obj) { if (obj) obj.OnDestroyObject(); }
		internal virtual void OnDestroyObject() { m_bDestroyed = true; }
		public override string ToString() { return name; }
	}

	public class GameObject : Object
	{
		internal readonly List<Component> m_lstComponents = new List<Component>();
		private bool m_bActive = true;
		public int layer;

		public GameObject() : this("New Game Object") {}
		private readonly Transform m_Transform;
		public GameObject(string strName)
		{
			name = strName;
			m_Transform = AddComponent<Transform>();
			Engine.s_lstRoots.Add(this);
		}

		public Transform transform { get { return m_Transform; } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public bool activeSelf { get { return m_bActive; } }
		public bool activeInHierarchy
		{
			get { return m_bActive && !m_bDestroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool bActive)
		{
			bool bWas = activeInHierarchy;
			m_bActive = bActive;
			if (!bWas && activeInHierarchy)
				Activated();
		}
		public void SetActiveRecursively(bool bActive)
		{
			foreach (Transform child in transform.Children())
				child.gameObject.SetActiveRecursively(bActive);
			SetActive(bActive);
		}
		private void Activated()
		{
			foreach (Component c in m_lstComponents.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null)
					mb.Activate();
			}
			foreach (Transform child in transform.Children())
				if (child.gameObject.m_bActive)
					child.gameObject.Activated();
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(req.m_Type) == null)
					AddComponent(req.m_Type);
			Component c = (Component)Activator.CreateInstance(type, true);
			c.m_GameObject = this;
			c.name = name;
			Engine.Deserialize(c);
			m_lstComponents.Add(c);
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null && activeInHierarchy)
				mb.Activate();
			return c;
		}
		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }
		public Component GetComponent(Type type)
		{
			foreach (Component c in m_lstComponents)
				if (type.IsInstanceOfType(c) && c)
					return c;
			return null;
		}
		public T GetComponentInChildren<T>() where T : Component
		{
			T[] all = transform.GetComponentsInChildren<T>();
			return all.Length > 0 ? all[0] : null;
		}
		/// <summary>
		/// Empty here, so the object is left as it was; Unity samples the clip at that time and
		/// applies the animated values to the object.
		/// </summary>
		public void SampleAnimation(AnimationClip clip, float time) {}

		internal GameObject Clone(Transform parent)
		{
			GameObject copy = new GameObject(name + (parent == null ? "(Clone)" : ""));
			copy.m_bActive = m_bActive;
			copy.layer = layer;
			Transform t = copy.transform;
			t.localPosition = transform.localPosition;
			t.localRotation = transform.localRotation;
			t.localScale = transform.localScale;
			foreach (Component c in m_lstComponents)
			{
				if (c is Transform)
					continue;
				Component cc = c.CloneFor(copy);
				copy.m_lstComponents.Add(cc);
			}
			foreach (Transform child in transform.Children())
				child.gameObject.Clone(t).transform.parent = t;
			if (parent == null && copy.activeInHierarchy)
				copy.Activated();
			return copy;
		}

		internal override void OnDestroyObject()
		{
			foreach (Transform child in transform.Children())
				child.gameObject.OnDestroyObject();
			foreach (Component c in m_lstComponents.ToArray())
				c.OnDestroyObject();
			base.OnDestroyObject();
			if (m_Transform.parent != null)
				m_Transform.parent.m_lstChildren.Remove(m_Transform);
			Engine.s_lstRoots.Remove(this);
		}

		public static GameObject Find(string strName)
		{
			bool bRoot = strName.StartsWith("/");
			string[] parts = strName.TrimStart('/').Split('/');
			foreach (GameObject root in Engine.s_lstRoots.ToArray())
			{
				if (!root.activeInHierarchy)
					continue;
				if (parts.Length > 1 || bRoot)
				{
					if (root.name != parts[0])
						continue;
					Transform t = parts.Length > 1 ? root.transform.Find(string.Join("/", parts, 1, parts.Length - 1)) : root.transform;
					if (t != null && t.gameObject.activeInHierarchy)
						return t.gameObject;
				}
				else
				{
					Transform t = FindActive(root.transform, strName);
					if (t != null)
						return t.gameObject;
				}
			}
			return null;
		}
		private static Transform FindActive(Transform t, string strName)
		{
			if (!t.gameObject.activeSelf)
				return null;
			if (t.name == strName)
				return t;
			foreach (Transform child in t.Children())
			{
				Transform found = FindActive(child, strName);
				if (found != null)
					return found;
			}
			return null;
		}
	}

	public class Component : Object
	{
		internal GameObject m_GameObject;
		public GameObject gameObject { get { return m_GameObject; } }
		public Transform transform { get { return m_GameObject.transform; } }
		public Renderer renderer { get { return m_GameObject.renderer; } }
		public Collider collider { get { return m_GameObject.collider; } }
		public Animation animation { get { return m_GameObject.animation; } }
		public Camera camera { get { return m_GameObject.camera; } }
		public ParticleSystem particleSystem { get { return m_GameObject.particleSystem; } }
		public T GetComponent<T>() where T : Component { return m_GameObject.GetComponent<T>(); }
		public Component GetComponent(Type type) { return m_GameObject.GetComponent(type); }
		public T GetComponentInChildren<T>() where T : Component { return m_GameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() where T : Component { return transform.CollectInChildren<T>(); }

		internal virtual Component CloneFor(GameObject owner)
		{
			Component c = (Component)MemberwiseClone();
			c.m_GameObject = owner;
			return c;
		}
		internal override void OnDestroyObject()
		{
			base.OnDestroyObject();
			m_GameObject.m_lstComponents.Remove(this);
		}
	}

	public class Behaviour : Component
	{
		private bool m_bEnabled = true;
		public bool enabled
		{
			get { return m_bEnabled; }
			set
			{
				bool bWas = m_bEnabled;
				m_bEnabled = value;
				// Turning a behaviour off sends no OnDisable here, and neither SetActive(false)
				// nor destruction sends one; Unity sends OnDisable in each of those cases.
				if (!bWas && value && this is MonoBehaviour && gameObject.activeInHierarchy)
					((MonoBehaviour)this).Activate();
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool m_bAwoken;
		internal bool m_bStarted;

		internal void Activate()
		{
			if (Engine.s_lstDeferred != null)
			{
				Engine.s_lstDeferred.Add(this);
				return;
			}
			if (!m_bAwoken)
			{
				m_bAwoken = true;
				Engine.Send(this, "Awake");
			}
			if (enabled && gameObject.activeInHierarchy)
				Engine.Send(this, "OnEnable");
		}
		internal override Component CloneFor(GameObject owner)
		{
			MonoBehaviour mb = (MonoBehaviour)base.CloneFor(owner);
			mb.m_bAwoken = mb.m_bStarted = false;
			return mb;
		}
		internal override void OnDestroyObject()
		{
			if (m_bAwoken)
				Engine.Send(this, "OnDestroy");
			base.OnDestroyObject();
		}
	}

	public class Transform : Component, IEnumerable
	{
		internal readonly List<Transform> m_lstChildren = new List<Transform>();
		private Transform m_Parent;
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent
		{
			get { return m_Parent; }
			set
			{
				if (m_Parent != null)
					m_Parent.m_lstChildren.Remove(this);
				else
					Engine.s_lstRoots.Remove(gameObject);
				m_Parent = value;
				if (m_Parent != null)
					m_Parent.m_lstChildren.Add(this);
				else
					Engine.s_lstRoots.Add(gameObject);
			}
		}
		public Vector3 position
		{
			// World position here is only the parents' positions added up, ignoring their rotation
			// and scale, unlike Unity, which transforms localPosition through them; the setter
			// below likewise subtracts only the parent's position.
			get { return m_Parent == null ? localPosition : m_Parent.position + localPosition; }
			set { localPosition = m_Parent == null ? value : value - m_Parent.position; }
		}
		public Quaternion rotation
		{
			get { return m_Parent == null ? localRotation : m_Parent.rotation * localRotation; }
			set { localRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }

		public void Rotate(Vector3 eulers) { localRotation = localRotation * Quaternion.Euler(eulers); }
		public void LookAt(Vector3 target, Vector3 up) { rotation = Quaternion.LookRotation(target - position, up); }

		public Transform Find(string strName)
		{
			Transform t = this;
			foreach (string part in strName.Split('/'))
			{
				Transform found = null;
				foreach (Transform child in t.m_lstChildren)
					if (child.name == part) { found = child; break; }
				if (found == null)
					return null;
				t = found;
			}
			return t;
		}
		public Transform FindChild(string strName) { return Find(strName); }
		public IEnumerator GetEnumerator() { return Children().GetEnumerator(); }
		internal Transform[] Children() { return m_lstChildren.ToArray(); }

		internal T[] CollectInChildren<T>() where T : Component
		{
			List<T> lst = new List<T>();
			Collect(lst);
			return lst.ToArray();
		}
		private void Collect<T>(List<T> lst) where T : Component
		{
			if (!gameObject.activeSelf)
				return;
			foreach (Component c in gameObject.m_lstComponents)
				if (c is T)
					lst.Add((T)c);
			foreach (Transform child in m_lstChildren)
				child.Collect(lst);
		}
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute
	{
		internal Type m_Type;
		public RequireComponent(Type type) { m_Type = type; }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public class ExecuteInEditMode : Attribute {}

	// The stand-in's frame loop: what Unity's player does between two frames.
	public static class Engine
	{
		internal static readonly List<GameObject> s_lstRoots = new List<GameObject>();
		internal static readonly List<Object> s_lstToDestroy = new List<Object>();
		internal static readonly List<string> s_lstToLoad = new List<string>();
		// Stand-in setting: what each scene holds, built when Application.LoadLevelAdditive loads it.
		public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
		public const float FRAME_TIME = 1.0f / 30.0f;

		// Runs one frame: input edges, Start/Update of every enabled behaviour on an active object, OnGUI, then the deferred Destroy calls.
		public static void RunFrame(float fDeltaTime = FRAME_TIME)
		{
			Time.deltaTime = fDeltaTime;
			Time.time += fDeltaTime;
			Input.NextFrame();
			// Only Start and Update are sent in this pass; Unity also sends FixedUpdate and
			// LateUpdate, which this loop never calls.
			foreach (MonoBehaviour mb in Behaviours())
			{
				if (!mb || !mb.enabled || !mb.gameObject.activeInHierarchy)
					continue;
				if (!mb.m_bStarted)
				{
					mb.m_bStarted = true;
					Send(mb, "Start");
				}
				if (mb && mb.enabled && mb.gameObject.activeInHierarchy)
					Send(mb, "Update");
			}
			foreach (GameObject root in s_lstRoots.ToArray())
				foreach (Animation anim in root.transform.CollectInChildren<Animation>())
					anim.Advance(true);
			GUI.BeginFrame();
			foreach (MonoBehaviour mb in Behaviours())
				if (mb && mb.enabled && mb.gameObject.activeInHierarchy)
					Send(mb, "OnGUI");
			foreach (Object obj in s_lstToDestroy.ToArray())
				if (obj)
					obj.OnDestroyObject();
			s_lstToDestroy.Clear();
			foreach (string strScene in s_lstToLoad.ToArray())
				LoadScene(strScene);
			s_lstToLoad.Clear();
		}

		// As in Unity, the behaviours of a loaded scene wake up once the whole scene is there.
		internal static List<MonoBehaviour> s_lstDeferred;
		private static void LoadScene(string strScene)
		{
			Action build;
			if (!Scenes.TryGetValue(strScene, out build))
			{
				Debug.LogWarning("Scene " + strScene + " is not part of the project");
				return;
			}
			s_lstDeferred = new List<MonoBehaviour>();
			try { build(); }
			finally
			{
				List<MonoBehaviour> lst = s_lstDeferred;
				s_lstDeferred = null;
				foreach (MonoBehaviour mb in lst)
					if (mb && mb.gameObject.activeInHierarchy)
						mb.Activate();
			}
		}

		// Destroys every object and sets time and input back to zero (between two tests).
		public static void Reset()
		{
			foreach (GameObject go in s_lstRoots.ToArray())
				go.OnDestroyObject();
			s_lstRoots.Clear();
			s_lstToDestroy.Clear();
			s_lstToLoad.Clear();
			Scenes.Clear();
			Time.time = 0.0f;
			Input.SetMouse(Vector3.zero, false);
			Input.NextFrame();
		}

		private static List<MonoBehaviour> Behaviours()
		{
			List<MonoBehaviour> lst = new List<MonoBehaviour>();
			foreach (GameObject root in s_lstRoots.ToArray())
				lst.AddRange(root.transform.CollectInChildren<MonoBehaviour>());
			return lst;
		}

		// As Unity's serializer leaves them: public strings, styles, arrays and lists are never null.
		internal static void Deserialize(Component c)
		{
			foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
			{
				if (f.IsInitOnly || f.GetValue(c) != null)
					continue;
				Type t = f.FieldType;
				if (t == typeof(string))
					f.SetValue(c, string.Empty);
				else if (t == typeof(GUIStyle))
					f.SetValue(c, new GUIStyle());
				else if (t.IsArray)
					f.SetValue(c, Array.CreateInstance(t.GetElementType(), 0));
				else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
					f.SetValue(c, Activator.CreateInstance(t));
			}
		}

		// The message to every behaviour of the object, as an animation event sends it.
		internal static void SendMessage(GameObject go, string strMessage)
		{
			foreach (Component c in go.m_lstComponents.ToArray())
				if (c is MonoBehaviour)
					Send((MonoBehaviour)c, strMessage);
		}

		internal static void Send(MonoBehaviour mb, string strMessage)
		{
			for (Type t = mb.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				MethodInfo m = t.GetMethod(strMessage, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				if (m != null)
				{
					try { m.Invoke(mb, null); }
					catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
					return;
				}
			}
		}
	}
}
