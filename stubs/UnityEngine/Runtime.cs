// Stand-in for UnityEngine (Unity 4 engine API): Time, Input, Screen, Camera and their enums, driven by Host.
using System.Collections.Generic;

namespace UnityEngine {
	public static class Time {
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static int frameCount { get; internal set; }
	}

	public static class Input {
		internal static Vector3 position;
		internal static bool held, wasHeld, down, up;
		internal static HashSet<KeyCode> nextKeys = new HashSet<KeyCode>(), keys = new HashSet<KeyCode>();
		internal static void NextFrame() {
			down = held && !wasHeld; up = !held && wasHeld; wasHeld = held;
			keys = nextKeys; nextKeys = new HashSet<KeyCode>();
		}
		internal static void Clear() { position = Vector3.zero; held = wasHeld = down = up = false; keys.Clear(); nextKeys.Clear(); }
		public static Vector3 mousePosition => position;
		public static bool GetMouseButton(int button) => button == 0 && held;
		public static bool GetMouseButtonDown(int button) => button == 0 && down;
		public static bool GetMouseButtonUp(int button) => button == 0 && up;
		public static bool GetKeyDown(KeyCode key) => keys.Contains(key);
	}

	public static class Screen {
		/// <summary>
		/// The screen is fixed at 800 by 480 pixels here, whereas Unity reports the real size of
		/// the display or window.
		/// </summary>
		public static int width { get; private set; } = 800;
		public static int height { get; private set; } = 480;
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
	}

	public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5, Landscape = 3 }
	public sealed class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }

	public enum KeyCode {
		None = 0, Backspace = 8, Return = 13, Escape = 27, Space = 32, Menu = 319
	}

	// An orthographic camera: the screen (Screen.width x Screen.height pixels) shows 2*orthographicSize world units of height around the camera.
	public sealed class Camera : Behaviour {
		public bool orthographic = true;
		public float orthographicSize = 5;
		/// <summary>
		/// If no active camera is tagged MainCamera, this stub returns any active camera, unlike
		/// Unity, which then returns null.
		/// </summary>
		public static Camera main {
			get {
				Camera any = null;
				foreach (var g in Host.objects) {
					if (g.destroyed || !g.activeInHierarchy) continue;
					foreach (var c in g.comps) if (c is Camera cam && cam.on && !cam.destroyed) { if (g.tag == "MainCamera") return cam; any ??= cam; }
				}
				return any;
			}
		}
		float Unit => 2 * orthographicSize / Screen.height;
		/// <summary>
		/// This maps points as an orthographic camera would, even when orthographic is false, and
		/// ignores the camera's rotation, unlike Unity, which uses the camera's actual projection.
		/// </summary>
		public Vector3 ScreenToWorldPoint(Vector3 p) {
			var c = transform.position;
			return new Vector3(c.x + (p.x - Screen.width / 2f) * Unit, c.y + (p.y - Screen.height / 2f) * Unit, c.z + p.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 p) {
			var c = transform.position;
			return new Vector3((p.x - c.x) / Unit + Screen.width / 2f, (p.y - c.y) / Unit + Screen.height / 2f, p.z - c.z);
		}
	}
}
