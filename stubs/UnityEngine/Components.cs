// Stand-in for Unity's built-in components and assets (not Unity's code): textures, texts, materials, sound,
// animation, particles, colliders with raycasts, an orthographic camera, and the script attributes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Texture : Object
	{
		public int width, height;
	}

	public enum TextureFormat { ARGB32 }

	public class Texture2D : Texture
	{
		Color[] pixels;

		public Texture2D(int width, int height) { this.width = width; this.height = height; pixels = new Color[width * height]; }
		/// <summary>
		/// The format and mipmap arguments are ignored in this stub, where every texture is one
		/// plain Color array; Unity creates the texture with that format and mip chain.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }

		/// <summary>
		/// miplevel is ignored by both GetPixels and SetPixels here; Unity reads or writes that mip
		/// level.
		/// </summary>
		public Color[] GetPixels(int miplevel) { return (Color[])pixels.Clone(); }
		public void SetPixels(Color[] colors, int miplevel) { SetPixels(0, 0, width, height, colors, miplevel); }

		public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors, int miplevel)
		{
			if (x < 0 || y < 0 || x + blockWidth > width || y + blockHeight > height || colors.Length != blockWidth * blockHeight)
				throw new ArgumentException("Texture rectangle is out of bounds");
			for (int j = 0; j < blockHeight; j++)
				System.Array.Copy(colors, j * blockWidth, pixels, (y + j) * width + x, blockWidth);
		}

		/// <summary>
		/// Empty in this stub; in Unity, Apply uploads the changed pixels to the graphics card.
		/// </summary>
		public void Apply() { }
	}

	public class TextAsset : Object
	{
		public string text;
		public TextAsset(string text) { this.text = text; }
	}

	public class Material : Object
	{
		public Texture mainTexture;
		Dictionary<string, Color> colors = new Dictionary<string, Color>();

		public Color GetColor(string propertyName) { return colors.TryGetValue(propertyName, out Color c) ? c : Color.white; }
		public void SetColor(string propertyName, Color color) { colors[propertyName] = color; }
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
	}

	public class Renderer : Component
	{
		public Material material = new Material();
	}

	public class TextMesh : Component
	{
		public string text = "";
	}

	public class GUIText : Behaviour
	{
		public string text = "";
		public Material material = new Material();
	}

	public class AudioClip : Object
	{
		public float length;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		float startedAt;
		float playedBefore;
		bool playing;

		float played { get { return playedBefore + (playing ? Time.time - startedAt : 0); } }

		public bool isPlaying { get { return playing && clip && (loop || played < clip.length); } }

		public void Play()
		{
			if (playing && !isPlaying) Stop();
			if (!playing && (!clip || loop || played >= clip.length)) playedBefore = 0;
			if (!playing) startedAt = Time.time;
			playing = true;
		}

		public void Pause() { playedBefore = played; playing = false; }
		public void Stop() { playedBefore = 0; playing = false; }
	}

	public class AnimationClip : Object
	{
		public float length;
	}

	[Serializable]
	public class AnimationState
	{
		public string name;
		public float length, speed = 1, time;
		public bool enabled;
	}

	public class Animation : Behaviour, IEnumerable
	{
		List<AnimationState> states = new List<AnimationState>();

		public void AddClip(AnimationClip clip, string newName)
		{
			states.Add(new AnimationState { name = newName, length = clip.length });
		}

		public AnimationState this[string name] { get { return states.FirstOrDefault(s => s.name == name); } }
		public IEnumerator GetEnumerator() { return states.GetEnumerator(); }
		public bool isPlaying { get { return states.Any(s => s.enabled); } }

		// Plays the default (first) clip from where its time stands.
		public bool Play()
		{
			if (states.Count == 0) return false;
			states[0].enabled = true;
			return true;
		}

		public void Stop()
		{
			foreach (AnimationState s in states) { s.enabled = false; s.time = 0; }
		}

		public void Rewind()
		{
			foreach (AnimationState s in states) s.time = 0;
		}

		internal void Advance(float deltaTime)
		{
			foreach (AnimationState s in states.Where(s => s.enabled))
			{
				s.time += deltaTime * s.speed;
				if (s.time >= s.length && s.speed > 0) { s.time = s.length; s.enabled = false; }
				else if (s.time <= 0 && s.speed < 0) { s.time = 0; s.enabled = false; }
			}
		}
	}

	public class ParticleEmitter : Component
	{
		public bool emit = true;
		public float minEmission, maxEmission;
		public int particleCount;

		public void Emit() { particleCount += Mathf.RoundToInt(Random.Range(minEmission, maxEmission)); }
	}

	public class Collider : Component { }

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
		public bool isTrigger;

		internal bool Raycast(Ray ray, out float distance)
		{
			distance = 0;
			Transform t = transform;
			Vector3 s = t.lossyScale;
			Quaternion inv = Quaternion.Inverse(t.rotation);
			Vector3 o = inv * (ray.origin - t.position), d = inv * ray.direction;
			float near = float.NegativeInfinity, far = float.PositiveInfinity;
			float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z };
			float[] lo = { (center.x - size.x / 2) * s.x, (center.y - size.y / 2) * s.y, (center.z - size.z / 2) * s.z };
			float[] hi = { (center.x + size.x / 2) * s.x, (center.y + size.y / 2) * s.y, (center.z + size.z / 2) * s.z };
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(ds[i]) < 1E-09f)
				{
					if (os[i] < lo[i] || os[i] > hi[i]) return false;
					continue;
				}
				float t1 = (lo[i] - os[i]) / ds[i], t2 = (hi[i] - os[i]) / ds[i];
				near = Math.Max(near, Math.Min(t1, t2));
				far = Math.Min(far, Math.Max(t1, t2));
			}
			if (near > far || near < 0) return false;
			distance = near;
			return true;
		}
	}

	public struct Ray
	{
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public float distance;
		public Collider collider;
	}

	public static class Physics
	{
		/// <summary>
		/// Only BoxCollider components are tested in this stub, unlike Unity, which hits colliders
		/// of every shape.
		/// </summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
		{
			hitInfo = new RaycastHit { distance = float.PositiveInfinity };
			foreach (GameObject o in Engine.objects)
			{
				if (!o || !o.activeSelf || (layerMask & (1 << o.layer)) == 0) continue;
				foreach (Component c in o.components)
				{
					if (c is BoxCollider box && !box.destroyed && box.Raycast(ray, out float d) && d <= distance && d < hitInfo.distance)
						hitInfo = new RaycastHit { distance = d, point = ray.origin + ray.direction * d, collider = box };
				}
			}
			return hitInfo.collider;
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask)
		{
			return Raycast(new Ray(origin, direction), out hitInfo, distance, layerMask);
		}
	}

	// An orthographic camera: the screen shows 2 * orthographicSize world units from bottom to top.
	public class Camera : Behaviour
	{
		public float orthographicSize = 60;

		/// <summary>
		/// Returns the Camera of the first active object in creation order here; Unity returns the
		/// first enabled camera tagged MainCamera.
		/// </summary>
		public static Camera main
		{
			get { return (Camera)Engine.objects.Where(o => o && o.activeSelf).Select(o => o.GetComponent(typeof(Camera))).FirstOrDefault(c => c); }
		}

		float unitsPerPixel { get { return 2 * orthographicSize / Screen.height; } }

		public Ray ScreenPointToRay(Vector3 position)
		{
			Quaternion r = transform.rotation;
			Vector3 origin = transform.position + r * new Vector3((position.x - Screen.width / 2f) * unitsPerPixel, (position.y - Screen.height / 2f) * unitsPerPixel, 0);
			return new Ray(origin, r * Vector3.forward);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			return new Vector3(local.x / unitsPerPixel + Screen.width / 2f, local.y / unitsPerPixel + Screen.height / 2f, local.z);
		}
	}

	public static class RenderSettings
	{
		public static Color fogColor;
		public static float fogDensity;
	}

	public static class Gizmos
	{
		/// <summary>
		/// Draws nothing in this stub; Unity shows the icon in the Scene view.
		/// </summary>
		public static void DrawIcon(Vector3 center, string name) { }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.All)]
	public sealed class ExecuteInEditMode : Attribute { }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type type;
		public RequireComponent(Type requiredComponent) { type = requiredComponent; }
	}
}
