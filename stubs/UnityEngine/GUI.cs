// Stand-in for the Unity 4 engine (not Unity's code): the immediate-mode GUI. Nothing is drawn;
// GUI.Button and GUI.Toggle answer true when the frame's click (the pointer released this frame)
// falls inside their rect, seen through GUI.matrix and the open groups. One click answers one control.
// GUILayout works out the rects of its controls, simply, and then draws them as GUI does.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum EventType { MouseDown, MouseUp, MouseDrag, KeyDown, KeyUp, ScrollWheel, Repaint, Layout }

	public class Event
	{
		public EventType type = EventType.Repaint;
		public static Event current = new Event();
	}

	public class GUIStyleState
	{
		public Texture2D background;
		public Color textColor = Color.black;
	}

	public class RectOffset
	{
		public int left, right, top, bottom;
		public RectOffset() {}
		public RectOffset(int l, int r, int t, int b) { left = l; right = r; top = t; bottom = b; }
	}

	public class GUIContent
	{
		public string text;
		public Texture image;
		public GUIContent() {}
		public GUIContent(string strText) { text = strText; }
		public static GUIContent none { get { return new GUIContent(); } }
	}

	public class GUIStyle
	{
		public GUIStyleState normal = new GUIStyleState();
		public GUIStyleState onNormal = new GUIStyleState();
		public RectOffset padding = new RectOffset();
		public Font font;
		public int fontSize;
		public FontStyle fontStyle;
		public TextAnchor alignment;
		public bool wordWrap;
		public bool richText;
		public bool stretchWidth = true;
		public float fixedWidth;
		public Vector2 contentOffset;

		public GUIStyle() {}
		public GUIStyle(GUIStyle other)
		{
			normal = new GUIStyleState { background = other.normal.background, textColor = other.normal.textColor };
			onNormal = new GUIStyleState { background = other.onNormal.background, textColor = other.onNormal.textColor };
			padding = new RectOffset(other.padding.left, other.padding.right, other.padding.top, other.padding.bottom);
			font = other.font;
			fontSize = other.fontSize;
			fontStyle = other.fontStyle;
			alignment = other.alignment;
			wordWrap = other.wordWrap;
			richText = other.richText;
			stretchWidth = other.stretchWidth;
			fixedWidth = other.fixedWidth;
			contentOffset = other.contentOffset;
		}
		public static GUIStyle none { get { return new GUIStyle(); } }
		public float lineHeight { get { return fontSize > 0 ? fontSize * 1.2f : 16.0f; } }
		// Fixed-width characters: half the font size each.
		public float CalcHeight(GUIContent content, float width)
		{
			string text = content.text ?? string.Empty;
			int perLine = System.Math.Max(1, (int)(width / (lineHeight / 2.4f)));
			int lines = 0;
			foreach (string line in text.Split('\n'))
				lines += wordWrap ? System.Math.Max(1, (line.Length + perLine - 1) / perLine) : 1;
			return lines * lineHeight + padding.top + padding.bottom;
		}
	}

	public class GUISkin
	{
		public GUIStyle button = new GUIStyle();
		public GUIStyle textArea = new GUIStyle();
		public GUIStyle verticalScrollbar = new GUIStyle();
		public GUIStyle verticalScrollbarThumb = new GUIStyle();
	}

	// A fixed width or height of a layout control (below zero: none)
	public class GUILayoutOption
	{
		internal float width = -1, height = -1;
	}

	public static class GUI
	{
		public static Color color = Color.white;
		public static Matrix4x4 matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, Vector3.one);
		public static GUISkin skin = new GUISkin();

		private static readonly Stack<Vector2> s_Groups = new Stack<Vector2>();
		private static bool s_bClick;

		// Stand-in: the buttons drawn in the last frame, each with its text and its rect on the screen (y down),
		// and every text drawn (a picture without text by the picture's name)
		public static readonly List<KeyValuePair<string, Rect>> Buttons = new List<KeyValuePair<string, Rect>>();
		public static readonly List<string> Texts = new List<string>();

		internal static void Drawn(string text, Texture image = null)
		{
			if (!string.IsNullOrEmpty(text))
				Texts.Add(text);
			else if (image != null)
				Texts.Add(image.name);
		}

		internal static void BeginFrame()
		{
			Buttons.Clear();
			Texts.Clear();
			s_bClick = Input.GetMouseButtonUp(0);
			s_Groups.Clear();
			GUILayout.s_Layout.Clear();
			matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, Vector3.one);
		}

		// True once, for the first control whose rect holds this frame's click.
		internal static bool Clicked(Rect rect)
		{
			if (!s_bClick)
				return false;
			Vector3 m = Input.mousePosition;
			Vector2 p = matrix.InverseTransform(new Vector2(m.x, Screen.height - m.y));
			foreach (Vector2 offset in s_Groups)
				p = p - offset;
			if (!rect.Contains(p))
				return false;
			s_bClick = false;
			return true;
		}

		// A button or a toggle drawn: its text, and its rect on the screen in Buttons unless it has no size
		private static void Listed(Rect rect, string text)
		{
			Drawn(text);
			if (rect.width <= 0 || rect.height <= 0)
				return;
			Vector2 origin = new Vector2(rect.x, rect.y);
			foreach (Vector2 offset in s_Groups)
				origin = origin + offset;
			Buttons.Add(new KeyValuePair<string, Rect>(text, new Rect(matrix.m_Pos.x + origin.x * matrix.m_Scale.x, matrix.m_Pos.y + origin.y * matrix.m_Scale.y, rect.width * matrix.m_Scale.x, rect.height * matrix.m_Scale.y)));
		}

		public static void BeginGroup(Rect rect) { s_Groups.Push(new Vector2(rect.x, rect.y)); }
		public static void EndGroup() { if (s_Groups.Count > 0) s_Groups.Pop(); }
		public static void Box(Rect rect, GUIContent content, GUIStyle style) {}
		public static void DrawTexture(Rect rect, Texture tex) {}
		public static void DrawTexture(Rect rect, Texture tex, ScaleMode mode) {}
		public static void Label(Rect rect, string text, GUIStyle style) { Drawn(text); }
		public static void Label(Rect rect, GUIContent content, GUIStyle style) { Drawn(content.text, content.image); }
		public static bool Button(Rect rect, string text, GUIStyle style)
		{
			Listed(rect, text);
			return Clicked(rect);
		}
		public static bool Toggle(Rect rect, bool value, GUIContent content, GUIStyle style) { Listed(rect, content.text); return Clicked(rect) ? !value : value; }
		public static bool Toggle(Rect rect, bool value, string text, GUIStyle style) { return Clicked(rect) ? !value : value; }
	}

	// The layout, simply: an area or a scroll view is a group of its own, where a vertical group puts its
	// controls one under the other and a horizontal group side by side. A control is as wide as its Width
	// option, else as what is left of its group's width, and as high as its Height option, else its style's
	// text. Outside an area the layout starts at the origin of the open GUI group.
	public static class GUILayout
	{
		internal class Group
		{
			public Vector2 origin, cursor;
			public float width;
			// the largest size of a control across the group's direction
			public float across;
			public bool bHorizontal;
		}
		internal static readonly Stack<Group> s_Layout = new Stack<Group>();

		private static void Push(Vector2 origin, float width, bool bHorizontal)
		{
			s_Layout.Push(new Group { origin = origin, width = width, bHorizontal = bHorizontal });
		}

		private static Group Current()
		{
			return s_Layout.Count > 0 ? s_Layout.Peek() : new Group { width = Screen.width };
		}

		private static void Advance(Group group, float width, float height)
		{
			if (group.bHorizontal)
			{
				group.cursor.x += width;
				group.across = Mathf.Max(group.across, height);
			}
			else
			{
				group.cursor.y += height;
				group.across = Mathf.Max(group.across, width);
			}
		}

		private static float Width(GUILayoutOption[] options)
		{
			foreach (GUILayoutOption option in options)
				if (option.width >= 0)
					return option.width;
			Group group = Current();
			return group.width - (group.bHorizontal ? group.cursor.x : 0);
		}

		private static float Height(GUILayoutOption[] options, GUIContent content, GUIStyle style, float width)
		{
			foreach (GUILayoutOption option in options)
				if (option.height >= 0)
					return option.height;
			return style.CalcHeight(content, width);
		}

		// The rect of the next control of the current group, sized by its options or its content, which the
		// group moves on past
		private static Rect Next(GUILayoutOption[] options, GUIContent content, GUIStyle style)
		{
			Group group = Current();
			Vector2 position = group.origin + group.cursor;
			float width = Width(options);
			float height = Height(options, content, style, width);
			Advance(group, width, height);
			return new Rect(position.x, position.y, width, height);
		}

		private static void Begin(bool bHorizontal, GUILayoutOption[] options)
		{
			Group parent = Current();
			Push(parent.origin + parent.cursor, Width(options), bHorizontal);
		}

		private static void End()
		{
			Group group = s_Layout.Pop();
			if (s_Layout.Count > 0)
				Advance(s_Layout.Peek(), group.bHorizontal ? group.cursor.x : group.across, group.bHorizontal ? group.across : group.cursor.y);
		}

		public static void BeginArea(Rect rect)
		{
			GUI.BeginGroup(rect);
			Push(Vector2.zero, rect.width, false);
		}
		public static void EndArea()
		{
			s_Layout.Pop();
			GUI.EndGroup();
		}
		public static void BeginHorizontal(params GUILayoutOption[] options) { Begin(true, options); }
		public static void EndHorizontal() { End(); }
		public static void BeginVertical(params GUILayoutOption[] options) { Begin(false, options); }
		public static void EndVertical() { End(); }
		public static Vector2 BeginScrollView(Vector2 pos, params GUILayoutOption[] options)
		{
			Rect view = Next(options, GUIContent.none, GUIStyle.none);
			GUI.BeginGroup(new Rect(view.x - pos.x, view.y - pos.y, view.width, view.height));
			Push(Vector2.zero, view.width, false);
			return pos;
		}
		public static Vector2 BeginScrollView(Vector2 pos, GUIStyle h, GUIStyle v, params GUILayoutOption[] options) { return BeginScrollView(pos, options); }
		public static void EndScrollView() { EndArea(); }
		public static void Space(float f)
		{
			Group group = Current();
			Advance(group, group.bHorizontal ? f : 0, group.bHorizontal ? 0 : f);
		}
		public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { Label(new GUIContent(text), style, options); }
		public static void Label(GUIContent content, params GUILayoutOption[] options) { Label(content, GUIStyle.none, options); }
		private static void Label(GUIContent content, GUIStyle style, GUILayoutOption[] options)
		{
			Next(options, content, style);
			GUI.Drawn(content.text, content.image);
		}
		public static bool Button(GUIContent content, GUIStyle style, params GUILayoutOption[] options)
		{
			return GUI.Button(Next(options, content, style), content.text, style);
		}
		public static GUILayoutOption Width(float f) { return new GUILayoutOption { width = f }; }
		public static GUILayoutOption Height(float f) { return new GUILayoutOption { height = f }; }
		public static GUILayoutOption ExpandWidth(bool b) { return new GUILayoutOption(); }
	}
}
