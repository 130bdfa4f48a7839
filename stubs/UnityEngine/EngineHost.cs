// Stand-in for Unity's player loop and scene bookkeeping (Awake/Start/Update..., coroutines, Invoke, Destroy, Instantiate); host-only API.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineHost
	{
		public static Action<string> onLoadLevel;
		public static Dictionary<Type, int> executionOrder = new Dictionary<Type, int>();
		public static bool loading;
		/// <summary>Host addition: receives exceptions thrown by game messages (Unity logs them and goes on); null prints them to Console.Error.</summary>
		public static Action<Exception> onException;

		static List<GameObject> objects = new List<GameObject>();
		static List<Component> comps = new List<Component>();
		internal static List<Camera> cameras = new List<Camera>();
		static int seqCounter;
		static MonoBehaviour[] sorted = new MonoBehaviour[0];
		static bool sortedDirty = true;
		static int sortedOrderCount = -1;
		static List<Object> toDestroy = new List<Object>();
		static List<(Object obj, float at)> delayedDestroy = new List<(Object, float)>();
		static List<Coroutine> coroutines = new List<Coroutine>();
		class InvokeItem { public MonoBehaviour owner; public string method; public float at, repeat; public bool done; }
		static List<InvokeItem> invokes = new List<InvokeItem>();
		static double fixedAcc;
		internal static int frameNum;

		public static IEnumerable<GameObject> AllObjects
		{
			get
			{
				GameObject[] a = objects.ToArray();
				List<GameObject> l = new List<GameObject>(a.Length);
				foreach (GameObject g in a) if (!g.destroyed) l.Add(g);
				return l;
			}
		}

		internal static void Register(GameObject go, Transform tr)
		{
			go.seq = ++seqCounter;
			objects.Add(go);
			RegisterComponent(tr);
		}
		internal static void RegisterComponent(Component c)
		{
			c.seq = ++seqCounter;
			comps.Add(c);
			if (c is Camera cam) cameras.Add(cam);
			if (c is MonoBehaviour) sortedDirty = true;
		}

		static int OrderOf(Type t) { int o; return executionOrder != null && executionOrder.TryGetValue(t, out o) ? o : 0; }
		static int Compare(MonoBehaviour a, MonoBehaviour b)
		{
			int c = OrderOf(a.GetType()).CompareTo(OrderOf(b.GetType()));
			return c != 0 ? c : a.seq.CompareTo(b.seq);
		}
		static void SortList(List<MonoBehaviour> l) { l.Sort(Compare); }
		static MonoBehaviour[] Sorted()
		{
			int n = executionOrder == null ? 0 : executionOrder.Count;
			if (sortedDirty || n != sortedOrderCount)
			{
				List<MonoBehaviour> l = new List<MonoBehaviour>();
				foreach (Component c in comps) if (c is MonoBehaviour mb && !mb.destroyed) l.Add(mb);
				SortList(l);
				sorted = l.ToArray();
				sortedDirty = false;
				sortedOrderCount = n;
			}
			return sorted;
		}

		// ---- messages ----
		static readonly Dictionary<(Type, string), MethodInfo> methodCache = new Dictionary<(Type, string), MethodInfo>();
		static readonly Assembly engineAssembly = typeof(EngineHost).Assembly;

		/// <summary>Finds a message like Unity: from the most derived type up, declared only, any access, first match wins.</summary>
		internal static MethodInfo FindMessage(Type type, string name)
		{
			MethodInfo found;
			if (methodCache.TryGetValue((type, name), out found)) return found;
			for (Type t = type; t != null && t.Assembly != engineAssembly && found == null; t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance))
					if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1) { found = m; break; }
			methodCache[(type, name)] = found;
			return found;
		}

		internal static void Call(Component c, string name, object arg = null)
		{
			MethodInfo m = FindMessage(c.GetType(), name);
			if (m == null) return;
			try { m.Invoke(c, m.GetParameters().Length == 0 ? null : new object[] { arg }); }
			catch (TargetInvocationException e) { Report(e.InnerException ?? e); }
		}

		internal static void Report(Exception e)
		{
			if (onException != null) onException(e);
			else Console.Error.WriteLine("Exception: " + e);
		}

		/// <summary>
		/// A missing receiver is silently ignored in this stub. Unity's SendMessage by default logs
		/// an error when no behaviour on the object has the method.
		/// </summary>
		public static void SendMessageTo(GameObject go, string method, object arg = null)
		{
			if (Object.Dead(go) || !go.activeInHierarchy) return;
			foreach (Component c in go.comps.ToArray())
				if (c is MonoBehaviour && !c.destroyed) Call(c, method, arg);
		}

		// ---- Awake / Start ----
		internal static void Awake(MonoBehaviour mb)
		{
			if (mb.awoken || mb.destroyed) return;
			mb.awoken = true;
			Call(mb, "Awake");
		}

		static void AwakeAll(List<MonoBehaviour> l)
		{
			SortList(l);
			foreach (MonoBehaviour mb in l)
				if (!mb.destroyed && mb.go.activeInHierarchy) Awake(mb);
		}

		internal static void AwakeTree(GameObject root)
		{
			if (loading) return;
			List<MonoBehaviour> l = new List<MonoBehaviour>();
			CollectUnawoken(root.transform, l);
			AwakeAll(l);
		}
		static void CollectUnawoken(Transform t, List<MonoBehaviour> l)
		{
			if (!t.go.activeSelfF || t.destroyed) return;
			foreach (Component c in t.go.comps) if (c is MonoBehaviour mb && !mb.awoken && !mb.destroyed) l.Add(mb);
			foreach (Transform ch in t.children) CollectUnawoken(ch, l);
		}

		public static void EndLoad()
		{
			loading = false;
			List<MonoBehaviour> l = new List<MonoBehaviour>();
			foreach (Component c in comps.ToArray())
				if (c is MonoBehaviour mb && !mb.awoken && !mb.destroyed && mb.go.activeInHierarchy) l.Add(mb);
			AwakeAll(l);
		}

		static bool Runs(MonoBehaviour b) => !b.destroyed && b.en && b.awoken && b.go.activeInHierarchy;

		// ---- the frame ----
		public static void Frame(float dt)
		{
			if (dt < 0f) dt = 0f;
			frameNum++;
			Time.Advance(dt);

			foreach (MonoBehaviour b in Sorted())
				if (!b.started && Runs(b)) { b.started = true; Call(b, "Start"); }

			fixedAcc += Time.deltaTime;
			float fdt = Time.fixedDeltaTime;
			if (Time.timeScale > 0f)
				while (fixedAcc >= fdt - 1e-6)
				{
					fixedAcc -= fdt;
					float keep = Time.deltaTime;
					Time.deltaTime = fdt;
					Pass("FixedUpdate");
					PhysicsWorld.Step(fdt);
					Time.deltaTime = keep;
				}
			else fixedAcc = 0;

			UnityEngine.Purchasing.StandInStore.Pump();
			Pass("Update");
			RunCoroutines();
			RunInvokes();
			Pass("LateUpdate");
			RunDestroys();
			Input.EndFrame();
		}

		/// <summary>One pass over the behaviours that run when it begins: one switched on during the pass first runs in the next frame.</summary>
		static void Pass(string message)
		{
			List<MonoBehaviour> run = new List<MonoBehaviour>();
			foreach (MonoBehaviour b in Sorted()) if (b.started && Runs(b)) run.Add(b);
			foreach (MonoBehaviour b in run) if (Runs(b)) Call(b, message);
		}

		// ---- coroutines ----
		internal static Coroutine StartCo(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null) return null;
			if (!owner.go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine { owner = owner };
			co.stack.Push(routine);
			Step(co);
			if (!co.done) coroutines.Add(co);
			return co;
		}

		static void Step(Coroutine co)
		{
			while (true)
			{
				IEnumerator top = co.stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception e) { Report(e); co.done = true; return; }
				if (!moved)
				{
					co.stack.Pop();
					if (co.stack.Count == 0) { co.done = true; return; }
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
				co.wait = y;
				co.yieldFrame = frameNum;
				if (y is WaitForSeconds w) co.waitUntil = Time.time + w.seconds;
				return;
			}
		}

		/// <summary>
		/// Any yield other than WaitForSeconds, WWW or a Coroutine resumes here after the next
		/// frame's Update, including a WaitForEndOfFrame or WaitForFixedUpdate object if one is
		/// yielded. Unity resumes the first at the end of the same frame and the second after
		/// FixedUpdate.
		/// </summary>
		static bool Ready(Coroutine co)
		{
			if (frameNum <= co.yieldFrame) return false;
			object w = co.wait;
			if (w is WaitForSeconds) return Time.time >= co.waitUntil - 1e-5f;
			if (w is WWW www) return www.isDone;
			if (w is Coroutine c) return c.done;
			return true;
		}

		static void RunCoroutines()
		{
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (co.done) continue;
				if (co.owner.destroyed || !co.owner.go.activeInHierarchy) { co.done = true; continue; }
				if (Ready(co)) Step(co);
			}
			coroutines.RemoveAll(c => c.done);
		}

		internal static void StopCos(MonoBehaviour owner)
		{
			foreach (Coroutine co in coroutines) if (co.owner == (object)owner) co.done = true;
		}

		// ---- Invoke ----
		internal static void AddInvoke(MonoBehaviour owner, string method, float t, float repeat)
		{
			invokes.Add(new InvokeItem { owner = owner, method = method, at = Time.time + t, repeat = repeat });
		}
		internal static void CancelInvoke(MonoBehaviour owner, string method)
		{
			foreach (InvokeItem i in invokes) if (i.owner == (object)owner && (method == null || i.method == method)) i.done = true;
		}
		internal static bool IsInvoking(MonoBehaviour owner, string method)
		{
			foreach (InvokeItem i in invokes) if (!i.done && i.owner == (object)owner && (method == null || i.method == method)) return true;
			return false;
		}
		static void RunInvokes()
		{
			foreach (InvokeItem i in invokes.ToArray())
			{
				if (i.done || i.at - 1e-5f > Time.time) continue;
				if (i.owner.destroyed) { i.done = true; continue; }
				if (i.repeat > 0f) i.at += i.repeat; else i.done = true;
				if (i.owner.go.activeInHierarchy) Call(i.owner, i.method);
			}
			invokes.RemoveAll(i => i.done);
		}

		// ---- Destroy ----
		internal static void ScheduleDestroy(Object obj, float t)
		{
			if (Object.Dead(obj)) return;
			if (t > 0f) delayedDestroy.Add((obj, Time.time + t));
			else if (!toDestroy.Contains(obj)) toDestroy.Add(obj);
		}

		static void RunDestroys()
		{
			for (int i = delayedDestroy.Count - 1; i >= 0; i--)
				if (delayedDestroy[i].at - 1e-5f <= Time.time) { toDestroy.Add(delayedDestroy[i].obj); delayedDestroy.RemoveAt(i); }
			if (toDestroy.Count == 0) return;
			Object[] list = toDestroy.ToArray();
			toDestroy.Clear();
			foreach (Object o in list) DestroyNow(o);
			objects.RemoveAll(g => g.destroyed);
			comps.RemoveAll(c => c.destroyed);
			cameras.RemoveAll(c => c.destroyed);
			sortedDirty = true;
		}

		/// <summary>
		/// Only destroyed flags are set here, and no OnDisable or OnDestroy message is sent,
		/// whereas Unity calls both on each behaviour it destroys. A Transform passed in destroys
		/// its whole GameObject in this stub, while Unity refuses to destroy a Transform and logs
		/// an error.
		/// </summary>
		static void DestroyNow(Object o)
		{
			if (o.destroyed) return;
			if (o is GameObject go)
			{
				foreach (Transform ch in go.transform.children.ToArray()) DestroyNow(ch.go);
				go.transform.parentT?.children.Remove(go.transform);
				foreach (Component c in go.comps) c.destroyed = true;
				go.destroyed = true;
			}
			else if (o is Transform t) DestroyNow(t.go);
			else if (o is Component c) { c.destroyed = true; c.go.comps.Remove(c); }
			else o.destroyed = true;
		}

		// ---- Clear ----
		public static void Clear()
		{
			foreach (GameObject g in objects) { g.destroyed = true; foreach (Component c in g.comps) c.destroyed = true; }
			objects.Clear(); comps.Clear(); cameras.Clear();
			toDestroy.Clear(); delayedDestroy.Clear(); coroutines.Clear(); invokes.Clear();
			sorted = new MonoBehaviour[0]; sortedDirty = true;
			loading = false; fixedAcc = 0; frameNum = 0;
			Time.Reset();
			Input.Reset();
			Application.platform = RuntimePlatform.LinuxPlayer;
			SystemInfo.operatingSystem = System.Runtime.InteropServices.RuntimeInformation.OSDescription;
			TouchScreenKeyboard.Reset();
			UnityEngine.Advertisements.Advertisement.Reset();
			UnityEngine.Purchasing.StandInStore.Reset();
			PhysicsWorld.Clear();
		}

		// ---- Instantiate ----
		internal static Object Clone(Object original, (Vector3 pos, Quaternion rot)? at)
		{
			if (Object.Dead(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject srcRoot = original is GameObject g ? g : (original as Component)?.go;
			if (srcRoot == null)
			{
				if (original is Material m) return new Material(m) { name = m.name + "(Clone)" };
				Object o = (Object)Activator.CreateInstance(original.GetType(), true);
				CopyFields(original, o, new Dictionary<object, object>(), original.GetType(), typeof(Object));
				o.name = original.name + "(Clone)";
				return o;
			}
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			List<(Component src, Component dst)> pairs = new List<(Component, Component)>();
			List<GameObject> gos = new List<GameObject>();
			GameObject root = CloneGO(srcRoot, null, map, pairs, gos);
			root.name = srcRoot.name + "(Clone)";
			Transform rt = root.transform, st = srcRoot.transform;
			rt.localScale = st.localScale;
			rt.localPosition = at.HasValue ? at.Value.pos : st.position;
			rt.localRotation = at.HasValue ? at.Value.rot : st.rotation;
			foreach (var p in pairs)
			{
				if (p.src is Transform) continue;
				CopyFields(p.src, p.dst, map, p.src.GetType(), typeof(Component));
				p.dst.OnCloned(p.src);
			}
			foreach (GameObject cg in gos)
			{
				cg.seq = ++seqCounter;
				objects.Add(cg);
				foreach (Component c in cg.comps) RegisterComponent(c);
			}
			// Only Awake is sent to the new behaviours here. Unity also sends OnEnable to each
			// enabled one right after its Awake.
			if (!loading && root.activeInHierarchy) AwakeTree(root);
			return (Object)map[original];
		}

		static GameObject CloneGO(GameObject src, Transform parent, Dictionary<object, object> map, List<(Component, Component)> pairs, List<GameObject> gos)
		{
			GameObject dst = new GameObject(src.name, true);
			dst.activeSelfF = src.activeSelfF;
			dst.tag = src.tag;
			dst.layer = src.layer;
			gos.Add(dst);
			map[src] = dst;
			Transform st = src.transform, dt = dst.transform;
			map[st] = dt;
			dt.localPosition = st.localPosition; dt.localRotation = st.localRotation; dt.localScale = st.localScale;
			if (parent != null) { dt.parentT = parent; parent.children.Add(dt); }
			foreach (Component c in src.comps)
			{
				if (c is Transform || c.destroyed) continue;
				Component nc = (Component)Activator.CreateInstance(c.GetType(), true);
				nc.go = dst;
				dst.comps.Add(nc);
				map[c] = nc;
				pairs.Add((c, nc));
			}
			foreach (Transform ch in st.children) if (!ch.destroyed) CloneGO(ch.go, dt, map, pairs, gos);
			return dst;
		}

		static readonly object Keep = new object();

		// Copies the fields of the class chain below stopAt (engine bookkeeping of Object/Component/MonoBehaviour stays fresh).
		static void CopyFields(object src, object dst, Dictionary<object, object> map, Type type, Type stopAt, int depth = 0)
		{
			for (Type t = type; t != null && t != stopAt && t != typeof(object); t = t.BaseType)
			{
				if (t == typeof(MonoBehaviour)) continue;
				foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance))
				{
					object v = CloneValue(f.GetValue(src), map, depth);
					if (v != Keep) f.SetValue(dst, v);
				}
			}
		}

		static bool IsPlain(Type t) => t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType;
		static bool IsSerializableClass(Type t) => t.IsClass && !typeof(Delegate).IsAssignableFrom(t) && t.IsDefined(typeof(SerializableAttribute), false)
			&& t.Assembly != typeof(object).Assembly;

		static object CloneValue(object v, Dictionary<object, object> map, int depth)
		{
			if (v == null) return null;
			if (v is Object o) { object m; return map.TryGetValue(o, out m) ? m : o; }
			Type t = v.GetType();
			if (IsPlain(t)) return v;
			if (v is Array arr)
			{
				Type et = t.GetElementType();
				if (IsPlain(et)) return arr.Clone();
				Array na = Array.CreateInstance(et, arr.Length);
				for (int i = 0; i < arr.Length; i++) { object e = CloneElement(arr.GetValue(i), map, depth); na.SetValue(e, i); }
				return na;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList nl = (IList)Activator.CreateInstance(t);
				foreach (object e in (IList)v) nl.Add(CloneElement(e, map, depth));
				return nl;
			}
			if (IsSerializableClass(t) && depth < 10)
			{
				object n = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
					? Activator.CreateInstance(t, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
				CopyFields(v, n, map, t, typeof(object), depth + 1);
				return n;
			}
			return Keep;
		}
		static object CloneElement(object e, Dictionary<object, object> map, int depth)
		{
			object c = CloneValue(e, map, depth);
			return c == Keep ? e : c;
		}
	}
}
