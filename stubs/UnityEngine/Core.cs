// Stands in for the Unity engine's core (plain, headless): objects, components, transforms, the scene,
// its lifecycle messages, Invoke, coroutines and the frame loop that the host drives through Host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute
	{
		/// <summary>
		/// The type is dropped and AddComponent never reads this attribute, so nothing required is
		/// added; Unity adds the required component along with the one that asks for it.
		/// </summary>
		public RequireComponent(Type type) { }
	}

	public class Object
	{
		string objName = "";
		internal bool destroyed;

		public virtual string name
		{
			get { return objName; }
			set { objName = value; }
		}

		static bool IsNull(Object o)
		{
			return ReferenceEquals(o, null) || o.destroyed;
		}

		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn)
				return an && bn;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public override string ToString()
		{
			return name + " (" + GetType().Name + ")";
		}

		public static Object Instantiate(Object original)
		{
			return Scene.Clone(original, null, false, null);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Scene.Clone(original, null, false, Tuple.Create(position, rotation));
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Scene.Clone(original, null, false, null);
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			return (T)Scene.Clone(original, null, false, Tuple.Create(position, rotation));
		}

		public static T Instantiate<T>(T original, Transform parent) where T : Object
		{
			return (T)Scene.Clone(original, parent, true, null);
		}

		/// <summary>
		/// Acts at the end of the frame; until then the object still compares unequal to null.
		/// </summary>
		public static void Destroy(Object obj)
		{
			if (!IsNull(obj) && !Scene.toDestroy.Contains(obj))
				Scene.toDestroy.Add(obj);
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			foreach (T t in Scene.Find<T>())
				return t;
			return null;
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			return Scene.Find<T>().ToArray();
		}

		internal Object CloneShallow()
		{
			return (Object)MemberwiseClone();
		}
	}

	public sealed class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool self = true;
		internal bool asset;
		internal int order;
		Transform tr;

		public string tag = "Untagged";

		public GameObject(string name)
		{
			this.name = name;
			tr = new Transform();
			Attach(tr);
			Scene.Register(this);
		}

		public Transform transform { get { return tr; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return self; } }

		public bool activeInHierarchy
		{
			get { return self && (tr.parent == null || tr.parent.gameObject.activeInHierarchy); }
		}

		internal bool inScene { get { return !asset && !destroyed; } }

		public void SetActive(bool value)
		{
			if (self == value)
				return;
			Scene.ChangingActivation(this, () => self = value);
		}

		/// <summary>
		/// Any string is compared as it stands; Unity logs an error when the tag is not defined in
		/// the project.
		/// </summary>
		public bool CompareTag(string t)
		{
			return tag == t;
		}

		void Attach(Component c)
		{
			c.go = this;
			components.Add(c);
		}

		public Component AddComponent(Type type)
		{
			if (typeof(Transform).IsAssignableFrom(type))
			{
				// A RectTransform takes the place of the plain Transform, as in the engine.
				if (type.IsInstanceOfType(tr))
					return tr;
				Transform nt = (Transform)Activator.CreateInstance(type, true);
				nt.go = this;
				tr.MoveTo(nt);
				components[components.IndexOf(tr)] = nt;
				tr = nt;
				return nt;
			}
			Component c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			if (inScene && activeInHierarchy)
				Scene.Wake(c);
			return c;
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components)
				if (c is T && !c.destroyed)
					return (T)(object)c;
			return default(T);
		}

		public T GetComponentInChildren<T>()
		{
			T[] all = GetComponentsInChildren<T>();
			return all.Length > 0 ? all[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			List<T> list = new List<T>();
			Collect(this, list, includeInactive);
			return list.ToArray();
		}

		static void Collect<T>(GameObject go, List<T> list, bool includeInactive)
		{
			if (!includeInactive && !go.activeInHierarchy)
				return;
			foreach (Component c in go.components)
				if (c is T && !c.destroyed)
					list.Add((T)(object)c);
			foreach (Transform child in go.transform.children)
				Collect(child.gameObject, list, includeInactive);
		}

		/// <summary>
		/// Calls the method on every component that has it; an error is logged when none has.
		/// </summary>
		public void SendMessage(string methodName, object value = null)
		{
			bool found = false;
			foreach (Component c in components.ToArray())
			{
				object[] args = value == null ? new object[0] : new object[] { value };
				if (Scene.Call(c, methodName, args))
					found = true;
			}
			if (!found)
				Debug.LogError("SendMessage " + methodName + " has no receiver! (" + name + ")");
		}
	}

	public class Component : Object
	{
		internal GameObject go;
		internal bool awoken, started, startQueued, enabledCalled;

		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }

		public override string name
		{
			get { return go != null ? go.name : base.name; }
			set { if (go != null) go.name = value; else base.name = value; }
		}

		public bool CompareTag(string t)
		{
			return go.CompareTag(t);
		}

		public T GetComponent<T>()
		{
			return go.GetComponent<T>();
		}

		public T GetComponentInChildren<T>()
		{
			return go.GetComponentInChildren<T>();
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			return go.GetComponentsInChildren<T>(includeInactive);
		}

		internal virtual bool isEnabled { get { return true; } }
	}

	public class Behaviour : Component
	{
		internal bool on = true;

		public bool enabled
		{
			get { return on; }
			set
			{
				if (on == value)
					return;
				on = value;
				if (go != null && go.inScene && go.activeInHierarchy && awoken)
				{
					if (value)
						Scene.Enable(this);
					else
						Scene.Disable(this);
				}
			}
		}

		internal override bool isEnabled { get { return on; } }
	}

	public class MonoBehaviour : Behaviour
	{
		public void Invoke(string methodName, float time)
		{
			Scene.invokes.Add(new Scene.Invocation { owner = this, method = methodName, due = Time.time + time });
		}

		public void CancelInvoke()
		{
			Scene.invokes.RemoveAll(i => i.owner == (object)this);
		}

		public bool IsInvoking(string methodName)
		{
			return Scene.invokes.Exists(i => i.owner == (object)this && i.method == methodName);
		}

		/// <summary>
		/// Runs the routine up to its first yield at once, like the engine.
		/// </summary>
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (!go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine(this, routine);
			Scene.coroutines.Add(co);
			co.Step();
			return co;
		}

		public void StopCoroutine(IEnumerator routine)
		{
			foreach (Coroutine co in Scene.coroutines)
				if (co.owner == (object)this && co.root == routine)
					co.done = true;
		}

		public void StopCoroutine(Coroutine routine)
		{
			if (routine != null)
				routine.done = true;
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine co in Scene.coroutines)
				if (co.owner == (object)this)
					co.done = true;
		}
	}

	public class YieldInstruction { }

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public void Reset() { }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator root;
		internal bool done;
		Stack<IEnumerator> stack = new Stack<IEnumerator>();
		object wait;
		int resumeFrame;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			root = routine;
			stack.Push(routine);
		}

		internal bool Ready
		{
			get
			{
				if (wait is CustomYieldInstruction)
					return !((CustomYieldInstruction)wait).keepWaiting;
				if (wait is Coroutine)
					return ((Coroutine)wait).done;
				return Time.frameCount >= resumeFrame;
			}
		}

		internal void Step()
		{
			while (!done)
			{
				IEnumerator top = stack.Peek();
				bool moved;
				try
				{
					moved = top.MoveNext();
				}
				catch (Exception e)
				{
					done = true;
					Scene.LogException(e);
					return;
				}
				if (done)
					return;
				if (!moved)
				{
					stack.Pop();
					if (stack.Count == 0)
					{
						done = true;
						return;
					}
					continue;
				}
				object cur = top.Current;
				if (cur is IEnumerator && !(cur is CustomYieldInstruction))
				{
					stack.Push((IEnumerator)cur);
					continue;
				}
				wait = cur;
				resumeFrame = Time.frameCount + 1;
				return;
			}
		}
	}

	public class Transform : Component
	{
		internal Transform parentTr;
		internal List<Transform> children = new List<Transform>();
		[SerializeField] Vector3 m_localPosition = Vector3.zero;
		[SerializeField] Quaternion m_localRotation = Quaternion.identity;
		[SerializeField] Vector3 m_localScale = Vector3.one;

		public Vector3 localPosition { get { return m_localPosition; } set { m_localPosition = value; } }
		public Quaternion localRotation { get { return m_localRotation; } set { m_localRotation = value; } }
		public Vector3 localScale { get { return m_localScale; } set { m_localScale = value; } }

		public Transform parent
		{
			get { return parentTr; }
			set { SetParent(value, true); }
		}

		public Vector3 position
		{
			get { return parentTr == null ? m_localPosition : parentTr.TransformPoint(m_localPosition); }
			set { m_localPosition = parentTr == null ? value : parentTr.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return parentTr == null ? m_localRotation : parentTr.rotation * m_localRotation; }
			set { m_localRotation = parentTr == null ? value : Quaternion.Inverse(parentTr.rotation) * value; }
		}

		public Vector3 lossyScale
		{
			get { return parentTr == null ? m_localScale : Vector3.Scale(parentTr.lossyScale, m_localScale); }
		}

		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 up { get { return rotation * Vector3.up; } }
		public Vector3 right { get { return rotation * Vector3.right; } }

		public Vector3 TransformPoint(Vector3 point)
		{
			Vector3 p = m_localRotation * Vector3.Scale(m_localScale, point) + m_localPosition;
			return parentTr == null ? p : parentTr.TransformPoint(p);
		}

		public Vector3 InverseTransformPoint(Vector3 point)
		{
			Vector3 p = parentTr == null ? point : parentTr.InverseTransformPoint(point);
			p = Quaternion.Inverse(m_localRotation) * (p - m_localPosition);
			return new Vector3(Div(p.x, m_localScale.x), Div(p.y, m_localScale.y), Div(p.z, m_localScale.z));
		}

		static float Div(float a, float b)
		{
			return b == 0f ? 0f : a / b;
		}

		public void Rotate(Vector3 eulers)
		{
			m_localRotation = m_localRotation * Quaternion.Euler(eulers);
		}

		public void SetParent(Transform p)
		{
			SetParent(p, true);
		}

		/// <summary>
		/// worldPositionStays keeps the world pose, else the local one is kept under the new parent.
		/// </summary>
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (p == parentTr && !ReferenceEquals(p, null))
				return;
			Vector3 pos = position;
			Quaternion rot = rotation;
			Vector3 scale = lossyScale;
			Scene.ChangingActivation(go, () =>
			{
				if (parentTr != null)
					parentTr.children.Remove(this);
				parentTr = p;
				if (p != null)
					p.children.Add(this);
				Scene.SetAsset(go, p != null && p.go.asset);
			});
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
				Vector3 ps = p == null ? Vector3.one : p.lossyScale;
				m_localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
			}
		}

		/// <summary>
		/// Finds a child by name, or a descendant by a path of names such as "a/b".
		/// </summary>
		public Transform Find(string path)
		{
			Transform cur = this;
			foreach (string part in path.Split('/'))
			{
				Transform next = null;
				foreach (Transform c in cur.children)
					if (c.go.name == part && !c.destroyed)
					{
						next = c;
						break;
					}
				if (next == null)
					return null;
				cur = next;
			}
			return cur;
		}

		// Hands pose and hierarchy to the component that replaces this one (a RectTransform).
		internal void MoveTo(Transform nt)
		{
			nt.m_localPosition = m_localPosition;
			nt.m_localRotation = m_localRotation;
			nt.m_localScale = m_localScale;
			nt.parentTr = parentTr;
			if (parentTr != null)
				parentTr.children[parentTr.children.IndexOf(this)] = nt;
			nt.children = children;
			foreach (Transform c in children)
				c.parentTr = nt;
		}
	}

	/// <summary>
	/// The four values are stored apart, and setting one leaves the rest as they were; in Unity
	/// offsetMin and offsetMax follow from anchoredPosition, sizeDelta, the anchors and the pivot,
	/// so each change moves the others.
	/// </summary>
	public class RectTransform : Transform
	{
		[SerializeField] Vector2 m_anchoredPosition;
		[SerializeField] Vector2 m_sizeDelta;
		[SerializeField] Vector2 m_offsetMin;
		[SerializeField] Vector2 m_offsetMax;

		public Vector2 anchoredPosition { get { return m_anchoredPosition; } set { m_anchoredPosition = value; } }
		public Vector2 sizeDelta { get { return m_sizeDelta; } set { m_sizeDelta = value; } }
		public Vector2 offsetMin { get { return m_offsetMin; } set { m_offsetMin = value; } }
		public Vector2 offsetMax { get { return m_offsetMax; } set { m_offsetMax = value; } }
	}

	public static class Time
	{
		static float scale = 1f;

		public static float timeScale
		{
			get { return scale; }
			set { scale = value < 0f ? 0f : value; }
		}

		public static float deltaTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static int frameCount { get; internal set; }
		public static float fixedDeltaTime = 0.02f;
	}

	public enum TouchPhase { Began, Moved, Ended }

	public enum KeyCode { Escape }

	public struct Touch
	{
		public Vector2 position;
		public TouchPhase phase;
	}

	/// <summary>
	/// What the host sets for one frame: touches, keys pressed down and the mouse position.
	/// </summary>
	public static class Input
	{
		static List<Touch> frameTouches = new List<Touch>();
		static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

		public static Vector3 mousePosition;

		public static int touchCount { get { return frameTouches.Count; } }
		public static Touch[] touches { get { return frameTouches.ToArray(); } }

		public static bool GetKeyDown(KeyCode key)
		{
			return keysDown.Contains(key);
		}

		public static void SetTouch(Vector2 position, TouchPhase phase)
		{
			frameTouches.Add(new Touch { position = position, phase = phase });
			mousePosition = position;
		}

		public static void SetKeyDown(KeyCode key)
		{
			keysDown.Add(key);
		}

		internal static void EndFrame()
		{
			frameTouches.Clear();
			keysDown.Clear();
		}
	}

	public static class Resources
	{
		static Dictionary<string, Object> assets = new Dictionary<string, Object>();

		public static Object Load(string path)
		{
			Object o;
			return assets.TryGetValue(path, out o) ? o : null;
		}

		/// <summary>
		/// The host registers what a build would hold under Resources/.
		/// </summary>
		public static void Register(string path, Object asset)
		{
			assets[path] = asset;
		}

		internal static void Clear()
		{
			assets.Clear();
		}
	}

	/// <summary>
	/// The host's side of the engine: it builds the scene, then calls Frame once a frame.
	/// </summary>
	public static class Host
	{
		/// <summary>
		/// A GameObject outside the scene (a prefab): it gets no messages and Find does not see it.
		/// Children parented under it belong to it.
		/// </summary>
		public static GameObject NewAsset(string name)
		{
			GameObject go = new GameObject(name);
			Scene.SetAsset(go, true);
			return go;
		}

		public static void Frame(float unscaledDelta)
		{
			Time.frameCount++;
			Time.unscaledDeltaTime = unscaledDelta;
			// Nothing caps the step: a long frame passes in full here, while Unity limits
			// deltaTime to Time.maximumDeltaTime, a third of a second by default.
			Time.deltaTime = unscaledDelta * Time.timeScale;
			Time.time += Time.deltaTime;
			Scene.RunFrame();
			Input.EndFrame();
		}

		/// <summary>
		/// For stand-ins whose answer comes later: runs at the start of the next frame.
		/// </summary>
		internal static void Later(Action action)
		{
			Scene.later.Add(action);
		}

		public static void ApplicationPause(bool paused)
		{
			Scene.Broadcast("OnApplicationPause", paused);
		}

		public static void ApplicationQuit()
		{
			Scene.Broadcast("OnApplicationQuit");
		}

		/// <summary>
		/// Ends the scene: every object is destroyed (OnDisable, OnDestroy) and time, input and
		/// the registered assets start anew.
		/// </summary>
		public static void Reset()
		{
			foreach (GameObject go in Scene.objects.ToArray())
				if (go.transform.parent == null)
					Scene.DestroyNow(go);
			Scene.objects.Clear();
			Scene.toDestroy.Clear();
			Scene.invokes.Clear();
			Scene.coroutines.Clear();
			Scene.pendingStart.Clear();
			Scene.later.Clear();
			Resources.Clear();
			Input.EndFrame();
			Time.timeScale = 1f;
			Time.time = Time.deltaTime = Time.unscaledDeltaTime = 0f;
			Time.frameCount = 0;
			Application.quitRequested = false;
		}
	}

	// The scene and the frame loop behind Object, GameObject and Host.
	static class Scene
	{
		internal class Invocation
		{
			internal MonoBehaviour owner;
			internal string method;
			internal float due;
		}

		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Object> toDestroy = new List<Object>();
		internal static List<Invocation> invokes = new List<Invocation>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static List<Component> pendingStart = new List<Component>();
		internal static List<Action> later = new List<Action>();
		static int nextOrder;
		static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

		internal static void Register(GameObject go)
		{
			go.order = nextOrder++;
			objects.Add(go);
		}

		internal static IEnumerable<T> Find<T>() where T : Object
		{
			foreach (GameObject go in objects.ToArray())
			{
				if (!go.inScene || !go.activeInHierarchy)
					continue;
				if (go is T)
					yield return (T)(object)go;
				foreach (Component c in go.components.ToArray())
					if (c is T && !c.destroyed)
						yield return (T)(object)c;
			}
		}

		static MethodInfo Method(Type type, string name, int argc)
		{
			string key = type.FullName + ":" + name + ":" + argc;
			MethodInfo m;
			if (methods.TryGetValue(key, out m))
				return m;
			for (Type t = type; t != null && m == null; t = t.BaseType)
				foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (mi.Name == name && mi.GetParameters().Length == argc)
					{
						m = mi;
						break;
					}
			methods[key] = m;
			return m;
		}

		internal static bool Has(Component c, string name)
		{
			return Method(c.GetType(), name, 0) != null;
		}

		/// <summary>
		/// Calls a message on a component; an exception is logged as an error, as the engine does.
		/// </summary>
		internal static bool Call(Component c, string name, params object[] args)
		{
			MethodInfo m = Method(c.GetType(), name, args.Length);
			if (m == null)
				return false;
			try
			{
				object r = m.Invoke(c, args);
				if (r is IEnumerator && c is MonoBehaviour)
					((MonoBehaviour)c).StartCoroutine((IEnumerator)r);
			}
			catch (TargetInvocationException e)
			{
				LogException(e.InnerException);
			}
			return true;
		}

		internal static void LogException(Exception e)
		{
			Debug.LogError(e.GetType().Name + ": " + e.Message + " " + e.StackTrace);
		}

		internal static void Broadcast(string name, params object[] args)
		{
			foreach (GameObject go in objects.ToArray())
				if (go.inScene && go.activeInHierarchy)
					foreach (Component c in go.components.ToArray())
						if (!c.destroyed)
							Call(c, name, args);
		}

		// Awake (once), then OnEnable and a pending Start when the component is enabled.
		internal static void Wake(Component c)
		{
			if (!c.awoken)
			{
				c.awoken = true;
				Call(c, "Awake");
			}
			if (c.isEnabled && !c.destroyed && c.go.activeInHierarchy)
				Enable(c);
		}

		internal static void Enable(Component c)
		{
			if (c.enabledCalled)
				return;
			c.enabledCalled = true;
			Call(c, "OnEnable");
			if (!c.started && !c.startQueued)
			{
				c.startQueued = true;
				pendingStart.Add(c);
			}
		}

		internal static void Disable(Component c)
		{
			if (!c.enabledCalled)
				return;
			c.enabledCalled = false;
			Call(c, "OnDisable");
		}

		static void Subtree(GameObject go, List<GameObject> list)
		{
			list.Add(go);
			foreach (Transform t in go.transform.children.ToArray())
				Subtree(t.gameObject, list);
		}

		/// <summary>
		/// Applies a change (activation or parenting) and sends OnEnable/OnDisable to each object
		/// whose activeInHierarchy it turned; deactivation also stops the object's coroutines.
		/// </summary>
		internal static void ChangingActivation(GameObject root, Action change)
		{
			List<GameObject> tree = new List<GameObject>();
			Subtree(root, tree);
			bool[] before = new bool[tree.Count];
			for (int i = 0; i < tree.Count; i++)
				before[i] = tree[i].inScene && tree[i].activeInHierarchy;
			change();
			for (int i = 0; i < tree.Count; i++)
			{
				GameObject go = tree[i];
				bool now = go.inScene && go.activeInHierarchy;
				if (now == before[i])
					continue;
				foreach (Component c in go.components.ToArray())
				{
					if (c.destroyed)
						continue;
					if (now)
						Wake(c);
					else
					{
						Disable(c);
						foreach (Coroutine co in coroutines)
							if (co.owner == (object)c)
								co.done = true;
					}
				}
			}
		}

		internal static void SetAsset(GameObject root, bool asset)
		{
			List<GameObject> tree = new List<GameObject>();
			Subtree(root, tree);
			foreach (GameObject go in tree)
				go.asset = asset;
		}

		internal static void RunFrame()
		{
			foreach (Action action in later.ToArray())
			{
				later.Remove(action);
				action();
			}

			// Pending Starts, including those queued by other Starts.
			while (pendingStart.Count > 0)
			{
				Component[] batch = pendingStart.ToArray();
				pendingStart.Clear();
				foreach (Component c in batch)
				{
					c.startQueued = false;
					if (c.destroyed || c.started)
						continue;
					if (!c.go.inScene || !c.go.activeInHierarchy || !c.isEnabled)
						continue;
					c.started = true;
					Call(c, "Start");
				}
			}

			// No FixedUpdate or physics step runs, and OnGUI is sent once a frame; Unity calls
			// FixedUpdate at fixed steps and OnGUI once for each GUI event, often several times a
			// frame.
			Send("Update");
			RunInvokes();
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (co.done)
					continue;
				if (co.owner.destroyed)
				{
					co.done = true;
					continue;
				}
				if (co.Ready)
					co.Step();
			}
			coroutines.RemoveAll(co => co.done);
			Send("LateUpdate");
			GUI.labels.Clear();
			Send("OnGUI");

			foreach (Object o in toDestroy.ToArray())
				DestroyNow(o);
			toDestroy.Clear();
		}

		// Roots in the order they were made, each with its children depth first.
		static void Send(string message)
		{
			// Unity gives no such order between objects.
			List<GameObject> all = new List<GameObject>();
			foreach (GameObject root in objects.ToArray())
				if (root.transform.parent == null)
					Subtree(root, all);
			foreach (GameObject go in all)
			{
				if (!go.inScene || !go.activeInHierarchy)
					continue;
				foreach (Component c in go.components.ToArray())
					if (c.started && !c.destroyed && c.isEnabled && go.activeInHierarchy && Has(c, message))
						Call(c, message);
			}
		}

		static void RunInvokes()
		{
			for (int guard = 0; guard < 1000; guard++)
			{
				Invocation next = null;
				foreach (Invocation i in invokes)
					if (i.due <= Time.time && (next == null || i.due < next.due))
						next = i;
				if (next == null)
					return;
				invokes.Remove(next);
				if (next.owner.destroyed)
					continue;
				if (!Call(next.owner, next.method))
					Debug.LogError("Trying to Invoke method: " + next.owner.GetType().Name + "." + next.method + " couldn't be called.");
			}
		}

		internal static void DestroyNow(Object o)
		{
			if (o.destroyed)
				return;
			GameObject go = o as GameObject;
			if (go != null)
			{
				List<GameObject> tree = new List<GameObject>();
				Subtree(go, tree);
				foreach (GameObject g in tree)
					foreach (Component c in g.components.ToArray())
						DestroyComponent(c, g.inScene && g.activeInHierarchy);
				foreach (GameObject g in tree)
				{
					g.destroyed = true;
					objects.Remove(g);
				}
				if (go.transform.parentTr != null)
					go.transform.parentTr.children.Remove(go.transform);
				return;
			}
			Component comp = o as Component;
			if (comp != null)
			{
				// Any component goes, a Transform included; Unity refuses to destroy a Transform
				// and logs an error that points to destroying the game object instead.
				DestroyComponent(comp, comp.go.inScene && comp.go.activeInHierarchy);
				comp.go.components.Remove(comp);
				return;
			}
			o.destroyed = true;
		}

		static void DestroyComponent(Component c, bool active)
		{
			if (c.destroyed)
				return;
			if (active)
				Disable(c);
			if (c.awoken)
				Call(c, "OnDestroy");
			c.destroyed = true;
			invokes.RemoveAll(i => i.owner == (object)c);
			foreach (Coroutine co in coroutines)
				if (co.owner == (object)c)
					co.done = true;
		}

		// ---- Instantiate: a copy of the whole hierarchy, fields copied as the engine serialises them.

		internal static Object Clone(Object original, Transform parent, bool keepLocal, Tuple<Vector3, Quaternion> pose)
		{
			if (ReferenceEquals(original, null))
				throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject srcGo = original is GameObject ? (GameObject)original : original is Component ? ((Component)original).go : null;
			// Such an object is copied field by field with its name kept; Unity names the copy
			// with (Clone) added, as it does for game objects.
			if (srcGo == null)
				return original.CloneShallow();

			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject copy = CopyTree(srcGo, map);
			copy.name = srcGo.name + "(Clone)";
			Transform t = copy.transform;
			Transform st = srcGo.transform;
			t.localScale = st.localScale;
			if (parent != null)
			{
				t.parentTr = parent;
				parent.children.Add(t);
			}
			if (pose != null)
			{
				t.position = pose.Item1;
				t.rotation = pose.Item2;
			}
			else if (!keepLocal)
			{
				t.position = st.position;
				t.rotation = st.rotation;
			}
			bool asset = parent != null && parent.go.asset;
			List<GameObject> tree = new List<GameObject>();
			Subtree(copy, tree);
			foreach (GameObject g in tree)
				g.asset = asset;
			if (!asset)
				foreach (GameObject g in tree)
					if (g.activeInHierarchy)
						foreach (Component c in g.components.ToArray())
							if (!c.destroyed)
								Wake(c);
			return map[original];
		}

		static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map)
		{
			List<GameObject> srcTree = new List<GameObject>();
			Subtree(src, srcTree);
			foreach (GameObject s in srcTree)
			{
				GameObject g = new GameObject(s.name);
				g.asset = true;
				g.tag = s.tag;
				g.self = s.self;
				map[s] = g;
				foreach (Component c in s.components)
				{
					if (c.destroyed)
						continue;
					Component nc;
					if (c is Transform)
					{
						nc = g.AddComponent(c.GetType());
						Transform nt = (Transform)nc;
						nt.localPosition = ((Transform)c).localPosition;
						nt.localRotation = ((Transform)c).localRotation;
						nt.localScale = ((Transform)c).localScale;
					}
					else
					{
						nc = g.AddComponent(c.GetType());
						if (c is Behaviour)
							((Behaviour)nc).on = ((Behaviour)c).on;
					}
					map[c] = nc;
				}
			}
			foreach (GameObject s in srcTree)
			{
				GameObject g = (GameObject)map[s];
				if (s != src)
				{
					Transform p = (Transform)map[s.transform.parentTr];
					g.transform.parentTr = p;
					p.children.Add(g.transform);
				}
			}
			foreach (GameObject s in srcTree)
				foreach (Component c in s.components)
					if (!c.destroyed)
						CopyFields(c, map[c], map);
			return (GameObject)map[src];
		}

		static bool IsEngineBase(Type t)
		{
			return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(object);
		}

		static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
		{
			for (Type t = src.GetType(); t != null && !IsEngineBase(t); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!IsSerialized(f))
						continue;
					bool ok;
					object v = CloneValue(f.GetValue(src), map, out ok);
					if (ok)
						f.SetValue(dst, v);
				}
			}
		}

		static bool IsSerialized(FieldInfo f)
		{
			if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false))
				return false;
			return f.IsPublic || f.IsDefined(typeof(SerializeField), true);
		}

		static object CloneValue(object v, Dictionary<Object, Object> map, out bool ok)
		{
			ok = true;
			// A null field stays null, also for a [Serializable] class type; Unity's serializer
			// gives such a field a new default instance in the copy.
			if (v == null || v is string)
				return v;
			if (v is Object)
			{
				Object o;
				return map.TryGetValue((Object)v, out o) ? o : v;
			}
			Type type = v.GetType();
			// A struct is copied as it is, so Object references inside it still point into the
			// original hierarchy; Unity serializes a [Serializable] struct field by field and
			// remaps such references to the copy.
			if (type.IsValueType)
				return v;
			if (v is Delegate)
			{
				ok = false;
				return null;
			}
			// Arrays of arrays and lists of lists are copied too; Unity's serializer skips such
			// nested collections, so the copy's field keeps its default.
			if (type.IsArray)
			{
				Array a = (Array)v;
				Array na = Array.CreateInstance(type.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++)
				{
					bool eok;
					object e = CloneValue(a.GetValue(i), map, out eok);
					if (eok)
						na.SetValue(e, i);
				}
				return na;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList list = (IList)Activator.CreateInstance(type);
				foreach (object item in (IList)v)
				{
					bool eok;
					object e = CloneValue(item, map, out eok);
					if (eok)
						list.Add(e);
				}
				return list;
			}
			if (type.IsDefined(typeof(SerializableAttribute), false))
			{
				object n = Activator.CreateInstance(type, true);
				CopyFields(v, n, map);
				return n;
			}
			ok = false;
			return null;
		}
	}
}
