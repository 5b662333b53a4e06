// Stand-in for the rest of the Unity engine that the game's scripts call (namespace UnityEngine and its
// UI, EventSystems and Advertisements namespaces). Not Unity's code. PlayerPrefs keeps a real file, the
// NavMeshAgent really moves and Physics.Raycast really finds box colliders; sound, animation, fog, links,
// quitting and Unity Ads only print one line of what a player would see or hear.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public enum KeyCode { Escape }

	public static class Input
	{
		/// <summary>Keys that the start presses: down for one frame, up the frame after.</summary>
		public static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		static HashSet<KeyCode> keysUp = new HashSet<KeyCode>();

		public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
		public static bool GetKeyUp(KeyCode key) => keysUp.Contains(key);

		internal static void EndFrame()
		{
			keysUp = keysDown;
			keysDown = new HashSet<KeyCode>();
		}
	}

	/// <summary>Saved settings, kept in a file of key=value lines so they outlive a launch.</summary>
	public static class PlayerPrefs
	{
		public static string path = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");

		static Dictionary<string, string> Read() => File.Exists(path) ? File.ReadAllLines(path).Select(l => l.Split('=', 2)).ToDictionary(p => p[0], p => p[1]) : new Dictionary<string, string>();

		public static int GetInt(string key, int defaultValue = 0) => Read().TryGetValue(key, out var value) ? int.Parse(value) : defaultValue;
		public static string GetString(string key, string defaultValue = "") => Read().TryGetValue(key, out var value) ? value : defaultValue;

		public static void SetInt(string key, int value)
		{
			var prefs = Read();
			prefs[key] = value.ToString();
			File.WriteAllLines(path, prefs.Select(p => p.Key + "=" + p.Value));
		}
	}

	public static class Application
	{
		// The scene is swapped at the end of the frame.
		public static void LoadLevel(int index) => Engine.pending = index;
		public static void OpenURL(string url) => Engine.Say("open " + url);

		public static void Quit()
		{
			Engine.quit = true;
			Engine.Say("quit");
		}
	}

	public static class Debug
	{
		public static void Log(object message) => Engine.Say(message?.ToString());
		public static void LogError(object message) => Engine.Say("error: " + message);
	}

	public class AudioClip : Object { }

	public class Sprite : Object { }

	public static class AudioListener
	{
		static float level = 1f;

		public static float volume
		{
			get => level;
			set
			{
				if (level != value) Engine.Say("volume " + value);
				level = value;
			}
		}
	}

	public class AudioSource : Behaviour
	{
		public void PlayOneShot(AudioClip clip)
		{
			if (enabled && AudioListener.volume > 0) Engine.Say("sound " + clip.name);
		}
	}

	public class Animator : Behaviour
	{
		public float speed = 1f;
		public void SetTrigger(string trigger) => Engine.Say("animation " + name + " " + trigger);
	}

	public static class RenderSettings
	{
		static float density;

		public static float fogDensity
		{
			get => density;
			set
			{
				density = value;
				Engine.Say("fog " + value);
			}
		}
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
	}

	/// <summary>Moves its object straight toward the destination at speed units a second.</summary>
	public class NavMeshAgent : MonoBehaviour
	{
		public float speed = 3.5f;
		Vector3? destination;

		public void SetDestination(Vector3 target) => destination = target;

		void Update()
		{
			if (destination == null) return;
			var way = destination.Value - transform.position;
			float distance = way.magnitude;
			if (distance > 0) transform.position = transform.position + way * (Math.Min(speed * Time.deltaTime, distance) / distance);
		}
	}

	public class Collider : Component
	{
		public bool enabled = true;
	}

	/// <summary>A box around its object's position, lined up with the world's axes.</summary>
	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
	}

	public struct RaycastHit
	{
		public Collider collider;
		public float distance;
	}

	public static class Physics
	{
		// The nearest enabled BoxCollider of an active object that the ray crosses.
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity)
		{
			hitInfo = new RaycastHit { distance = maxDistance };
			var o = origin.N;
			var d = System.Numerics.Vector3.Normalize(direction.N);
			foreach (var box in Engine.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<BoxCollider>()).Where(b => b.enabled))
			{
				var c = (box.transform.position + box.center).N;
				var half = box.size.N / 2;
				float near = 0, far = hitInfo.distance;
				for (int i = 0; i < 3; i++)
				{
					float t1 = (c[i] - half[i] - o[i]) / d[i], t2 = (c[i] + half[i] - o[i]) / d[i];
					near = Math.Max(near, Math.Min(t1, t2));
					far = Math.Min(far, Math.Max(t1, t2));
				}
				if (near <= far && near < hitInfo.distance) hitInfo = new RaycastHit { collider = box, distance = near };
			}
			return hitInfo.collider != null;
		}
	}
}

namespace UnityEngine.UI
{
	public class Button : Component { }

	public class Image : Component
	{
		public Sprite sprite;
	}
}

namespace UnityEngine.EventSystems
{
	public class PointerEventData { }

	public interface IPointerClickHandler
	{
		void OnPointerClick(PointerEventData eventData);
	}
}

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback;
	}

	/// <summary>Unity Ads: an ad service, so no network; it records what was asked and the ad plays to its end.</summary>
	public static class Advertisement
	{
		static string gameId;
		public static bool isSupported = true;

		public static void Initialize(string appId)
		{
			gameId = appId;
			Engine.Say("Unity Ads initialised for " + appId);
		}

		public static bool IsReady() => gameId != null;

		public static void Show(string placementId, ShowOptions showOptions)
		{
			Engine.Say("Unity Ads shows " + (placementId ?? "the default placement"));
			showOptions?.resultCallback?.Invoke(ShowResult.Finished);
		}
	}
}
