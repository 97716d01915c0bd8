// The stand-in's host API (no Unity counterpart): scene builders, frames, reset, folders, the screen as text, clicks.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class Engine
	{
		public static string ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");
		static string dataPath = Path.Combine(Path.GetTempPath(), "unity-data-" + Guid.NewGuid().ToString("N"));

		public static string DataPath
		{
			get { Directory.CreateDirectory(dataPath); return dataPath; }
			set { dataPath = value; }
		}

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Component> created = new List<Component>();
		internal static List<Component> pendingStart = new List<Component>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<KeyValuePair<Object, double>> destroys = new List<KeyValuePair<Object, double>>();
		static readonly Dictionary<int, KeyValuePair<string, Action>> scenes = new Dictionary<int, KeyValuePair<string, Action>>();
		static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
		static int pendingScene = -1;
		static AsyncOperation pendingOp;
		internal static Scene activeScene;
		internal static int building;
		internal static bool loadingPrefab, inEndOfFrame;
		internal static GameObject creating;

		// Active objects get OnDisable first, as when a scene unloads, so they leave static events.
		public static void Reset()
		{
			foreach (GameObject g in objects.ToArray())
				if (!g.destroyed && g.inScene && (object)g.tr.parentT == null && g.activeInHierarchy) disableTree(g);
			// Objects are marked destroyed without OnDestroy, whereas a Unity scene unload sends
			// OnDestroy to every component.
			foreach (GameObject g in objects)
			{
				g.destroyed = true;
				foreach (Component c in g.comps) c.destroyed = true;
			}
			foreach (Object o in Resources.cache.Values)
				if (o is GameObject g) kill(g);
				else o.destroyed = true;
			foreach (Coroutine c in coroutines) c.done = true;
			objects.Clear();
			created.Clear();
			pendingStart.Clear();
			coroutines.Clear();
			destroys.Clear();
			scenes.Clear();
			Resources.cache.Clear();
			pendingScene = -1;
			pendingOp = null;
			activeScene = new Scene();
			building = 0;
			Time.t = Time.ut = 0;
			Time.frameCount = 0;
			Time.timeScale = 1f;
		}

		public static void RegisterScene(int buildIndex, string name, Action build)
		{
			scenes[buildIndex] = new KeyValuePair<string, Action>(name, build);
		}

		public static void RunFrames(int n)
		{
			for (int i = 0; i < n; i++) Frame();
		}

		public static bool RunUntil(Func<bool> condition, int maxFrames = 100000)
		{
			for (int i = 0; i < maxFrames; i++)
			{
				if (condition()) return true;
				Frame();
			}
			return condition();
		}

		public static void Frame()
		{
			Time.frameCount++;
			Time.ut += Time.step;
			Time.t += Time.step * Time.timeScale;
			loadPendingScene();
			List<Component> starting = pendingStart;
			pendingStart = new List<Component>();
			foreach (Component c in starting)
			{
				if (c.destroyed) continue;
				if (!c.go.activeInHierarchy || !isEnabled(c)) { pendingStart.Add(c); continue; }
				c.started = true;
				if (send(c, "Start") is IEnumerator e) ((MonoBehaviour)c).StartCoroutine(e);
			}
			// FixedUpdate runs at most once per frame. Unity runs it zero or more times a frame at
			// a fixed timestep.
			if (Time.timeScale > 0f) call("FixedUpdate");
			call("Update");
			stepCoroutines(false);
			call("LateUpdate");
			inEndOfFrame = true;
			stepCoroutines(true);
			inEndOfFrame = false;
			for (bool any = true; any; )
			{
				any = false;
				foreach (KeyValuePair<Object, double> d in destroys.ToArray())
					if (d.Value <= Time.t + 1e-6)
					{
						destroys.Remove(d);
						destroyNow(d.Key);
						any = true;
					}
			}
			objects.RemoveAll(g => g.destroyed);
			coroutines.RemoveAll(c => c.done);
		}

		public static string Screen()
		{
			StringBuilder sb = new StringBuilder();
			foreach (GameObject g in objects)
				if (!g.destroyed && (object)g.tr.parentT == null) screenLines(g, 0, sb);
			return sb.ToString();
		}

		public static void PrintScreen() { Console.Write(Screen()); }

		// The application's quit: OnApplicationQuit to every live component, as Unity sends it.
		public static void Quit()
		{
			// Only OnApplicationQuit is sent and nothing is torn down. After quitting, Unity goes
			// on to send OnDisable and OnDestroy to every object.
			foreach (GameObject g in objects.ToArray())
				foreach (Component c in g.comps.ToArray())
					if (c.awoken && !c.destroyed) send(c, "OnApplicationQuit");
		}

		static void screenLines(GameObject g, int depth, StringBuilder sb)
		{
			if (!g.self) return;
			sb.Append(' ', depth * 2).Append(g.name);
			foreach (Component c in g.comps)
			{
				if (!isEnabled(c)) continue;
				foreach (PropertyInfo p in c.GetType().GetProperties())
					if (p.Name == "text" && p.PropertyType == typeof(string) && p.GetIndexParameters().Length == 0)
					{
						string s = (string)p.GetValue(c);
						if (!string.IsNullOrEmpty(s)) sb.Append(": ").Append(s.Replace("\n", "\\n"));
						break;
					}
			}
			sb.Append('\n');
			foreach (Transform t in g.tr.children) screenLines(t.go, depth + 1, sb);
		}

		// A click on an active object: its enabled click handlers, then an interactable Button's onClick.
		public static void Click(GameObject go)
		{
			if (!go.activeInHierarchy) throw new InvalidOperationException("Click on inactive object " + go.name);
			// Only the clicked object's own handlers run. Unity's event system would pass the
			// click up to the nearest parent that handles it.
			foreach (Component c in go.comps.ToArray())
				if (c is EventSystems.IPointerClickHandler h && isEnabled(c))
					try { h.OnPointerClick(new EventSystems.PointerEventData()); }
					catch (Exception e) { logException(e); }
			UI.Button b = go.GetComponent<UI.Button>();
			if (b != null && b.enabled && b.interactable)
				try { b.onClick.Invoke(); }
				catch (Exception e) { logException(e); }
		}

		// --- scenes ---

		internal static int sceneIndex(int index, string name)
		{
			foreach (KeyValuePair<int, KeyValuePair<string, Action>> s in scenes)
				if (s.Key == index || (name != null && s.Value.Key == name)) return s.Key;
			throw new ArgumentException("No scene registered as " + (name ?? index.ToString()));
		}

		internal static void requestScene(int index, AsyncOperation op)
		{
			pendingScene = index;
			pendingOp = op;
		}

		static void loadPendingScene()
		{
			if (pendingScene < 0) return;
			AsyncOperation op = pendingOp;
			// Progress rises by 0.45 each frame, reaching 0.9 on the second frame. The scene
			// activates on a later frame, once allowSceneActivation is true. Unity's load time
			// instead depends on the scene's content.
			if (op != null && op.progress < 0.9f) { op.progress = Math.Min(0.9f, op.progress + 0.45f); return; }
			if (op != null && !op.allowSceneActivation) return;
			int index = pendingScene;
			pendingScene = -1;
			pendingOp = null;
			foreach (GameObject g in objects.ToArray())
				if (!g.destroyed && !g.keep && (object)g.tr.parentT == null) destroyNow(g);
			activeScene = new Scene { name = scenes[index].Key };
			building++;
			try { scenes[index].Value(); }
			finally { building--; }
			flush();
			if (op != null)
			{
				op.progress = 1f;
				op.isDone = true;
			}
		}

		// --- lifecycle ---

		static bool isEnabled(Component c) { return !(c is Behaviour) || ((Behaviour)c).on; }

		// Awake (and OnEnable) for components created while nothing was being built, once their object is active.
		internal static void flush()
		{
			if (building > 0) return;
			while (created.Count > 0)
			{
				Component[] list = created.ToArray();
				created.Clear();
				foreach (Component c in list)
					if (!c.awoken && !c.destroyed && c.go.activeInHierarchy) wake(c);
			}
		}

		static void wake(Component c)
		{
			c.awoken = true;
			pendingStart.Add(c);
			send(c, "Awake");
			if (isEnabled(c) && !c.destroyed && c.go.activeInHierarchy) send(c, "OnEnable");
		}

		internal static void activeChanged(GameObject g, bool active)
		{
			if (!g.inScene) return;
			if (active) enableTree(g);
			else disableTree(g);
		}

		static void enableTree(GameObject g)
		{
			foreach (Component c in g.comps.ToArray())
			{
				if (c is Transform || c.destroyed || !g.activeInHierarchy) continue;
				if (!c.awoken) { if (building == 0) wake(c); }
				else if (isEnabled(c)) send(c, "OnEnable");
			}
			foreach (Transform t in g.tr.children.ToArray())
				if (t.go.self) enableTree(t.go);
		}

		static void disableTree(GameObject g)
		{
			foreach (Component c in g.comps.ToArray())
			{
				if (c.awoken && !c.destroyed && isEnabled(c)) send(c, "OnDisable");
				if (c is MonoBehaviour m) m.StopAllCoroutines();
			}
			foreach (Transform t in g.tr.children.ToArray())
				if (t.go.self) disableTree(t.go);
		}

		internal static void destroyNow(Object o)
		{
			if (o.destroyed || o is Transform) return;
			if (o is GameObject g)
			{
				if (g.inScene && g.activeInHierarchy) disableTree(g);
				kill(g);
				if ((object)g.tr.parentT != null) g.tr.parentT.children.Remove(g.tr);
			}
			else if (o is Component c)
			{
				if (c.awoken && isEnabled(c) && c.go.activeInHierarchy) send(c, "OnDisable");
				if (c.awoken) send(c, "OnDestroy");
				if (c is MonoBehaviour m) m.StopAllCoroutines();
				c.destroyed = true;
				c.go.comps.Remove(c);
			}
			else o.destroyed = true;
		}

		static void kill(GameObject g)
		{
			foreach (Component c in g.comps.ToArray())
			{
				if (c.awoken && !c.destroyed) send(c, "OnDestroy");
				if (c is MonoBehaviour m) m.StopAllCoroutines();
				c.destroyed = true;
			}
			g.destroyed = true;
			foreach (Transform t in g.tr.children.ToArray()) kill(t.go);
		}

		// --- messages and coroutines ---

		static void call(string message)
		{
			List<Component> due = new List<Component>();
			foreach (GameObject g in objects)
				if (!g.destroyed && g.activeInHierarchy)
					foreach (Component c in g.comps)
						if (c.started && isEnabled(c) && findMethod(c.GetType(), message, 0) != null) due.Add(c);
			foreach (Component c in due)
				if (!c.destroyed && isEnabled(c) && c.go.activeInHierarchy) send(c, message);
		}

		static void stepCoroutines(bool endOfFrame)
		{
			foreach (Coroutine c in coroutines.ToArray())
				if (c.ready(endOfFrame)) c.step();
		}

		internal static object send(Component c, string message)
		{
			MethodInfo m = findMethod(c.GetType(), message, 0);
			return m == null ? null : invoke(c, m, null);
		}

		// The first method of that name, private and inherited included, with that many parameters (-1: none or one).
		internal static MethodInfo findMethod(Type type, string name, int parameters)
		{
			var key = (type, name, parameters);
			MethodInfo found;
			if (methods.TryGetValue(key, out found)) return found;
			for (Type t = type; t != null && found == null; t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					int n = m.GetParameters().Length;
					if (m.Name == name && (parameters < 0 ? n <= 1 : n == parameters)) { found = m; break; }
				}
			return methods[key] = found;
		}

		// Exceptions in game code are logged and the frame goes on, as in Unity.
		internal static object invoke(object target, MethodInfo m, object[] args)
		{
			try { return m.Invoke(target, args); }
			catch (TargetInvocationException e) { logException(e.InnerException); return null; }
		}

		internal static void logException(Exception e) { Console.Error.WriteLine(e); }

		internal static object newInstance(Type t)
		{
			return t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(t, true)
				: System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
		}
	}
}
