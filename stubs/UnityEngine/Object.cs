// Stand-in for the Unity 3.x engine (UnityEngine.dll), which cannot be had here: the object model
// the game's scripts use (objects, components, behaviours, transforms) with Unity 3 activation.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Models Unity 3 objects: equality and bool treat a destroyed object as null, and a behaviour
	/// runs only while awoken, enabled, on an active object and outside a prefab, with OnEnable or
	/// OnDisable fired as that changes.
	/// </summary>
	public class Object
	{
		static int lastId;
		internal int id = ++lastId;
		internal bool destroyed;
		string objectName;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		public int GetInstanceID() { return id; }

		public static void Destroy(Object obj) { if (obj) Engine.toDestroy.Add(obj); }

		public static Object Instantiate(Object original) { return Engine.Instantiate(original); }

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? ((Component)target).gameObject;
			go.transform.root.gameObject.kept = true;
		}

		/// <summary>The components of that type on active scene objects.</summary>
		public static Object[] FindSceneObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in Engine.SceneObjects())
				if (go.active) found.AddRange(go.components.FindAll(type.IsInstanceOfType));
			return found.ToArray();
		}

		static bool IsNull(Object o) { return (object)o == null || o.destroyed; }

		public static implicit operator bool(Object o) { return !IsNull(o); }
		public static bool operator ==(Object a, Object b)
		{
			if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object other) { return other is Object o ? this == o : base.Equals(other); }
		public override int GetHashCode() { return id; }
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool kept;
		internal bool prefab;
		bool activeSelf = true;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name)
		{
			this.name = name;
			components.Add(new Transform { go = this });
			Engine.objects.Add(this);
		}

		public Transform transform { get { return (Transform)components[0]; } }
		public GameObject gameObject { get { return this; } }

		/// <summary>Unity 3: the object's own flag; a parent's flag does not reach its children.</summary>
		public bool active
		{
			get { return activeSelf; }
			set
			{
				if (activeSelf == value) return;
				activeSelf = value;
				foreach (Component c in components.ToArray()) if (c is Behaviour b) b.RefreshRunning();
			}
		}

		internal bool IsPrefab { get { return transform.root.gameObject.prefab; } }

		public void SetActiveRecursively(bool state)
		{
			active = state;
			foreach (Transform child in transform) child.gameObject.SetActiveRecursively(state);
		}

		/// <summary>Finds an active scene object by name.</summary>
		public static GameObject Find(string name)
		{
			// A name with slashes is compared whole here, while Unity reads it as a path through
			// the hierarchy.
			foreach (GameObject go in Engine.SceneObjects()) if (go.active && go.name == name) return go;
			return null;
		}

		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }

		internal Component GetComponent(Type type)
		{
			foreach (Component c in components) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			if (c is MonoBehaviour mb)
			{
				if (Engine.building) Engine.toAwake.Add(mb); else mb.Awaken();
			}
			else if (c is Behaviour b) b.RefreshRunning();
			return c;
		}

		internal void Attach(Component c)
		{
			c.go = this;
			components.Add(c);
			if (c is MonoBehaviour mb) Engine.behaviours.Add(mb);
		}

		/// <summary>Calls the named method on every script of an active object.</summary>
		public void SendMessage(string methodName)
		{
			if (!active) return;
			// A method no script defines is skipped silently, while Unity's SendMessage by default
			// logs an error when nothing receives it.
			foreach (Component c in components.ToArray()) if (c is MonoBehaviour mb) mb.Call(methodName);
		}
	}

	public class Component : Object
	{
		internal GameObject go;

		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public override string name { get { return go.name; } set { go.name = value; } }

		public T GetComponent<T>() where T : Component { return go.GetComponent<T>(); }
	}

	public class Behaviour : Component
	{
		internal bool enabledSelf = true;
		internal bool running;

		public bool enabled
		{
			get { return enabledSelf; }
			set { enabledSelf = value; RefreshRunning(); }
		}

		internal virtual bool IsAwake { get { return true; } }

		/// <summary>Runs OnEnable or OnDisable when the behaviour starts or stops running.</summary>
		internal void RefreshRunning()
		{
			bool now = IsAwake && enabledSelf && go.active && !destroyed && !go.IsPrefab;
			if (now == running) return;
			running = now;
			if (this is MonoBehaviour mb) mb.Call(now ? "OnEnable" : "OnDisable");
		}
	}

	public class MonoBehaviour : Behaviour
	{
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		internal bool awoken;
		internal bool started;
		internal readonly List<Coroutine> coroutines = new List<Coroutine>();

		internal override bool IsAwake { get { return awoken; } }

		internal void Awaken()
		{
			if (awoken || go.IsPrefab) return;
			awoken = true;
			Call("Awake");
			RefreshRunning();
		}

		internal object Call(string methodName)
		{
			Type type = GetType();
			if (!methods.TryGetValue((type, methodName), out MethodInfo m))
			{
				for (Type t = type; m == null && t != null; t = t.BaseType)
					m = t.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				methods[(type, methodName)] = m;
			}
			if (m == null) return null;
			// As the engine does, a script's exception is logged and the frame goes on.
			try { return m.Invoke(this, null); }
			catch (TargetInvocationException e) { Debug.Log(e.InnerException); return null; }
		}

		/// <summary>Runs the routine to its first yield at once; an inactive object starts none.</summary>
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (!go.active) { Debug.Log("Coroutine couldn't be started because the game object '" + name + "' is inactive!"); return null; }
			Coroutine co = new Coroutine { routine = routine };
			coroutines.Add(co);
			co.Step();
			return co;
		}
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class AsyncOperation : YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal IEnumerator routine;
		internal bool done;
		float resumeAt;
		Coroutine waitingFor;

		internal void Step()
		{
			if (done || Time.time < resumeAt || (waitingFor != null && !waitingFor.done)) return;
			waitingFor = null;
			bool more;
			try { more = routine.MoveNext(); }
			catch (Exception e) { Debug.Log(e); more = false; }
			if (!more) { done = true; return; }
			// Any other yielded value, an AsyncOperation included, resumes the routine next frame,
			// whereas Unity waits for the operation to finish.
			if (routine.Current is WaitForSeconds w) resumeAt = Time.time + w.seconds;
			else if (routine.Current is Coroutine c) waitingFor = c;
		}
	}

	public class Transform : Component, IEnumerable
	{
		Vector3 localPos;
		Vector3 localScl = Vector3.one;
		Vector3 euler;
		Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get { return localPos; } set { localPos = value; } }
		public Vector3 localScale { get { return localScl; } set { localScl = value; } }

		Vector3 lossyScale { get { return parentTransform == null ? localScl : Vector3.Scale(parentTransform.lossyScale, localScl); } }

		/// <summary>World position: the parents' positions and scales apply, their rotation does not.</summary>
		public Vector3 position
		{
			// Unity also applies the parents' rotation to the local position.
			get { return parentTransform == null ? localPos : parentTransform.position + Vector3.Scale(parentTransform.lossyScale, localPos); }
			set
			{
				if (parentTransform == null) { localPos = value; return; }
				Vector3 s = parentTransform.lossyScale, d = value - parentTransform.position;
				localPos = new Vector3(s.x == 0 ? 0 : d.x / s.x, s.y == 0 ? 0 : d.y / s.y, s.z == 0 ? 0 : d.z / s.z);
			}
		}

		public Vector3 eulerAngles { get { return euler; } set { euler = value; } }

		/// <summary>Only the turn about z, the one a 2D game makes.</summary>
		public Quaternion rotation
		{
			get { return Quaternion.Euler(euler); }
			set { euler = value.eulerAngles; }
		}

		/// <summary>Keeps the world position, as Unity does.</summary>
		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				Vector3 world = position;
				if (parentTransform != null) parentTransform.children.Remove(this);
				parentTransform = value;
				if (value != null) value.children.Add(this);
				position = world;
			}
		}

		public Transform root { get { return parentTransform == null ? this : parentTransform.root; } }

		/// <summary>A direct child by name, active or not.</summary>
		public Transform Find(string name)
		{
			// Unity also accepts a slash-separated path to a deeper descendant.
			foreach (Transform t in children) if (t.name == name) return t;
			return null;
		}

		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

		public void Translate(Vector3 translation) { position = position + translation; }
		public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z)); }
		public void Rotate(float xAngle, float yAngle, float zAngle) { euler = euler + new Vector3(xAngle, yAngle, zAngle); }

		internal void Adopt(Transform parent)
		{
			parentTransform = parent;
			parent.children.Add(this);
		}

		internal void CopyFrom(Transform other)
		{
			localPos = other.localPos;
			localScl = other.localScl;
			euler = other.euler;
		}
	}
}
