// Stand-in for Unity's core runtime (UnityEngine.Object, GameObject, Component, Transform, MonoBehaviour,
// coroutines, Time, Resources): Unity is not on this machine. Engine.Frame(dt) runs one frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
	public enum Space { World, Self }

	public class Object
	{
		internal bool destroyed;
		string assetName;

		public virtual string name { get { return assetName; } set { assetName = value; } }

		public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }
		public static bool operator ==(Object a, Object b)
		{
			bool an = ReferenceEquals(a, null) || a.destroyed, bn = ReferenceEquals(b, null) || b.destroyed;
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return o is Object ? this == (Object)o : o == null && destroyed; }
		public override int GetHashCode() { return base.GetHashCode(); }

		public static void Destroy(Object obj) { if (obj) Engine.ScheduleDestroy(obj, 0f); }

		public static Object Instantiate(Object original) { return Engine.Clone(original, null, false, Vector3.zero, Quaternion.identity); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Engine.Clone(original, null, false, Vector3.zero, Quaternion.identity); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Engine.Clone(original, null, true, position, rotation); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return (T)Engine.Clone(original, parent, true, position, rotation); }

		public static T FindObjectOfType<T>() where T : Object { return (T)Engine.FindAll(typeof(T)).FirstOrDefault(); }
	}

	public class TextAsset : Object
	{
		string content;
		public TextAsset(string text) { content = text; }
		public string text { get { return content; } }
	}

	public static class Resources
	{
		internal static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>();
		/// <summary>The folder holding the game's Resources (copied beside the build).</summary>
		public static string folder = Path.Combine(AppContext.BaseDirectory, "Resources");

		/// <summary>Host/test side: makes an asset loadable under this name (a GameObject becomes a prefab, out of the scene).</summary>
		public static void Register(string name, Object asset)
		{
			var go = asset as GameObject;
			if (go != null) go.MakeAsset();
			registered[name] = asset;
		}

		public static Object Load(string path)
		{
			Object o;
			if (registered.TryGetValue(path, out o)) return o;
			string dir = Path.Combine(folder, Path.GetDirectoryName(path) ?? "");
			if (!Directory.Exists(dir)) return null;
			string file = Directory.GetFiles(dir, Path.GetFileName(path) + ".*").OrderBy(f => f).FirstOrDefault();
			if (file == null) return null;
			// Any matching file comes back as a TextAsset holding its text, whatever its
			// extension. Unity's Resources.Load returns the imported asset as its own type, such
			// as a texture or a prefab.
			return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
		}
	}

	public static class Time
	{
		/// <summary>
		/// Unlike Unity's read-only Time properties, these are plain fields. Only Engine.Frame
		/// advances them and Engine.Reset zeroes them, so nothing else moves time.
		/// </summary>
		public static float time;
		public static float deltaTime;
		public static float unscaledTime;
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool selfActive = true;
		internal bool asset;
		string objName;
		public string tag = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			objName = name;
			var t = new Transform();
			t.go = this;
			components.Add(t);
			Engine.objects.Add(this);
		}

		public override string name { get { return objName; } set { objName = value; } }
		public Transform transform { get { return (Transform)components[0]; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return selfActive; } }
		public bool activeInHierarchy
		{
			get { return !destroyed && selfActive && (transform.parentT == null || transform.parentT.go.activeInHierarchy); }
		}
		internal bool InScene { get { return !destroyed && !transform.Root.go.asset; } }
		internal bool Live { get { return InScene && activeInHierarchy; } }

		internal void MakeAsset() { asset = true; }

		public void SetActive(bool value)
		{
			if (selfActive == value) return;
			var before = Engine.Snapshot(this);
			selfActive = value;
			Engine.Transition(before);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			if (type == typeof(RectTransform) && !(transform is RectTransform))
			{
				var old = transform;
				var rt = new RectTransform();
				rt.go = this;
				rt.TakeOver(old);
				components[0] = rt;
				return rt;
			}
			var c = (Component)Activator.CreateInstance(type, true);
			c.go = this;
			components.Add(c);
			if (Live) Engine.Wake(c);
			return c;
		}

		public T GetComponent<T>() where T : class { return transform.GetComponent<T>(); }
		public T GetComponentInChildren<T>() where T : class { return transform.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : class { return transform.GetComponentsInChildren<T>(includeInactive); }

		public void SendMessage(string methodName, SendMessageOptions options) { Engine.Send(this, methodName, null, false, options); }

		public static GameObject Find(string name)
		{
			if (name.Contains("/"))
			{
				string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
				foreach (var root in Engine.objects.ToList())
				{
					if (root.Live && root.transform.parentT == null && root.name == parts[0])
					{
						var t = root.transform.Find(parts[1]);
						if (t != null && t.go.activeInHierarchy) return t.go;
					}
				}
				return null;
			}
			return Engine.objects.FirstOrDefault(g => g.Live && g.name == name);
		}
	}

	public class Component : Object
	{
		internal GameObject go;

		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }
		public string tag { get { return go.tag; } set { go.tag = value; } }
		public override string name { get { return go.name; } set { go.name = value; } }

		public T GetComponent<T>() where T : class { return go.components.Where(c => !c.destroyed).OfType<T>().FirstOrDefault(); }
		public Component GetComponent(Type type) { return go.components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c)); }
		public T[] GetComponents<T>() where T : class { return go.components.Where(c => !c.destroyed).OfType<T>().ToArray(); }

		public T GetComponentInChildren<T>() where T : class { return GetComponentsInChildren<T>(false).FirstOrDefault(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : class
		{
			var list = new List<T>();
			Collect(transform, includeInactive, list);
			return list.ToArray();
		}
		static void Collect<T>(Transform t, bool inactive, List<T> list) where T : class
		{
			if (!inactive && !t.go.activeInHierarchy) return;
			list.AddRange(t.go.components.Where(c => !c.destroyed).OfType<T>());
			foreach (var c in t.children) Collect(c, inactive, list);
		}
		public T GetComponentInParent<T>() where T : class
		{
			for (var t = transform; t != null; t = t.parentT)
			{
				var c = t.GetComponent<T>();
				if (c != null) return c;
			}
			return null;
		}
		public Component GetComponentInParent(Type type)
		{
			for (var t = transform; t != null; t = t.parentT)
			{
				var c = t.GetComponent(type);
				if (c != null) return c;
			}
			return null;
		}

		public void SendMessage(string methodName, SendMessageOptions options) { go.SendMessage(methodName, options); }
		public void SendMessage(string methodName) { go.SendMessage(methodName, SendMessageOptions.RequireReceiver); }
		// The host's messages with an argument (OnTriggerEnter from the physics).
		public void SendMessage(string methodName, object value) { Engine.Send(go, methodName, value, true, SendMessageOptions.RequireReceiver); }
	}

	public class Behaviour : Component
	{
		bool isEnabled = true;
		public virtual bool enabled
		{
			get { return isEnabled; }
			set
			{
				if (isEnabled == value) return;
				isEnabled = value;
				var mb = this as MonoBehaviour;
				if (mb != null && go != null && go.Live && mb.awoken) Engine.Call(mb, value ? "OnEnable" : "OnDisable");
			}
		}
	}

	public class Transform : Component, IEnumerable
	{
		internal Transform parentT;
		internal readonly List<Transform> children = new List<Transform>();
		Vector3 lPos;
		Quaternion lRot = Quaternion.identity;
		Vector3 lScale = Vector3.one;

		internal Transform Root { get { var t = this; while (t.parentT != null) t = t.parentT; return t; } }
		internal void TakeOver(Transform old)
		{
			lPos = old.lPos; lRot = old.lRot; lScale = old.lScale;
			children.AddRange(old.children);
			foreach (var c in children) c.parentT = this;
			parentT = old.parentT;
			if (parentT != null) parentT.children[parentT.children.IndexOf(old)] = this;
		}

		public Vector3 localPosition { get { return lPos; } set { lPos = value; } }
		public Quaternion localRotation { get { return lRot; } set { lRot = value; } }
		public Vector3 localScale { get { return lScale; } set { lScale = value; } }
		public Vector3 localEulerAngles { get { return lRot.eulerAngles; } set { lRot = Quaternion.Euler(value); } }

		public Vector3 position
		{
			get { return parentT == null ? lPos : parentT.TransformPoint(lPos); }
			set { lPos = parentT == null ? value : parentT.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return parentT == null ? lRot : parentT.rotation * lRot; }
			set { lRot = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		internal Vector3 lossyScale { get { return parentT == null ? lScale : Vector3.Scale(parentT.lossyScale, lScale); } }

		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } }

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 v = lPos + lRot * Vector3.Scale(lScale, p);
			return parentT == null ? v : parentT.TransformPoint(v);
		}
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 v = parentT == null ? p : parentT.InverseTransformPoint(p);
			v = Quaternion.Inverse(lRot) * (v - lPos);
			return new Vector3(Div(v.x, lScale.x), Div(v.y, lScale.y), Div(v.z, lScale.z));
		}
		static float Div(float a, float b) { return b == 0f ? 0f : a / b; }
		public Vector3 TransformDirection(Vector3 d) { return rotation * d; }

		public Transform parent { get { return parentT; } set { SetParent(value); } }
		public void SetParent(Transform p) { SetParent(p, true); }
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (p == parentT) return;
			Vector3 wp = position, ws = lossyScale;
			Quaternion wr = rotation;
			var before = Engine.Snapshot(go);
			if (parentT != null) parentT.children.Remove(this);
			parentT = p;
			if (p != null) p.children.Add(this);
			if (worldPositionStays)
			{
				position = wp; rotation = wr;
				var ps = p == null ? Vector3.one : p.lossyScale;
				lScale = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
			}
			Engine.Transition(before);
		}

		public int childCount { get { return children.Count; } }
		public int GetChildCount() { return children.Count; }
		public Transform GetChild(int index) { return children[index]; }
		public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }
		public Transform Find(string path)
		{
			Transform t = this;
			foreach (var part in path.Split('/'))
			{
				t = t.children.FirstOrDefault(c => !c.destroyed && c.go.name == part);
				if (t == null) return null;
			}
			return t;
		}

		public void Rotate(Vector3 eulers, Space relativeTo = Space.Self)
		{
			if (relativeTo == Space.Self) lRot = lRot * Quaternion.Euler(eulers);
			else rotation = Quaternion.Euler(eulers) * rotation;
		}
		public void Rotate(Vector3 axis, float angle, Space relativeTo = Space.Self)
		{
			if (relativeTo == Space.Self) lRot = lRot * Quaternion.AngleAxis(angle, axis);
			else rotation = Quaternion.AngleAxis(angle, axis) * rotation;
		}
		public void Translate(Vector3 translation, Space relativeTo = Space.Self)
		{
			position += relativeTo == Space.Self ? TransformDirection(translation) : translation;
		}
		public void LookAt(Transform target, Vector3 worldUp) { LookAt(target.position, worldUp); }
		public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }
		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			Vector3 d = worldPosition - position;
			if (d != Vector3.zero) rotation = Quaternion.LookRotation(d, worldUp);
		}
	}

	public class RectTransform : Transform
	{
		public Vector2 sizeDelta;
		public Vector2 anchoredPosition
		{
			// Here this is just the x and y of localPosition. In Unity, anchoredPosition is
			// measured from the anchors, not from the parent's origin.
			get { return new Vector2(localPosition.x, localPosition.y); }
			set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
		}
		/// <summary>
		/// Only the width is set, from sizeDelta.x, and x, y and height stay 0. Unity works its
		/// rect out from the anchors, sizeDelta and pivot.
		/// </summary>
		public Rect rect { get { return new Rect { width = sizeDelta.x }; } }
	}

	public sealed class WaitForSeconds
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public sealed class WaitForFixedUpdate { }

	public sealed class Coroutine
	{
		internal readonly IEnumerator root;
		internal readonly string methodName;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal bool done;
		internal float wakeTime;
		internal int resumeFrame;
		internal bool waitFixed;
		internal Coroutine waitFor;

		internal Coroutine(IEnumerator routine, string methodName)
		{
			root = routine; this.methodName = methodName;
			stack.Push(routine);
		}

		internal bool Ready(bool fixedPhase)
		{
			if (done) return false;
			if (waitFor != null) return waitFor.done;
			if (waitFixed) return fixedPhase;
			return !fixedPhase && Engine.frameCount >= resumeFrame && Time.time >= wakeTime;
		}

		// Runs until the next yield that waits.
		internal void Step()
		{
			waitFor = null; waitFixed = false; wakeTime = 0f; resumeFrame = Engine.frameCount + 1;
			while (!done)
			{
				var top = stack.Peek();
				if (!top.MoveNext())
				{
					stack.Pop();
					if (stack.Count == 0) done = true;
					continue;
				}
				object y = top.Current;
				var nested = y as IEnumerator;
				if (nested != null) { stack.Push(nested); continue; }
				var co = y as Coroutine;
				if (co != null) { if (co.done) continue; waitFor = co; return; }
				var ws = y as WaitForSeconds;
				if (ws != null) { wakeTime = Time.time + ws.seconds; return; }
				if (y is WaitForFixedUpdate) { waitFixed = true; return; }
				return; // yield null: next frame
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;
		internal readonly List<Coroutine> coroutines = new List<Coroutine>();

		public static void print(object message) { Debug.Log(message); }

		public Coroutine StartCoroutine(IEnumerator routine) { return StartCoroutine(routine, null); }
		public Coroutine StartCoroutine(string methodName)
		{
			var m = Engine.FindMethod(GetType(), methodName, 0);
			if (m == null) throw new MissingMethodException(GetType().Name, methodName);
			return StartCoroutine((IEnumerator)m.Invoke(this, null), methodName);
		}
		Coroutine StartCoroutine(IEnumerator routine, string methodName)
		{
			if (!go.activeInHierarchy) throw new InvalidOperationException("Coroutine couldn't be started because the game object '" + go.name + "' is inactive!");
			var co = new Coroutine(routine, methodName);
			coroutines.Add(co);
			Engine.Guard(co.Step);
			if (co.done) coroutines.Remove(co);
			return co;
		}
		public void StopCoroutine(string methodName) { Stop(c => c.methodName == methodName); }
		public void StopCoroutine(IEnumerator routine) { Stop(c => c.root == routine); }
		public void StopCoroutine(Coroutine routine) { Stop(c => c == routine); }
		public void StopAllCoroutines() { Stop(c => true); }
		void Stop(Func<Coroutine, bool> which)
		{
			foreach (var c in coroutines.Where(which).ToList()) { c.done = true; coroutines.Remove(c); }
		}
	}

	/// <summary>The host: the scene's objects and the frame loop. Tests drive time with Frame.</summary>
	public static class Engine
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<KeyValuePair<Object, float>> pendingDestroy = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		internal static int frameCount;

		/// <summary>Runs one frame of dt seconds: Start, FixedUpdate, Update, coroutines, tweens, LateUpdate, destroys.</summary>
		public static void Frame(float dt = 1f / 60f)
		{
			Time.deltaTime = dt;
			Time.time += dt;
			Time.unscaledTime += dt;
			frameCount++;
			foreach (var b in Behaviours()) if (!b.started && b.awoken && Runs(b)) { b.started = true; Call(b, "Start"); }
			// FixedUpdate runs exactly once per Frame, whatever dt is. Unity runs it zero or more
			// times per frame on a fixed timestep. Because of this, coroutines waiting on
			// WaitForFixedUpdate also resume exactly once per Frame.
			foreach (var b in Behaviours()) if (Runs(b)) Call(b, "FixedUpdate");
			RunCoroutines(true);
			foreach (var b in Behaviours()) if (b.started && Runs(b)) Call(b, "Update");
			RunCoroutines(false);
			DG.Tweening.TweenRunner.Update(dt);
			foreach (var b in Behaviours()) if (b.started && Runs(b)) Call(b, "LateUpdate");
			Input.EndFrame();
			foreach (var p in pendingDestroy.ToList())
			{
				if (p.Value > Time.time) continue;
				pendingDestroy.Remove(p);
				DestroyNow(p.Key);
			}
		}

		/// <summary>Clears the scene and the stand-ins' static state, for a new test.</summary>
		public static void Reset()
		{
			foreach (var g in objects) { g.destroyed = true; foreach (var c in g.components) c.destroyed = true; }
			objects.Clear();
			pendingDestroy.Clear();
			Resources.registered.Clear();
			Time.time = Time.deltaTime = Time.unscaledTime = 0f;
			frameCount = 0;
			Physics.gravity = new Vector3(0f, -9.81f, 0f);
			Cursor.current = null;
			Input.Reset();
			DG.Tweening.TweenRunner.Clear();
			PlayerPrefs.Reset();
			Application.Reset();
			Screen.Reset();
			Social.Reset();
			AudioListener.volume = 1f;
			GameAnalyticsSDK.GameAnalytics.DesignEvents.Clear();
		}

		static bool Runs(MonoBehaviour b) { return !b.destroyed && b.enabled && b.go.Live; }
		static List<MonoBehaviour> Behaviours()
		{
			var list = new List<MonoBehaviour>();
			foreach (var g in objects.ToList())
				if (g.Live) list.AddRange(g.components.OfType<MonoBehaviour>());
			return list;
		}

		static void RunCoroutines(bool fixedPhase)
		{
			foreach (var b in Behaviours())
				foreach (var c in b.coroutines.ToList())
				{
					if (!b.coroutines.Contains(c) || !c.Ready(fixedPhase)) continue;
					Guard(c.Step);
					if (c.done) b.coroutines.Remove(c);
				}
		}

		/// <summary>
		/// An exception thrown by a script's message or coroutine is rethrown unwrapped and ends
		/// the Frame call. Unity logs such an exception and goes on with the other scripts and the
		/// rest of the frame.
		/// </summary>
		internal static void Guard(Action a)
		{
			try { a(); }
			catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
		}

		internal static MethodInfo FindMethod(Type type, string name, int args)
		{
			string key = type.FullName + "." + name + "/" + args;
			MethodInfo m;
			if (methods.TryGetValue(key, out m)) return m;
			for (var t = type; t != null && m == null; t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args);
			methods[key] = m;
			return m;
		}

		internal static bool Call(Component c, string name, object arg = null, bool hasArg = false)
		{
			var m = FindMethod(c.GetType(), name, hasArg ? 1 : 0);
			if (m == null && hasArg) m = FindMethod(c.GetType(), name, 0);
			if (m == null) return false;
			object result = null;
			Guard(() => result = m.Invoke(c, m.GetParameters().Length == 1 ? new[] { arg } : null));
			var routine = result as IEnumerator;
			var mb = c as MonoBehaviour;
			if (routine != null && mb != null) mb.StartCoroutine(routine);
			return true;
		}

		internal static void Send(GameObject g, string name, object arg, bool hasArg, SendMessageOptions options)
		{
			bool any = false;
			foreach (var c in g.components.ToList())
				if (!c.destroyed && (c is MonoBehaviour) && Call(c, name, arg, hasArg)) any = true;
			if (!any && options == SendMessageOptions.RequireReceiver)
				throw new InvalidOperationException("SendMessage " + name + " has no receiver on " + g.name);
		}

		internal static void Wake(Component c)
		{
			var mb = c as MonoBehaviour;
			if (mb == null || mb.awoken) return;
			mb.awoken = true;
			Call(mb, "Awake");
			if (mb.enabled && !mb.destroyed && mb.go.Live) Call(mb, "OnEnable");
		}

		// Active state of a hierarchy before a change, to send Awake/OnEnable/OnDisable after it.
		internal static List<KeyValuePair<GameObject, bool>> Snapshot(GameObject root)
		{
			var list = new List<KeyValuePair<GameObject, bool>>();
			Walk(root.transform, t => list.Add(new KeyValuePair<GameObject, bool>(t.go, t.go.Live)));
			return list;
		}
		internal static void Transition(List<KeyValuePair<GameObject, bool>> before)
		{
			foreach (var p in before)
			{
				bool now = p.Key.Live;
				if (now == p.Value) continue;
				foreach (var c in p.Key.components.ToList())
				{
					var mb = c as MonoBehaviour;
					if (mb == null || mb.destroyed) continue;
					if (now) { if (!mb.awoken) Wake(mb); else if (mb.enabled) Call(mb, "OnEnable"); }
					else
					{
						if (mb.awoken && mb.enabled) Call(mb, "OnDisable");
						mb.StopAllCoroutines();
					}
				}
			}
		}
		static void Walk(Transform t, Action<Transform> a)
		{
			a(t);
			foreach (var c in t.children.ToList()) Walk(c, a);
		}

		internal static void ScheduleDestroy(Object o, float t) { pendingDestroy.Add(new KeyValuePair<Object, float>(o, Time.time + t)); }
		internal static void DestroyNow(Object o)
		{
			if (o.destroyed) return;
			var g = o as GameObject;
			var c = o as Component;
			if (g != null)
			{
				var before = Snapshot(g);
				Walk(g.transform, t =>
				{
					foreach (var comp in t.go.components)
					{
						var mb = comp as MonoBehaviour;
						if (mb != null && mb.awoken && mb.enabled && t.go.Live) Call(mb, "OnDisable");
						if (mb != null && mb.awoken) { Call(mb, "OnDestroy"); mb.StopAllCoroutines(); }
					}
				});
				if (g.transform.parentT != null) g.transform.parentT.children.Remove(g.transform);
				Walk(g.transform, t =>
				{
					t.go.destroyed = true;
					foreach (var comp in t.go.components) comp.destroyed = true;
					objects.Remove(t.go);
				});
			}
			else if (c != null)
			{
				if (c is Transform) { DestroyNow(c.go); return; }
				var mb = c as MonoBehaviour;
				if (mb != null && mb.awoken && mb.enabled && c.go.Live) Call(mb, "OnDisable");
				if (mb != null && mb.awoken) { Call(mb, "OnDestroy"); mb.StopAllCoroutines(); }
				c.go.components.Remove(c);
				c.destroyed = true;
			}
			else o.destroyed = true;
		}

		internal static IEnumerable<Object> FindAll(Type type)
		{
			foreach (var g in objects.ToList())
			{
				if (!g.Live) continue;
				if (type.IsInstanceOfType(g)) yield return g;
				foreach (var c in g.components.ToList())
					if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
			}
		}

		/// <summary>Instantiate: a copy of the whole hierarchy with its components, references inside it remapped.</summary>
		internal static Object Clone(Object original, Transform parent, bool placed, Vector3 pos, Quaternion rot)
		{
			var comp = original as Component;
			var srcGo = original as GameObject ?? comp.go;

			var map = new Dictionary<Object, Object>();
			var newObjects = new List<GameObject>();
			GameObject rootClone = CloneTree(srcGo.transform, map, newObjects);
			foreach (var pair in map.ToList())
			{
				var src = pair.Key as Component;
				if (src == null || src is Transform) continue;
				CopyFields(src, (Component)pair.Value, map);
			}
			var rt = rootClone.transform;
			if (parent != null) { rt.parentT = parent; parent.children.Add(rt); }
			if (placed) { rt.position = pos; rt.rotation = rot; }
			foreach (var g in newObjects) objects.Add(g);
			foreach (var g in newObjects)
				if (g.Live) foreach (var c in g.components.ToList()) if (!c.destroyed) Wake(c);
			return map[original];
		}

		static GameObject CloneTree(Transform src, Dictionary<Object, Object> map, List<GameObject> created)
		{
			// Clones keep their source's names. Unity appends "(Clone)" to the name of the
			// instantiated root object.
			var g = new GameObject(src.go.name);
			objects.Remove(g);
			created.Add(g);
			g.tag = src.go.tag; g.selfActive = src.go.selfActive;
			if (src is RectTransform) { g.AddComponent(typeof(RectTransform)); ((RectTransform)g.transform).sizeDelta = ((RectTransform)src).sizeDelta; }
			var t = g.transform;
			t.localPosition = src.localPosition; t.localRotation = src.localRotation; t.localScale = src.localScale;
			map[src.go] = g; map[src] = t;
			foreach (var c in src.go.components)
			{
				if (c is Transform || c.destroyed) continue;
				var copy = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.go = g;
				g.components.Add(copy);
				map[c] = copy;
			}
			foreach (var child in src.children)
			{
				var cg = CloneTree(child, map, created);
				cg.transform.parentT = t;
				t.children.Add(cg.transform);
			}
			return g;
		}

		static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
		{
			for (var type = src.GetType(); type != typeof(MonoBehaviour) && type != typeof(Behaviour) && type != typeof(Component); type = type.BaseType)
				foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					// Every non-readonly instance field is copied here, private ones included. Any
					// class instance other than an Object, an array or a List<> is shared with the
					// source by reference. Unity copies only serialized fields, copying
					// serializable classes by value, and leaves private unserialized fields at
					// their defaults.
					if (f.IsInitOnly) continue;
					f.SetValue(dst, Remap(f.GetValue(src), map));
				}
			var b = src as Behaviour;
			if (b != null) ((Behaviour)dst).enabled = b.enabled;
		}

		static object Remap(object value, Dictionary<Object, Object> map)
		{
			var o = value as Object;
			if (o != null) { Object m; return map.TryGetValue(o, out m) ? m : o; }
			var arr = value as Array;
			if (arr != null)
			{
				var copy = (Array)arr.Clone();
				for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
				return copy;
			}
			var list = value as IList;
			if (list != null && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>))
			{
				var copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (var e in list) copy.Add(Remap(e, map));
				return copy;
			}
			return value;
		}
	}
}
