// Stand-in for the Unity engine (namespace UnityEngine), which runs on no machine here. Not Unity's code:
// game objects, components and transforms, SendMessage, and the frame loop that the start drives, with
// Awake, OnEnable, Start, Update, coroutines, delayed Destroy and scene loading by build index.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public class Object
	{
		public string name;

		public static void Destroy(Object obj, float t = 0f)
		{
			// A destroyed component is never removed in this stub, and a destroyed object gets no
			// OnDisable or OnDestroy: only a GameObject is taken out, at the end of the first
			// frame whose time has reached the delay. Unity also removes components, and it calls
			// those methods.
			Engine.destroyAt.Add((obj, Time.time + t));
		}
	}

	public class GameObject : Object
	{
		public string tag = "Untagged";
		public readonly Transform transform;
		internal readonly List<Component> components = new List<Component>();
		internal bool destroyed;
		bool active = true;

		public GameObject(string name = "GameObject")
		{
			this.name = name;
			transform = AddComponent<Transform>();
			Engine.objects.Add(this);
		}

		public bool activeSelf => active;
		public bool activeInHierarchy => active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public void SetActive(bool value)
		{
			if (active == value) return;
			active = value;
			if (Engine.building) return;
			Engine.Say((value ? "shown " : "hidden ") + name);
			// Deactivating calls no OnDisable here and only stops the object's coroutines, while
			// Unity calls OnDisable on its enabled behaviours. Activating wakes the object and its
			// active children through Activate.
			if (activeInHierarchy) Engine.Activate(this);
			else Engine.StopInactive();
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public Component AddComponent(Type type)
		{
			// Adding a component calls no Awake or OnEnable in this stub, unlike Unity, which
			// calls both at once when the object is active. Only scene loading or a later
			// SetActive(true) wakes it, though Frame still gives it Start and Update.
			var component = (Component)Activator.CreateInstance(type);
			component.gameObject = this;
			component.name = name;
			components.Add(component);
			return component;
		}

		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => transform.Send(methodName, value, options, false);
		public void SendMessage(string methodName, SendMessageOptions options) => transform.Send(methodName, null, options, false);

		// Calls the method on each MonoBehaviour of this active object that has it, with the value, or
		// without it where the method takes none.
		internal bool Deliver(string methodName, object value)
		{
			bool received = false;
			if (!activeInHierarchy) return false;
			foreach (var behaviour in components.OfType<MonoBehaviour>().ToList())
			{
				var method = behaviour.GetType().GetMethods(Engine.Members).FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length <= 1);
				if (method == null) continue;
				Engine.Invoke(method, behaviour, method.GetParameters().Length == 0 ? null : new[] { value });
				received = true;
			}
			return received;
		}

		internal void Kill()
		{
			destroyed = true;
			Engine.objects.Remove(this);
			foreach (Transform child in transform) child.gameObject.Kill();
			transform.parent = null;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public T GetComponent<T>() => gameObject.GetComponent<T>();

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => Send(methodName, value, options, false);
		public void SendMessage(string methodName, SendMessageOptions options) => Send(methodName, null, options, false);
		public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => Send(methodName, value, options, true);
		public void SendMessageUpwards(string methodName, SendMessageOptions options) => Send(methodName, null, options, true);

		internal void Send(string methodName, object value, SendMessageOptions options, bool upwards)
		{
			bool received = false;
			for (var t = transform; t != null; t = upwards ? t.parent : null) received |= t.gameObject.Deliver(methodName, value);
			if (!received && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
	}

	public class Behaviour : Component
	{
		/// <summary>
		/// Setting enabled here only writes the field, so no OnEnable or OnDisable runs. Unity
		/// calls them when the value changes on an active object.
		/// </summary>
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			var coroutine = new Coroutine { owner = this, routine = routine };
			Engine.coroutines.Add(coroutine);
			coroutine.Step();
			return coroutine;
		}

		public void StopCoroutine(IEnumerator routine)
		{
			Engine.coroutines.RemoveAll(c => c.routine == routine);
		}

		public static void print(object message) => Debug.Log(message);
	}

	public class Coroutine
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal float until;
		internal int frame;
		internal bool endOfFrame;

		// Runs to the next yield and notes what it waits for: scaled seconds, the end of the frame, or the next frame.
		internal void Step()
		{
			if (!routine.MoveNext())
			{
				Engine.coroutines.Remove(this);
				return;
			}
			until = Time.time + (routine.Current is WaitForSeconds wait ? wait.seconds : 0f);
			endOfFrame = routine.Current is WaitForEndOfFrame;
			frame = Engine.frame;
		}
	}

	public class WaitForSeconds
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class WaitForEndOfFrame { }

	public static class Time
	{
		public static float deltaTime;
		public static float time;
		public static float timeScale = 1f;
	}

	/// <summary>
	/// The frame loop and the scenes by build index, which the start registers and drives.
	/// </summary>
	public static class Engine
	{
		public const float step = 0.02f;
		public static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
		public static readonly List<GameObject> objects = new List<GameObject>();
		public static int scene = -1;
		public static bool quit;
		internal static int? pending;
		internal static bool building;
		internal static int frame;
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<(Object obj, float at)> destroyAt = new List<(Object, float)>();
		internal const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		public static void Say(string line) => Console.WriteLine(line);

		/// <summary>Active objects' enabled behaviours.</summary>
		public static IEnumerable<MonoBehaviour> Live() => objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>()).Where(b => b.enabled);

		public static void Load(int index)
		{
			pending = null;
			if (!scenes.ContainsKey(index))
			{
				Debug.LogError("scene " + index + " is not in the build");
				return;
			}
			objects.Clear();
			coroutines.Clear();
			destroyAt.Clear();
			scene = index;
			Say("scene " + index + " loaded");
			building = true;
			scenes[index]();
			building = false;
			foreach (var go in objects.ToList())
				if (go.activeInHierarchy)
					foreach (var behaviour in go.components.OfType<MonoBehaviour>().Where(b => !b.awoken).ToList()) Wake(behaviour);
		}

		internal static void Activate(GameObject go)
		{
			foreach (var behaviour in go.components.OfType<MonoBehaviour>().ToList()) Wake(behaviour);
			foreach (Transform child in go.transform)
				if (child.gameObject.activeSelf) Activate(child.gameObject);
		}

		static void Wake(MonoBehaviour behaviour)
		{
			if (!behaviour.awoken)
			{
				behaviour.awoken = true;
				Call(behaviour, "Awake");
			}
			if (behaviour.enabled) Call(behaviour, "OnEnable");
		}

		static void Call(MonoBehaviour behaviour, string method)
		{
			var info = behaviour.GetType().GetMethod(method, Members, Type.EmptyTypes);
			if (info != null) Invoke(info, behaviour, null);
		}

		public static void Invoke(MethodInfo method, object target, object[] args) => method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);

		public static void Frame()
		{
			frame++;
			Time.deltaTime = step * Time.timeScale;
			Time.time += Time.deltaTime;
			foreach (var behaviour in Live().ToList())
			{
				if (!behaviour.gameObject.activeInHierarchy || !behaviour.enabled) continue;
				if (!behaviour.started)
				{
					behaviour.started = true;
					Call(behaviour, "Start");
				}
				Call(behaviour, "Update");
			}
			foreach (var c in coroutines.ToList())
				if (!c.endOfFrame && Time.time >= c.until && c.frame < frame) Resume(c);
			foreach (var c in coroutines.ToList())
				if (c.endOfFrame) Resume(c);
			foreach (var d in destroyAt.Where(d => Time.time >= d.at).ToList())
			{
				destroyAt.Remove(d);
				(d.obj as GameObject)?.Kill();
			}
			StopInactive();
			Input.EndFrame();
			if (pending != null) Load(pending.Value);
		}

		static void Resume(Coroutine c)
		{
			if (coroutines.Contains(c)) c.Step();
		}

		// A coroutine stops for good once its object is deactivated or destroyed.
		internal static void StopInactive() => coroutines.RemoveAll(c => !c.owner.gameObject.activeInHierarchy);
	}
}
