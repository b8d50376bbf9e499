// Stand-in for Unity's immediate-mode GUI (not Unity's code). Controls answer a mouse click released over
// their rect; each pass records what it drew so that the host can show the screen.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	[Serializable]
	public class GUIStyleState
	{
		public Texture2D background;
	}

	[Serializable]
	public class GUIStyle
	{
		public string name = "";
		public GUIStyleState normal = new GUIStyleState();
		public GUIStyleState active = new GUIStyleState();
	}

	public enum ScaleMode { StretchToFill }

	public static class GUI
	{
		public class Drawn
		{
			public string kind, text, style, texture;
			public Rect rect;
			public float value, alpha;
		}

		public static Color color = Color.white;
		public static int depth;
		public static List<Drawn> lastPass = new List<Drawn>();
		static List<Drawn> pass = new List<Drawn>();
		static readonly Stack<Vector2> groups = new Stack<Vector2>();
		static Vector2? click;

		internal static void BeginPass()
		{
			pass = new List<Drawn>();
			groups.Clear();
			click = Input.GetMouseButtonUp(0) ? new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y) : null;
		}

		internal static void EndPass() { lastPass = pass; }
		internal static void Reset() { pass = lastPass = new List<Drawn>(); color = Color.white; depth = 0; }

		static Rect Absolute(Rect r)
		{
			foreach (Vector2 offset in groups) { r.x += offset.x; r.y += offset.y; }
			return r;
		}

		static Drawn Record(string kind, Rect r, string text, GUIStyle style, Texture texture, float value)
		{
			var d = new Drawn { kind = kind, rect = Absolute(r), text = text, style = style?.name, texture = texture ? texture.name : null, value = value, alpha = color.a };
			pass.Add(d);
			return d;
		}

		// The released click, if it falls on this control; one control takes it.
		static bool Clicked(Drawn d, out Vector2 at)
		{
			at = click ?? default;
			if (click == null || !d.rect.Contains(at)) return false;
			click = null;
			return true;
		}

		public static bool Button(Rect position, string text, GUIStyle style)
		{
			return Clicked(Record("button", position, text, style, null, 0), out _);
		}

		public static bool Button(Rect position, Texture image, GUIStyle style)
		{
			return Clicked(Record("button", position, null, style, image, 0), out _);
		}

		public static void Label(Rect position, string text) { Record("label", position, text, null, null, 0); }
		public static void Label(Rect position, string text, GUIStyle style) { Record("label", position, text, style, null, 0); }
		public static void Box(Rect position, string text, GUIStyle style) { Record("box", position, text, style, null, 0); }

		public static bool Toggle(Rect position, bool value, string text, GUIStyle style)
		{
			Drawn d = Record("toggle", position, text, style, null, value ? 1 : 0);
			if (Clicked(d, out _)) d.value = (value = !value) ? 1 : 0;
			return value;
		}

		public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue, GUIStyle slider, GUIStyle thumb)
		{
			Drawn d = Record("slider", position, null, slider, null, value = Mathf.Clamp(value, leftValue, rightValue));
			if (Clicked(d, out Vector2 at)) d.value = value = leftValue + (at.x - d.rect.x) / d.rect.width * (rightValue - leftValue);
			return value;
		}

		public static void DrawTexture(Rect position, Texture image) { Record("texture", position, null, null, image, 0); }
		/// <summary>
		/// scaleMode and alphaBlend are ignored here and the texture is recorded over the whole
		/// rect, unlike Unity, which fits the image by the scale mode.
		/// </summary>
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend) { DrawTexture(position, image); }

		/// <summary>
		/// In this stub the group only offsets later rects by its corner; Unity also clips what is
		/// drawn inside the group to its rect.
		/// </summary>
		public static void BeginGroup(Rect position) { groups.Push(new Vector2(position.x, position.y)); }
		public static void EndGroup() { groups.Pop(); }
	}
}
