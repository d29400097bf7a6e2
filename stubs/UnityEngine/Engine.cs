// A plain stand-in for the Unity engine: the one file of members the host drives it with (not engine
// API): the frame loop, scenes and prefabs, input, the log and the screen as text.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
	/// <summary>
	/// Runs scenes for the host. RegisterScene and LoadScene build scenes, and Activate and Prefab
	/// split what was built into live objects and templates. The Press, Release and SetAxis calls
	/// set the input that EndFrameInput clears after each frame. Step plays one frame in this
	/// order: Start, fixed steps with physics, Update, coroutines, Invoke timers, LateUpdate and
	/// OnGUI, then pending destroys and any requested level load. Scripts are reached by reflection
	/// through Call, whose Guard logs exceptions instead of letting them out, and Screen writes the
	/// live hierarchy and the GUI output as text.
	/// </summary>
	public static class Engine
	{
		internal class Timer
		{
			internal readonly MonoBehaviour owner;
			internal readonly string method;
			internal readonly float time;

			internal Timer(MonoBehaviour owner, string method, float time) { this.owner = owner; this.method = method; this.time = time; }
		}

		static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Timer> invokes = new List<Timer>();
		static readonly List<Object> doomed = new List<Object>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>(StringComparer.OrdinalIgnoreCase);
		static readonly List<string> sceneOrder = new List<string>();
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

		public static readonly List<string> log = new List<string>();
		static readonly Dictionary<MonoBehaviour, string> exceptions = new Dictionary<MonoBehaviour, string>();
		/// <summary>Where each log line goes as it is written, besides the list.</summary>
		public static Action<string> output;
		public static int frame { get; private set; }
		public static bool quit;
		public static string loadedScene { get; private set; }

		public static void Log(string message)
		{
			string line = "[" + frame + "] " + message;
			log.Add(line);
			if (output != null) output(line);
		}

		// ---- scenes and prefabs ----

		/// <summary>Names a scene and the code that builds it; the order gives the level indexes.</summary>
		public static void RegisterScene(string name, Action build)
		{
			if (!scenes.ContainsKey(name)) sceneOrder.Add(name);
			scenes[name] = build;
		}

		/// <summary>Clears everything and builds the named scene.</summary>
		public static void LoadScene(string name)
		{
			Action build;
			if (!scenes.TryGetValue(name, out build)) throw new ArgumentException("no scene named " + name);
			ClearScene();
			Resources.prefabs.Clear();
			loadedScene = name;
			Application.loadedLevel = sceneOrder.FindIndex(n => string.Equals(n, name, StringComparison.OrdinalIgnoreCase));
			build();
		}

		/// <summary>Starts a run anew: clock, input, log, random seed and time scale.</summary>
		public static void Reset()
		{
			ClearScene();
			Object.lastId = 0;
			frame = 0;
			Time.time = Time.fixedTime = Time.realtimeSinceStartup = 0;
			Time.timeScale = 1;
			ClearInput();
			log.Clear();
			quit = false;
			// The seed is fixed at 1 so that each run repeats exactly; Unity seeds its generator
			// differently at each start.
			Random.InitState(1);
		}

		static void ClearScene()
		{
			foreach (GameObject go in objects.ToArray()) DestroyNow(go);
			objects.Clear();
			coroutines.Clear();
			invokes.Clear();
			doomed.Clear();
			exceptions.Clear();
			Physics.Clear();
		}

		/// <summary>Activates the roots of a loaded scene, then wakes them: every object is active before
		/// any Awake runs.</summary>
		public static void Activate(params GameObject[] roots)
		{
			foreach (GameObject go in roots) go.activeSelf = true;
			foreach (GameObject go in roots) if (go.activeInHierarchy) AwakeHierarchy(go);
		}

		/// <summary>Takes the hierarchy out of the running scene: its scripts never run; Instantiate copies it.</summary>
		public static GameObject Prefab(GameObject go)
		{
			foreach (Transform t in go.transform.SelfAndDescendants())
			{
				t.gameObject.isPrefab = true;
				objects.Remove(t.gameObject);
			}
			go.activeSelf = true;
			return go;
		}

		/// <summary>Makes the object what Resources.Load returns for the name.</summary>
		public static void RegisterResource(string name, Object o) { Resources.prefabs[name] = o; }

		internal static void Register(GameObject go) { objects.Add(go); }

		internal static IEnumerable<GameObject> Live() { return objects.Where(g => !g.destroyed && g.activeInHierarchy).ToArray(); }

		// ---- input ----

		public static void SetMouse(float x, float y) { Input.mousePosition = new Vector3(x, y, 0); }
		public static void PressButton(int b) { Input.buttons[b] = true; Input.buttonsDown[b] = true; }
		public static void ReleaseButton(int b) { Input.buttons[b] = false; Input.buttonsUp[b] = true; }
		public static void PressKey(string key) { string k = Input.Normalize(key); Input.held.Add(k); Input.down.Add(k); }
		public static void ReleaseKey(string key) { string k = Input.Normalize(key); Input.held.Remove(k); Input.up.Add(k); }
		public static void SetAxis(string name, float value) { Input.axes[name] = value; }

		/// <summary>Text typed into the GUI text field under the mouse this frame.</summary>
		public static void Type(string text) { GUI.typed = text; }

		static void ClearInput()
		{
			Input.held.Clear();
			Input.mousePosition = Vector3.zero;
			Array.Clear(Input.buttons, 0, 3);
			EndFrameInput();
		}

		static void EndFrameInput()
		{
			Input.down.Clear();
			Input.up.Clear();
			Array.Clear(Input.buttonsDown, 0, 3);
			Array.Clear(Input.buttonsUp, 0, 3);
			Input.axes.Clear();
			GUI.typed = null;
		}

		/// <summary>The screen point where the camera sees the object, or null without a camera.</summary>
		public static Vector3? ScreenPointOf(GameObject go)
		{
			Camera cam = Camera.main;
			return cam == null ? (Vector3?)null : cam.WorldToScreenPoint(go.transform.position);
		}

		// ---- the frame loop ----

		/// <summary>Plays one frame of 1/60 s.</summary>
		public static void Step()
		{
			frame++;
			// Each frame here lasts exactly 1/60 s, however long its work takes; in Unity the
			// frame time is measured and varies.
			Time.frameTime = 1f / 60;
			Time.realtimeSinceStartup += Time.frameTime;
			Time.time += Time.deltaTime;
			StartPending();
			while (Time.fixedTime + Time.fixedDeltaTime <= Time.time + 1e-5f)
			{
				Time.fixedTime += Time.fixedDeltaTime;
				Time.inFixedStep = true;
				CallAll("FixedUpdate");
				Physics.Step(Time.fixedDeltaTime);
				Time.inFixedStep = false;
			}
			StartPending();
			CallAll("Update");
			foreach (Coroutine c in coroutines.ToArray())
			{
				// Coroutines go on while their script is disabled and end with its object's deactivation.
				if (c.frame == frame) continue;
				if (!c.owner || !c.owner.gameObject.activeInHierarchy || !Guard(c.owner, () => c.routine.MoveNext())) coroutines.Remove(c);
			}
			foreach (Timer t in invokes.Where(i => i.time <= Time.time).ToArray())
			{
				invokes.Remove(t);
				if (t.owner) Call(t.owner, t.method, null, false);
			}
			CallAll("LateUpdate");
			GUI.BeginFrame();
			CallAll("OnGUI");
			foreach (Object d in doomed.ToArray())
			{
				doomed.Remove(d);
				DestroyNow(d);
			}
			EndFrameInput();
			object level = Application.levelToLoad;
			if (level != null)
			{
				Application.levelToLoad = null;
				LoadScene(level is int ? sceneOrder[(int)level] : (string)level);
			}
		}

		static bool Runs(MonoBehaviour b) { return b && b.enabled && b.gameObject.activeInHierarchy; }

		static IEnumerable<MonoBehaviour> Behaviours()
		{
			return objects.ToArray().Where(g => !g.destroyed && g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>().ToArray());
		}

		static void StartPending()
		{
			foreach (MonoBehaviour b in Behaviours().Where(b => b.awoken && !b.started && b.enabled).ToArray())
			{
				if (!Runs(b) || b.started) continue;
				b.started = true;
				Call(b, "Start", null, false);
			}
		}

		static void CallAll(string method)
		{
			foreach (MonoBehaviour b in Behaviours().ToArray())
			{
				if (!Runs(b) || !b.started) continue;
				// Each script's OnGUI lays out from the top-left corner of the screen.
				if (method == "OnGUI") GUI.BeginScript();
				Call(b, method, null, false);
			}
		}

		internal static void AwakeHierarchy(GameObject go)
		{
			foreach (Transform t in go.transform.SelfAndDescendants().ToArray())
				if (t.gameObject.activeInHierarchy)
					foreach (Component c in t.gameObject.components.ToArray()) AwakeComponent(c);
		}

		internal static void AwakeComponent(Component c)
		{
			MonoBehaviour b = c as MonoBehaviour;
			if (b == null || b.awoken) return;
			b.awoken = true;
			Call(b, "Awake", null, false);
		}

		static MethodInfo Method(Type type, string name)
		{
			string key = type.FullName + "." + name;
			MethodInfo m;
			if (!methods.TryGetValue(key, out m))
			{
				for (Type t = type; t != null && m == null; t = t.BaseType)
					m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.Where(x => x.Name == name).OrderBy(x => x.GetParameters().Length).FirstOrDefault();
				methods[key] = m;
			}
			return m;
		}

		/// <summary>Calls the method by name, logging what it throws; false when there is no such method.</summary>
		internal static bool Call(MonoBehaviour b, string name, object value, bool withValue)
		{
			MethodInfo m = Method(b.GetType(), name);
			if (m == null) return false;
			ParameterInfo[] ps = m.GetParameters();
			object[] args;
			if (ps.Length == 0) args = new object[0];
			else if (ps.Length == 1 && withValue) args = new[] { Convert(value, ps[0].ParameterType) };
			else
			{
				Log("Error: Failed to call function " + name + " of class " + b.GetType().Name + ": it requires " + ps.Length + " parameters.");
				return true;
			}
			Guard(b, () =>
			{
				object result = m.Invoke(b, args);
				if (result is IEnumerator) b.StartCoroutine((IEnumerator)result);
				return true;
			});
			return true;
		}

		static object Convert(object value, Type type)
		{
			if (value == null || type.IsInstanceOfType(value)) return value;
			if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(type)) return System.Convert.ChangeType(value, type);
			return value;
		}

		static bool Guard(MonoBehaviour b, Func<bool> action)
		{
			try { return action(); }
			catch (Exception e)
			{
				if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
				string stack = string.Join("\n", (e.StackTrace ?? "").Split('\n').Where(l => !l.Contains("System.Reflection") && !l.Contains("InvokeStub_")));
				string text = "Exception in " + b.GetType().Name + " on " + b.name + ": " + e.GetType().Name + ": " + e.Message + "\n" + stack;
				// The same exception from the same script again is not logged anew, as the engine's
				// console collapses repeats.
				string last;
				if (!exceptions.TryGetValue(b, out last) || last != text) Log(text);
				exceptions[b] = text;
				return false;
			}
		}

		/// <summary>SendMessage and its kin: every script on the objects that has the method, disabled ones too.</summary>
		internal static void Send(IEnumerable<GameObject> targets, string method, object value, bool requireReceiver = true)
		{
			bool received = false;
			foreach (GameObject go in targets.ToArray())
			{
				if (!go.activeInHierarchy) continue;
				foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToArray())
					if (b) received |= Call(b, method, value, true);
			}
			if (!received && requireReceiver) Log("Error: SendMessage " + method + " has no receiver!");
		}

		// ---- instantiate and destroy ----

		internal static Object Instantiate(Object original, Action<GameObject> place)
		{
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject copy = Clone(source, map);
			copy.activeSelf = false;
			foreach (KeyValuePair<Object, Object> pair in map.ToArray())
				if (pair.Key is Component) CopyFields(pair.Key, pair.Value, map);
			copy.name = source.name + "(Clone)";
			if (place != null) place(copy);
			copy.activeSelf = source.activeSelf;
			if (copy.activeInHierarchy) AwakeHierarchy(copy);
			return map[original];
		}

		static GameObject Clone(GameObject source, Dictionary<Object, Object> map)
		{
			GameObject copy = new GameObject(source.name);
			map[source] = copy;
			copy.activeSelf = false;
			copy.tag = source.tag;
			copy.layer = source.layer;
			map[source.transform] = copy.transform;
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localRotation = source.transform.localRotation;
			copy.transform.localScale = source.transform.localScale;
			foreach (Component c in source.components.Skip(1))
			{
				Component n = (Component)Activator.CreateInstance(c.GetType());
				n.gameObject = copy;
				copy.components.Add(n);
				map[c] = n;
			}
			foreach (Transform child in source.transform.children)
			{
				GameObject cc = Clone(child.gameObject, map);
				cc.activeSelf = child.gameObject.activeSelf;
				cc.transform.SetParentRaw(copy.transform);
			}
			return copy;
		}

		/// <summary>Copies what the engine serializes: public fields and, on engine components, all
		/// their fields but their running state; references into the copied hierarchy point at the copies.</summary>
		static void CopyFields(object from, object to, Dictionary<Object, Object> map)
		{
			for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Component) && t != typeof(Transform) && t != typeof(object); t = t.BaseType)
			{
				bool engine = t.Assembly == typeof(Engine).Assembly;
				// Of the game's own scripts, only public fields are copied. A private field marked
				// [SerializeField] therefore keeps its default in the copy here, whereas Unity's
				// Instantiate copies it.
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsInitOnly && !Attribute.IsDefined(f, typeof(NonSerializedAttribute)) && (engine || (f.IsPublic && Serialized(f.FieldType))))
						f.SetValue(to, MapValue(f.GetValue(from), map));
			}
		}

		/// <summary>Plain values, engine values and objects, arrays and lists of them, and the game's
		/// own [Serializable] classes.</summary>
		static bool Serialized(Type t)
		{
			if (t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return Serialized(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serialized(t.GetGenericArguments()[0]);
			return t.IsClass && Attribute.IsDefined(t, typeof(SerializableAttribute)) && !typeof(Delegate).IsAssignableFrom(t) && t.Assembly != typeof(object).Assembly;
		}

		static object MapValue(object v, Dictionary<Object, Object> map)
		{
			if (v == null || v is string || v.GetType().IsValueType) return v;
			Object o = v as Object;
			if (!ReferenceEquals(o, null))
			{
				Object mapped;
				return map.TryGetValue(o, out mapped) ? mapped : o;
			}
			Array a = v as Array;
			if (a != null)
			{
				Array r = (Array)a.Clone();
				if (a.Rank == 1) for (int i = 0; i < a.Length; i++) r.SetValue(MapValue(a.GetValue(i), map), i);
				return r;
			}
			if (v is IList)
			{
				IList l = (IList)Activator.CreateInstance(v.GetType());
				foreach (object e in (IList)v) l.Add(MapValue(e, map));
				return l;
			}
			object copy = v.GetType().GetConstructor(System.Type.EmptyTypes) != null ? Activator.CreateInstance(v.GetType())
				: System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(v.GetType());
			CopyFields(v, copy, map);
			return copy;
		}

		internal static void ScheduleDestroy(Object o) { doomed.Add(o); }

		static void DestroyNow(Object o)
		{
			if (o.destroyed) return;
			GameObject go = o as GameObject;
			if (go != null)
			{
				foreach (Transform t in go.transform.SelfAndDescendants().Reverse().ToArray())
				{
					foreach (Component c in t.gameObject.components.ToArray()) DestroyNow(c);
					t.gameObject.destroyed = true;
					objects.Remove(t.gameObject);
				}
				if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
				return;
			}
			Component comp = o as Component;
			MonoBehaviour b = o as MonoBehaviour;
			if (b != null && b.awoken) Call(b, "OnDestroy", null, false);
			o.destroyed = true;
			if (comp != null && !(comp is Transform)) comp.gameObject.components.Remove(comp);
		}

		// ---- the screen ----

		/// <summary>The screen as text: each active object with its position and what it shows, then what OnGUI drew.</summary>
		public static string Screen()
		{
			StringBuilder s = new StringBuilder();
			s.AppendLine("frame " + frame + " time " + Time.time.ToString("F2") + " timeScale " + Time.timeScale);
			foreach (GameObject go in objects.Where(g => !g.destroyed && g.activeInHierarchy && g.transform.parent == null))
				Describe(go.transform, "", s);
			s.AppendLine("GUI:");
			foreach (string line in GUI.drawn) s.AppendLine("  " + line);
			return s.ToString();
		}

		static void Describe(Transform t, string path, StringBuilder s)
		{
			if (!t.gameObject.activeInHierarchy) return;
			path += "/" + t.name;
			s.Append(path).Append(" ").Append(t.position);
			if (t.rotation != Quaternion.identity) s.Append(" rot").Append(t.eulerAngles);
			if (t.localScale != Vector3.one) s.Append(" scale").Append(t.localScale);
			foreach (Component c in t.gameObject.components)
			{
				string d = c is IDescribed ? ((IDescribed)c).Describe() : null;
				if (!string.IsNullOrEmpty(d)) s.Append(" ").Append(d);
			}
			s.AppendLine();
			foreach (Transform c in t.children) Describe(c, path, s);
		}
	}

	/// <summary>A component that shows something on the screen dump.</summary>
	internal interface IDescribed
	{
		string Describe();
	}
}
