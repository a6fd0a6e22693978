// Stand-in for the Unity 3.x engine's player loop, which cannot be had here: scene loading through
// builders the host registers, the frame order, deferred Destroy and Instantiate of prefabs. Only
// the player and the tests drive it.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Runs the player loop: a builder's Awake calls wait until all its objects exist, Step runs
	/// one frame in a fixed order and then flushes deferred destroys, and Instantiate clones a
	/// hierarchy with references mapped to the copies.
	/// </summary>
	internal static class Engine
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Object> toDestroy = new List<Object>();
		internal static readonly List<MonoBehaviour> toAwake = new List<MonoBehaviour>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly List<(string name, bool additive)> toLoad = new List<(string, bool)>();
		internal static bool building;
		internal static bool quit;

		/// <summary>Forgets every object, the time, the input and the sounds played.</summary>
		internal static void Reset(int seed)
		{
			foreach (GameObject go in objects)
			{
				go.destroyed = true;
				foreach (Component c in go.components) c.destroyed = true;
			}
			objects.Clear();
			behaviours.Clear();
			toDestroy.Clear();
			toAwake.Clear();
			toLoad.Clear();
			quit = false;
			Time.Reset();
			Input.EndFrame();
			Random.rng = new System.Random(seed);
			AudioSource.played.Clear();
		}

		internal static void RegisterScene(string name, Action builder) { scenes[name] = builder; }

		internal static void RequestLoad(string name, bool additive)
		{
			if (!scenes.ContainsKey(name)) throw new UnityException("Level '" + name + "' couldn't be loaded because it has not been added to the build settings.");
			toLoad.Add((name, additive));
		}

		/// <summary>Runs a builder: every Awake comes after all its objects exist, in creation order.</summary>
		internal static void Build(Action builder)
		{
			building = true;
			try { builder(); }
			finally { building = false; }
			MonoBehaviour[] awake = toAwake.ToArray();
			toAwake.Clear();
			foreach (MonoBehaviour mb in awake) if (!mb.destroyed) mb.Awaken();
		}

		internal static IEnumerable<GameObject> SceneObjects()
		{
			foreach (GameObject go in objects.ToArray()) if (!go.destroyed && !go.IsPrefab) yield return go;
		}

		/// <summary>One frame: scene loads (then OnLevelWasLoaded), Start, physics, Update, coroutines, LateUpdate, Destroy.</summary>
		internal static void Step()
		{
			foreach ((string name, bool additive) in toLoad.ToArray())
			{
				toLoad.RemoveAt(0);
				if (!additive)
					foreach (GameObject go in objects.ToArray())
						if (!go.transform.root.gameObject.kept) DestroyNow(go);
				Build(scenes[name]);
				if (!additive)
					foreach (MonoBehaviour mb in behaviours.ToArray()) if (mb.running) mb.Call("OnLevelWasLoaded");
			}
			Time.Advance();
			foreach (MonoBehaviour mb in Running())
				if (!mb.started) { mb.started = true; mb.Call("Start"); }
			// Each active body moves once per frame and FixedUpdate is never called, unlike Unity,
			// which steps physics on a fixed timestep and calls FixedUpdate there.
			foreach (GameObject go in SceneObjects())
				if (go.active && go.GetComponent<Rigidbody>() is Rigidbody body) body.Simulate();
			foreach (MonoBehaviour mb in Running()) if (mb.started) mb.Call("Update");
			foreach (MonoBehaviour mb in Running())
				foreach (Coroutine co in mb.coroutines.ToArray()) if (mb.running) co.Step();
			foreach (MonoBehaviour mb in Running()) if (mb.started) mb.Call("LateUpdate");
			foreach (MonoBehaviour mb in behaviours) mb.coroutines.RemoveAll(c => c.done);
			Object[] dying = toDestroy.ToArray();
			toDestroy.Clear();
			foreach (Object o in dying) DestroyNow(o);
			Input.EndFrame();
		}

		static IEnumerable<MonoBehaviour> Running()
		{
			foreach (MonoBehaviour mb in behaviours.ToArray()) if (mb.running && !mb.destroyed) yield return mb;
		}

		static void DestroyNow(Object o)
		{
			if (o.destroyed) return;
			if (o is GameObject go)
			{
				foreach (Transform child in go.transform) DestroyNow(child.gameObject);
				foreach (Component c in go.components.ToArray()) if (!(c is Transform)) DestroyNow(c);
				go.destroyed = go.transform.destroyed = true;
				objects.Remove(go);
				go.transform.parent?.children.Remove(go.transform);
			}
			else if (o is Component c)
			{
				c.destroyed = true;
				if (c is Behaviour b) b.RefreshRunning();
				if (c is MonoBehaviour mb) { mb.Call("OnDestroy"); behaviours.Remove(mb); }
				c.gameObject.components.Remove(c);
			}
		}

		internal static void Quit()
		{
			if (quit) return;
			quit = true;
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (mb.awoken && !mb.destroyed) mb.Call("OnApplicationQuit");
			PlayerPrefs.Save();
		}

		/// <summary>Copies a hierarchy with its scripts' serialized fields; references inside it point at the copies.</summary>
		internal static Object Instantiate(Object original)
		{
			// Only a GameObject or Component can be copied; other objects fail this cast, while
			// Unity also instantiates assets such as materials.
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			List<(Component from, Component to)> pairs = new List<(Component, Component)>();
			GameObject copy = Copy(source, null, map, pairs);
			copy.name = source.name + "(Clone)";
			foreach ((Component from, Component to) in pairs) CopyFields(from, to, map);
			foreach ((Component from, Component to) in pairs)
				if (to is MonoBehaviour mb) { if (building) toAwake.Add(mb); else mb.Awaken(); }
				else if (to is Behaviour b) b.RefreshRunning();
			return map[original];
		}

		static GameObject Copy(GameObject source, Transform parent, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
		{
			GameObject copy = new GameObject(source.name);
			copy.active = source.active;
			map[source] = copy;
			map[source.transform] = copy.transform;
			copy.transform.CopyFrom(source.transform);
			if (parent != null) copy.transform.Adopt(parent);
			foreach (Component c in source.components)
			{
				if (c is Transform) continue;
				Component made = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.Attach(made);
				if (c is Behaviour b) ((Behaviour)made).enabledSelf = b.enabled;
				map[c] = made;
				pairs.Add((c, made));
			}
			foreach (Transform child in source.transform) Copy(child.gameObject, copy.transform, map, pairs);
			return copy;
		}

		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			for (Type t = from.GetType(); t != null && t.Assembly != typeof(Engine).Assembly; t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
					if (f.IsInitOnly) continue;
					// Every public field is copied whatever its type and lists are shared with the
					// original, unlike Unity, whose serializer gives the copy its own lists and
					// skips fields it cannot serialize.
					f.SetValue(to, Remap(f.GetValue(from), map));
				}
		}

		static object Remap(object value, Dictionary<Object, Object> map)
		{
			if (value is Object o && map.TryGetValue(o, out Object copy)) return copy;
			if (value is Array array)
			{
				Array made = (Array)array.Clone();
				for (int i = 0; i < made.Length; i++) made.SetValue(Remap(made.GetValue(i), map), i);
				return made;
			}
			return value;
		}
	}
}
