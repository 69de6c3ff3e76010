// Stand-in for the Unity engine (not the engine): time, input, the application, saved preferences,
// coroutine waits, and EngineHost, the player loop that the example and the tests drive.
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get; internal set; }
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			System.Console.WriteLine(message);
		}
	}

	public enum KeyCode
	{
		Escape
	}

	public static class Input
	{
		public static bool GetKeyUp(KeyCode key)
		{
			return EngineHost.keysUp.Contains(key);
		}
	}

	public enum SystemLanguage
	{
		English,
		Russian
	}

	public static class Application
	{
		/// <summary>Russian when the machine's UI culture is Russian (LANG=ru_RU.UTF-8), else English.</summary>
		public static SystemLanguage systemLanguage
		{
			get { return CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "ru" ? SystemLanguage.Russian : SystemLanguage.English; }
		}

		public static void Quit()
		{
			Debug.Log("[application] quit");
			EngineHost.QuitRequested = true;
		}

		public static void OpenURL(string url)
		{
			Debug.Log("[application] open " + url);
		}
	}

	/// <summary>Saved values, kept in memory for the run.</summary>
	public static class PlayerPrefs
	{
		internal static readonly Dictionary<string, object> values = new Dictionary<string, object>();

		public static int GetInt(string key)
		{
			object value;
			return values.TryGetValue(key, out value) && value is int ? (int)value : 0;
		}

		public static void SetInt(string key, int value)
		{
			values[key] = value;
		}

		public static string GetString(string key)
		{
			object value;
			return values.TryGetValue(key, out value) && value is string ? (string)value : "";
		}

		public static void SetString(string key, string value)
		{
			values[key] = value;
		}
	}

	public class WaitForSeconds
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public class WaitForEndOfFrame
	{
	}

	/// <summary>
	/// The host part of the stand-in, for the example and the tests: it runs frames as the engine's
	/// player loop does, loads registered scenes, presses keys and clears everything between runs.
	/// </summary>
	public static class EngineHost
	{
		class Routine
		{
			public MonoBehaviour owner;
			public IEnumerator root;
			public Stack<IEnumerator> stack = new Stack<IEnumerator>();
			public int frame;
			public float resumeAt;
			public bool endOfFrame, stopped;
		}

		static readonly List<Routine> routines = new List<Routine>();
		static readonly Dictionary<string, System.Action> scenes = new Dictionary<string, System.Action>();
		internal static readonly List<AsyncOperation> loading = new List<AsyncOperation>();
		internal static readonly HashSet<KeyCode> keysUp = new HashSet<KeyCode>();
		static float time;
		static int frame;

		/// <summary>Set by Application.Quit: the example ends its run, a test only reads it.</summary>
		public static bool QuitRequested { get; internal set; }

		public static void RegisterScene(string name, System.Action build)
		{
			scenes[name] = build;
		}

		/// <summary>The key is released in the next frame.</summary>
		public static void PressKey(KeyCode key)
		{
			keysUp.Add(key);
		}

		/// <summary>Destroys every object and forgets coroutines, loads, keys and saved values.</summary>
		public static void Clear()
		{
			DestroyScene();
			routines.Clear();
			loading.Clear();
			keysUp.Clear();
			PlayerPrefs.values.Clear();
			QuitRequested = false;
			time = 0;
		}

		internal static void DestroyScene()
		{
			GameObject.all.Where(go => go.transform.parent == null).ToList().ForEach(Object.Destroy);
		}

		internal static void BuildScene(string name)
		{
			scenes[name]();
		}

		/// <summary>
		/// One frame of dt seconds: scene loads, Awake then Start once for each new active component,
		/// bodies moved by their velocity, Update, then the coroutines that are due.
		/// </summary>
		public static void Step(float dt)
		{
			frame++;
			time += dt;
			Time.deltaTime = dt;
			loading.ToList().ForEach(op => op.Advance());

			List<MonoBehaviour> behaviours = Active<MonoBehaviour>();
			foreach (MonoBehaviour b in behaviours.Where(b => !b.awoken))
			{
				b.awoken = true;
				Call(b, "Awake");
			}
			foreach (MonoBehaviour b in behaviours.Where(b => !b.started && b.enabled))
			{
				b.started = true;
				IEnumerator routine = Call(b, "Start") as IEnumerator;
				if (routine != null)
				{
					StartCoroutine(b, routine);
				}
			}
			foreach (Rigidbody body in Active<Rigidbody>().Where(r => r.constraints != RigidbodyConstraints.FreezeAll))
			{
				body.transform.position = body.transform.position + body.velocity * dt;
			}
			foreach (MonoBehaviour b in behaviours.Where(b => b.started && b.enabled))
			{
				if (b != null && b.gameObject.activeInHierarchy)
				{
					Call(b, "Update");
				}
			}
			ResumeRoutines(r => !r.endOfFrame && r.frame < frame && time >= r.resumeAt - 1e-4f);
			ResumeRoutines(r => r.endOfFrame);
			keysUp.Clear();
		}

		static List<T> Active<T>()
		{
			return GameObject.all.Where(go => go.activeInHierarchy).SelectMany(go => go.GetComponents<T>()).ToList();
		}

		static object Call(MonoBehaviour b, string message)
		{
			MethodInfo method = b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, System.Type.EmptyTypes, null);
			return method == null ? null : method.Invoke(b, null);
		}

		internal static void StartCoroutine(MonoBehaviour owner, IEnumerator root)
		{
			Routine r = new Routine { owner = owner, root = root };
			r.stack.Push(root);
			routines.Add(r);
			Advance(r);
		}

		internal static void StopCoroutine(IEnumerator root)
		{
			foreach (Routine r in routines.Where(r => r.root == root).ToList())
			{
				r.stopped = true;
				routines.Remove(r);
			}
		}

		static void ResumeRoutines(System.Func<Routine, bool> due)
		{
			foreach (Routine r in routines.Where(due).ToList())
			{
				if (r.owner == null || !r.owner.gameObject.activeInHierarchy)
				{
					routines.Remove(r);
				}
				else if (!r.stopped)
				{
					Advance(r);
				}
			}
		}

		/// <summary>Runs the routine to its next wait; a yielded IEnumerator runs nested first.</summary>
		static void Advance(Routine r)
		{
			while (r.stack.Count > 0)
			{
				IEnumerator top = r.stack.Peek();
				bool more = top.MoveNext();
				if (r.stopped)
				{
					return;
				}
				if (!more)
				{
					r.stack.Pop();
					continue;
				}
				if (top.Current is IEnumerator)
				{
					r.stack.Push((IEnumerator)top.Current);
					continue;
				}
				WaitForSeconds wait = top.Current as WaitForSeconds;
				r.frame = frame;
				r.endOfFrame = top.Current is WaitForEndOfFrame;
				r.resumeAt = time + (wait == null ? 0 : wait.seconds);
				return;
			}
			routines.Remove(r);
		}
	}
}
