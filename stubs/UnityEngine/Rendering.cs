// Stand-in for UnityEngine (Unity 4 engine API): rendering, sound and animation kept as data only; Debug and GUI.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public class Material : Object {
		public Color color = Color.white;
		public Texture mainTexture;
		public Material() { name = "Material"; }
		public Material(Material source) { name = source.name; color = source.color; mainTexture = source.mainTexture; }
	}

	public class Renderer : Component {
		bool shown = true;
		Material mat;
		[NonSerialized] bool own;
		public bool enabled { get => shown; set => shown = value; }
		public string sortingLayerName = "Default";
		public int sortingOrder;
		// Like Unity, .material gives this renderer its own copy of the shared material.
		public Material material { get { if (!own) { mat = mat == null ? new Material() : new Material(mat); own = true; } return mat; } set { mat = value; own = true; } }
	}
	public sealed class MeshRenderer : Renderer { }

	public sealed class SpriteRenderer : Renderer {
		public Sprite sprite;
		public Color color = Color.white;
	}

	public sealed class Sprite : Object {
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public Vector2 pivot { get; private set; }
		public float pixelsPerUnit { get; private set; } = 100;
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => Create(texture, rect, pivot, 100);
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) =>
			new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), pixelsPerUnit = pixelsPerUnit, name = texture?.name ?? "" };
	}

	public class TextMesh : Component {
		public string text = "";
		public Color color = Color.white;
	}

	public sealed class LineRenderer : Renderer {
		public Vector3[] positions = new Vector3[2];
		public float startWidth = 1, endWidth = 1;
		public Color startColor = Color.white, endColor = Color.white;
		public void SetVertexCount(int count) => Array.Resize(ref positions, Math.Max(0, count));
		public void SetPosition(int index, Vector3 position) { if (index >= 0 && index < positions.Length) positions[index] = position; }
		public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
		public void SetColors(Color start, Color end) { startColor = start; endColor = end; }
	}

	public class Gradient {	// the clip's colour keys are art: every time is white
		public Color Evaluate(float time) => Color.white;
	}

	public sealed class AudioClip : Object {
	}
	public class AudioSource : Behaviour {
		public static AudioClip lastClip; // stand-in: the last clip played through PlayClipAtPoint
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) => lastClip = clip;
	}
	public sealed class AudioListener : Behaviour {
		public static float volume { get; set; } = 1;
	}

	// No clips: parameters are kept; Host.AnimationEvent attaches clip events to triggers.
	public class Animator : Behaviour {
		readonly Dictionary<string, object> values = new Dictionary<string, object>();
		public void SetTrigger(string name) { values[name] = true; Host.Triggered(this, name); }
		public void SetBool(string name, bool value) => values[name] = value;
		public bool GetBool(string name) => values.TryGetValue(name, out var v) && v is bool b && b;
	}

	public static class Debug {
		public static void Log(object message) => Host.Output.WriteLine(message?.ToString() ?? "Null");
		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
	}

	public class GUI {
		// pressed in the frame the mouse goes down inside it (GUI space: pixels, y from the top)
		public static bool Button(Rect position, string text) {
			float x = Input.position.x, y = Screen.height - Input.position.y;
			return Input.down && x >= position.x && x <= position.xMax && y >= position.y && y <= position.yMax;
		}
	}
}
