// Part of the plain stand-in for the Unity engine: the frame loop, MonoBehaviour messages, coroutines, invokes and Time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
	public static class EngineLoop
	{
		internal sealed class InvokeEntry
		{
			public MonoBehaviour target;
			public string method;
			public float time;
			public float repeat;
		}

		sealed class PendingDestroy
		{
			public Object target;
			public float time;
		}

		internal static List<GameObject> objects = new List<GameObject>();
		static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static List<Coroutine> coroutines = new List<Coroutine>();
		static List<InvokeEntry> invokes = new List<InvokeEntry>();
		static List<PendingDestroy> pendingDestroys = new List<PendingDestroy>();
		static Dictionary<string, MethodInfo> methodCache = new Dictionary<string, MethodInfo>();
		static Dictionary<string, Type> typeCache = new Dictionary<string, Type>();
		internal static int requestsInFlight;
		// Counts the resets, so that a request of an earlier scene ending after a reset leaves the count alone.
		internal static int requestsGeneration;

		public static bool QuitRequested { get; internal set; }

		/// <summary>
		/// Each frame runs Start, Update, invokes, coroutines, LateUpdate, end-of-frame coroutines
		/// and timed destroys in that order; unlike Unity's player loop, it calls no FixedUpdate,
		/// physics or OnGUI step.
		/// </summary>
		public static void Frame(float deltaTime)
		{
			bool sleep = requestsInFlight > 0;
			Time.Advance(deltaTime);
			foreach (MonoBehaviour mb in behaviours.ToArray())
			{
				if (Object.IsAlive(mb) && mb.m_EnabledState && !mb.m_Started)
				{
					mb.m_Started = true;
					MethodInfo start = FindMethod(mb.GetType(), "Start", 0);
					IEnumerator routine = null;
					if (start != null)
					{
						try
						{
							routine = start.Invoke(mb, null) as IEnumerator;
						}
						catch (TargetInvocationException e)
						{
							Debug.LogException(e.InnerException ?? e);
						}
					}
					if (routine != null)
					{
						StartCoroutine(mb, routine, "Start");
					}
				}
			}
			foreach (MonoBehaviour mb in behaviours.ToArray())
			{
				if (Object.IsAlive(mb) && mb.m_EnabledState && mb.m_Started)
				{
					Call(mb, "Update");
				}
			}
			RunInvokes();
			RunCoroutines(false);
			foreach (MonoBehaviour mb in behaviours.ToArray())
			{
				if (Object.IsAlive(mb) && mb.m_EnabledState && mb.m_Started)
				{
					Call(mb, "LateUpdate");
				}
			}
			RunCoroutines(true);
			foreach (PendingDestroy pd in pendingDestroys.ToArray())
			{
				if (pd.time <= Time.time)
				{
					pendingDestroys.Remove(pd);
					if (Object.IsAlive(pd.target))
					{
						DestroyNow(pd.target);
					}
				}
			}
			if (sleep || requestsInFlight > 0)
			{
				Thread.Sleep(Math.Max(1, (int)(deltaTime * 1000f)));
			}
		}

		public static bool RunUntil(Func<bool> done, float maxSeconds, float deltaTime = 0.05f)
		{
			float end = Time.unscaledTime + maxSeconds;
			while (!done() && !QuitRequested && Time.unscaledTime < end)
			{
				Frame(deltaTime);
			}
			return done();
		}

		public static void Reset()
		{
			foreach (GameObject go in objects.ToArray())
			{
				if (Object.IsAlive(go) && (object)go.m_Transform.m_Parent == null)
				{
					DestroyNow(go);
				}
			}
			foreach (GameObject go in objects.ToArray())
			{
				if (Object.IsAlive(go))
				{
					DestroyNow(go);
				}
			}
			objects.Clear();
			behaviours.Clear();
			coroutines.Clear();
			invokes.Clear();
			pendingDestroys.Clear();
			requestsInFlight = 0;
			requestsGeneration++;
			QuitRequested = false;
			Time.ResetAll();
			Input.ResetAll();
			Resources.ResetAll();
		}

		internal static void ScheduleDestroy(Object obj, float t)
		{
			PendingDestroy pd = new PendingDestroy();
			pd.target = obj;
			pd.time = Time.time + t;
			pendingDestroys.Add(pd);
		}

		internal static void DestroyNow(Object obj)
		{
			GameObject go = obj as GameObject;
			if ((object)go != null)
			{
				DestroyGameObject(go);
				return;
			}
			Component c = obj as Component;
			if ((object)c != null)
			{
				if (c is Transform)
				{
					Debug.LogError("Can't destroy Transform component of '" + c.name + "'.");
					return;
				}
				DestroyComponent(c);
				return;
			}
			obj.m_Destroyed = true;
		}

		static void DestroyGameObject(GameObject go)
		{
			if (go.m_Destroyed)
			{
				return;
			}
			foreach (Transform child in go.m_Transform.m_Children.ToArray())
			{
				DestroyGameObject(child.m_GameObject);
			}
			foreach (Component c in go.m_Components.ToArray())
			{
				if (!(c is Transform))
				{
					DestroyComponent(c);
				}
			}
			Transform t = go.m_Transform;
			if ((object)t.m_Parent != null)
			{
				t.m_Parent.m_Children.Remove(t);
				t.m_Parent = null;
			}
			t.m_Destroyed = true;
			go.m_Destroyed = true;
			objects.Remove(go);
		}

		static void DestroyComponent(Component c)
		{
			if (c.m_Destroyed)
			{
				return;
			}
			MonoBehaviour mb = c as MonoBehaviour;
			if ((object)mb != null)
			{
				if (mb.m_EnabledState)
				{
					mb.m_EnabledState = false;
					Call(mb, "OnDisable");
				}
				if (mb.m_Awoken)
				{
					Call(mb, "OnDestroy");
				}
				StopCoroutines(mb, x => true);
				CancelInvoke(mb, null);
				behaviours.Remove(mb);
			}
			c.m_Destroyed = true;
			if ((object)c.m_GameObject != null)
			{
				c.m_GameObject.m_Components.Remove(c);
			}
		}

		internal static void ComponentAdded(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if ((object)mb == null)
			{
				return;
			}
			behaviours.Add(mb);
			UpdateState(mb);
		}

		internal static void RefreshHierarchy(Transform t)
		{
			if (!Object.IsAlive(t))
			{
				return;
			}
			foreach (Component c in t.m_GameObject.m_Components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if ((object)mb != null)
				{
					UpdateState(mb);
				}
			}
			foreach (Transform child in t.m_Children.ToArray())
			{
				RefreshHierarchy(child);
			}
		}

		internal static void UpdateState(MonoBehaviour mb)
		{
			if (mb.m_Destroyed || (object)mb.m_GameObject == null)
			{
				return;
			}
			GameObject go = mb.m_GameObject;
			bool live = !go.m_Destroyed && !go.IsAsset && go.activeInHierarchy;
			if (live && !mb.m_Awoken)
			{
				mb.m_Awoken = true;
				Call(mb, "Awake");
				if (mb.m_Destroyed)
				{
					return;
				}
				live = !go.m_Destroyed && go.activeInHierarchy;
			}
			bool shouldEnable = live && mb.m_Enabled;
			if (shouldEnable && !mb.m_EnabledState)
			{
				mb.m_EnabledState = true;
				Call(mb, "OnEnable");
			}
			else if (!shouldEnable && mb.m_EnabledState)
			{
				mb.m_EnabledState = false;
				Call(mb, "OnDisable");
			}
			if (!live)
			{
				StopCoroutines(mb, x => true);
			}
		}

		static MethodInfo FindMethod(Type type, string name, int argCount)
		{
			string key = type.FullName + ":" + name + ":" + argCount;
			MethodInfo found;
			if (methodCache.TryGetValue(key, out found))
			{
				return found;
			}
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name == name && !m.IsGenericMethodDefinition && (argCount < 0 || m.GetParameters().Length == argCount))
					{
						found = m;
						break;
					}
				}
				if (found != null)
				{
					break;
				}
			}
			methodCache[key] = found;
			return found;
		}

		internal static void Call(MonoBehaviour mb, string name)
		{
			MethodInfo m = FindMethod(mb.GetType(), name, 0);
			if (m == null)
			{
				return;
			}
			try
			{
				m.Invoke(mb, null);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
			}
		}

		internal static object CallForResult(object target, string name, object arg)
		{
			MethodInfo m = FindMethod(target.GetType(), name, 0);
			object[] args = null;
			if (arg != null || m == null)
			{
				MethodInfo m1 = FindMethod(target.GetType(), name, 1);
				if (m1 != null)
				{
					m = m1;
					args = new object[] { arg };
				}
			}
			if (m == null)
			{
				return null;
			}
			try
			{
				return m.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
				return null;
			}
		}

		internal static bool CallMessage(object target, string name, object arg)
		{
			MethodInfo m = arg != null ? FindMethod(target.GetType(), name, 1) : null;
			object[] args = null;
			if (m != null)
			{
				args = new object[] { arg };
			}
			else
			{
				m = FindMethod(target.GetType(), name, 0);
				if (m == null)
				{
					m = FindMethod(target.GetType(), name, 1);
					if (m == null)
					{
						return false;
					}
					args = new object[] { arg };
				}
			}
			try
			{
				m.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
			}
			return true;
		}

		internal static Type FindType(string name)
		{
			Type found;
			if (typeCache.TryGetValue(name, out found))
			{
				return found;
			}
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type[] types;
				try
				{
					types = a.GetTypes();
				}
				catch (ReflectionTypeLoadException e)
				{
					types = e.Types;
				}
				foreach (Type t in types)
				{
					if (t != null && (t.Name == name || t.FullName == name) && typeof(Component).IsAssignableFrom(t))
					{
						found = t;
						break;
					}
				}
				if (found != null)
				{
					break;
				}
			}
			typeCache[name] = found;
			return found;
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (routine == null)
			{
				return null;
			}
			if ((object)owner.m_GameObject != null && !owner.m_GameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine();
			c.m_Owner = owner;
			c.m_Root = routine;
			c.m_MethodName = methodName;
			c.m_Stack.Push(routine);
			coroutines.Add(c);
			Step(c);
			return c;
		}

		internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> match)
		{
			foreach (Coroutine c in coroutines.ToArray())
			{
				if ((object)c.m_Owner == (object)owner && match(c))
				{
					c.m_Done = true;
					coroutines.Remove(c);
				}
			}
		}

		static void Step(Coroutine c)
		{
			while (!c.m_Done)
			{
				IEnumerator top = c.m_Stack.Peek();
				bool moved;
				try
				{
					moved = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					Finish(c);
					return;
				}
				if (c.m_Done)
				{
					return;
				}
				if (!moved)
				{
					c.m_Stack.Pop();
					if (c.m_Stack.Count == 0)
					{
						Finish(c);
						return;
					}
					continue;
				}
				object y = top.Current;
				IEnumerator nested = y as IEnumerator;
				if (nested != null && !(y is CustomYieldInstruction))
				{
					c.m_Stack.Push(nested);
					continue;
				}
				c.m_Waiting = y;
				WaitForSeconds wfs = y as WaitForSeconds;
				if (wfs != null)
				{
					c.m_WaitUntil = Time.time + wfs.m_Seconds;
				}
				WaitForSecondsRealtime wfr = y as WaitForSecondsRealtime;
				if (wfr != null)
				{
					c.m_WaitUntil = Time.realtimeSinceStartup + wfr.waitTime;
				}
				return;
			}
		}

		static void Finish(Coroutine c)
		{
			c.m_Done = true;
			coroutines.Remove(c);
		}

		static bool IsReady(Coroutine c, bool endOfFrame)
		{
			object w = c.m_Waiting;
			if (w is WaitForEndOfFrame)
			{
				return endOfFrame;
			}
			if (endOfFrame)
			{
				return false;
			}
			if (w == null)
			{
				return true;
			}
			if (w is WaitForSeconds)
			{
				return Time.time >= c.m_WaitUntil;
			}
			if (w is WaitForSecondsRealtime)
			{
				return Time.realtimeSinceStartup >= c.m_WaitUntil;
			}
			WWW www = w as WWW;
			if (www != null)
			{
				return www.isDone;
			}
			AsyncOperation op = w as AsyncOperation;
			if (op != null)
			{
				return op.isDone;
			}
			Coroutine other = w as Coroutine;
			if (other != null)
			{
				return other.m_Done;
			}
			CustomYieldInstruction custom = w as CustomYieldInstruction;
			if (custom != null)
			{
				return !custom.keepWaiting;
			}
			return true;
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine c in coroutines.ToArray())
			{
				if (c.m_Done)
				{
					continue;
				}
				if (!Object.IsAlive(c.m_Owner) || ((object)c.m_Owner.m_GameObject != null && !c.m_Owner.m_GameObject.activeInHierarchy))
				{
					Finish(c);
					continue;
				}
				if (IsReady(c, endOfFrame))
				{
					Step(c);
				}
			}
		}

		internal static void AddInvoke(MonoBehaviour target, string method, float time, float repeat)
		{
			InvokeEntry e = new InvokeEntry();
			e.target = target;
			e.method = method;
			e.time = Time.time + time;
			e.repeat = repeat;
			invokes.Add(e);
		}

		internal static void CancelInvoke(MonoBehaviour target, string method)
		{
			invokes.RemoveAll(e => (object)e.target == (object)target && (method == null || e.method == method));
		}

		internal static bool IsInvoking(MonoBehaviour target, string method)
		{
			return invokes.Exists(e => (object)e.target == (object)target && (method == null || e.method == method));
		}

		static void RunInvokes()
		{
			foreach (InvokeEntry e in invokes.ToArray())
			{
				if (!invokes.Contains(e))
				{
					continue;
				}
				if (!Object.IsAlive(e.target))
				{
					invokes.Remove(e);
					continue;
				}
				if (e.time > Time.time)
				{
					continue;
				}
				if (e.repeat > 0f)
				{
					e.time += e.repeat;
				}
				else
				{
					invokes.Remove(e);
				}
				if (e.target.m_GameObject.activeInHierarchy)
				{
					Call(e.target, e.method);
				}
			}
		}
	}

	public class YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_Owner;
		internal IEnumerator m_Root;
		internal string m_MethodName;
		internal Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
		internal object m_Waiting;
		internal float m_WaitUntil;
		internal bool m_Done;

		internal Coroutine()
		{
		}
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_Seconds;

		public WaitForSeconds(float seconds)
		{
			m_Seconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	/// <summary>
	/// No fixed step runs in this stub, so a coroutine that yields this falls through to the
	/// default ready case in IsReady and resumes in the next frame's update pass, not after
	/// FixedUpdate as in Unity.
	/// </summary>
	public sealed class WaitForFixedUpdate : YieldInstruction
	{
	}

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }

		public object Current
		{
			get { return null; }
		}

		public bool MoveNext()
		{
			return keepWaiting;
		}

		public void Reset()
		{
		}
	}

	public class WaitForSecondsRealtime : CustomYieldInstruction
	{
		public float waitTime { get; set; }

		public WaitForSecondsRealtime(float time)
		{
			waitTime = time;
		}

		public override bool keepWaiting
		{
			// Always false here, unlike Unity, where it stays true until the real time has passed;
			// the frame loop instead holds the coroutine until realtimeSinceStartup reaches the
			// stored end time.
			get { return false; }
		}
	}

	public sealed class WaitUntil : CustomYieldInstruction
	{
		Func<bool> m_Predicate;

		public WaitUntil(Func<bool> predicate)
		{
			m_Predicate = predicate;
		}

		public override bool keepWaiting
		{
			get { return !m_Predicate(); }
		}
	}

	public sealed class WaitWhile : CustomYieldInstruction
	{
		Func<bool> m_Predicate;

		public WaitWhile(Func<bool> predicate)
		{
			m_Predicate = predicate;
		}

		public override bool keepWaiting
		{
			get { return m_Predicate(); }
		}
	}

	public class AsyncOperation : YieldInstruction
	{
		/// <summary>
		/// Every operation starts finished in this stub, unlike Unity, where an asynchronous load
		/// reports isDone as false until it completes.
		/// </summary>
		internal bool m_IsDone = true;

		public bool isDone
		{
			get { return m_IsDone; }
		}

		public float progress
		{
			// Only 0 or 1 here; Unity reports fractional progress while the operation runs.
			get { return m_IsDone ? 1f : 0f; }
		}

		public int priority { get; set; }

		public bool allowSceneActivation { get; set; }

		public event Action<AsyncOperation> completed
		{
			// A handler is called at once when it is added, which matches Unity only for an
			// operation that has already completed; removing a handler is ignored here, whereas
			// Unity drops it.
			add { value(this); }
			remove { }
		}
	}

	public static class Time
	{
		static float s_Time;
		static float s_DeltaTime;
		static float s_UnscaledTime;
		static float s_UnscaledDeltaTime;
		static int s_FrameCount;
		static float s_TimeScale = 1f;

		public static float time { get { return s_Time; } }
		public static float deltaTime { get { return s_DeltaTime; } }
		public static float unscaledTime { get { return s_UnscaledTime; } }
		public static float unscaledDeltaTime { get { return s_UnscaledDeltaTime; } }
		/// <summary>
		/// Returns the simulated unscaled time that Frame advances, not wall-clock seconds since
		/// startup as in Unity, so it does not grow between frames or while Frame sleeps.
		/// </summary>
		public static float realtimeSinceStartup { get { return s_UnscaledTime; } }
		/// <summary>
		/// Same as time here; Unity restarts this count at each scene load.
		/// </summary>
		public static float timeSinceLevelLoad { get { return s_Time; } }
		/// <summary>
		/// Returns the raw scaled delta with no smoothing, unlike Unity.
		/// </summary>
		public static float smoothDeltaTime { get { return s_DeltaTime; } }
		/// <summary>
		/// Follows time directly here; Unity advances fixedTime in fixedDeltaTime steps.
		/// </summary>
		public static float fixedTime { get { return s_Time; } }
		public static int frameCount { get { return s_FrameCount; } }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float maximumDeltaTime { get; set; } = 0.3333333f;

		public static float timeScale
		{
			get { return s_TimeScale; }
			set { s_TimeScale = value; }
		}

		/// <summary>
		/// The step is applied as given; Unity caps deltaTime at maximumDeltaTime, which is not
		/// applied here.
		/// </summary>
		internal static void Advance(float dt)
		{
			s_UnscaledDeltaTime = dt;
			s_UnscaledTime += dt;
			s_DeltaTime = dt * s_TimeScale;
			s_Time += s_DeltaTime;
			s_FrameCount++;
		}

		internal static void ResetAll()
		{
			s_Time = 0f;
			s_DeltaTime = 0f;
			s_UnscaledTime = 0f;
			s_UnscaledDeltaTime = 0f;
			s_FrameCount = 0;
			s_TimeScale = 1f;
			fixedDeltaTime = 0.02f;
		}
	}
}
