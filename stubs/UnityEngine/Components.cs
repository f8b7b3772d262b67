// Part of the plain stand-in for the Unity engine: animation, sound, text meshes, colliders, physics and input that simulate nothing,
// but for an animator that runs the states of a placeholder controller.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TextAlignment
	{
		Left,
		Center,
		Right
	}

	[RequireComponent(typeof(MeshRenderer))]
	public class TextMesh : Component
	{
		public string text { get; set; } = "";
		public Font font { get; set; }
		public int fontSize { get; set; }
		public FontStyle fontStyle { get; set; }
		public float offsetZ { get; set; }
		public TextAlignment alignment { get; set; }
		public TextAnchor anchor { get; set; }
		public float characterSize { get; set; } = 1f;
		public float lineSpacing { get; set; } = 1f;
		public float tabSize { get; set; } = 4f;
		public bool richText { get; set; } = true;
		public Color color { get; set; } = Color.white;
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
		public bool flipX { get; set; }
		public bool flipY { get; set; }
	}

	public enum WrapMode
	{
		Once = 1,
		Loop = 2,
		PingPong = 4,
		Default = 0,
		ClampForever = 8,
		Clamp = 1
	}

	public struct Keyframe
	{
		public float time;
		public float value;
		public float inTangent;
		public float outTangent;

		public Keyframe(float time, float value)
		{
			this.time = time;
			this.value = value;
			inTangent = 0f;
			outTangent = 0f;
		}

		public Keyframe(float time, float value, float inTangent, float outTangent)
		{
			this.time = time;
			this.value = value;
			this.inTangent = inTangent;
			this.outTangent = outTangent;
		}
	}

	[Serializable]
	public class AnimationCurve
	{
		List<Keyframe> m_Keys = new List<Keyframe>();

		public AnimationCurve()
		{
		}

		public AnimationCurve(params Keyframe[] keys)
		{
			m_Keys.AddRange(keys);
			m_Keys.Sort((a, b) => a.time.CompareTo(b.time));
		}

		public Keyframe[] keys
		{
			get { return m_Keys.ToArray(); }
			set { m_Keys = new List<Keyframe>(value); m_Keys.Sort((a, b) => a.time.CompareTo(b.time)); }
		}

		public int length
		{
			get { return m_Keys.Count; }
		}

		public Keyframe this[int index]
		{
			get { return m_Keys[index]; }
		}

		public WrapMode preWrapMode { get; set; }
		public WrapMode postWrapMode { get; set; }

		public int AddKey(float time, float value)
		{
			return AddKey(new Keyframe(time, value));
		}

		/// <summary>
		/// Unlike Unity, which refuses a key at a time that already has one and returns -1, a
		/// duplicate is added beside it here. The index returned is that of the first equal key
		/// after sorting.
		/// </summary>
		public int AddKey(Keyframe key)
		{
			m_Keys.Add(key);
			m_Keys.Sort((a, b) => a.time.CompareTo(b.time));
			return m_Keys.IndexOf(key);
		}

		public void RemoveKey(int index)
		{
			m_Keys.RemoveAt(index);
		}

		/// <summary>
		/// Times before the first key or after the last give that end key's value, whatever
		/// preWrapMode and postWrapMode say, while Unity loops or ping-pongs by them. Between keys
		/// this is a cubic Hermite blend, so Linear(0, 0, 1, 10) at 0.5 gives 0 + 0.125 * 10 + 5 -
		/// 0.125 * 10 = 5.
		/// </summary>
		public float Evaluate(float time)
		{
			if (m_Keys.Count == 0)
			{
				return 0f;
			}
			if (time <= m_Keys[0].time)
			{
				return m_Keys[0].value;
			}
			Keyframe last = m_Keys[m_Keys.Count - 1];
			if (time >= last.time)
			{
				return last.value;
			}
			for (int i = 0; i < m_Keys.Count - 1; i++)
			{
				Keyframe a = m_Keys[i];
				Keyframe b = m_Keys[i + 1];
				if (time >= a.time && time <= b.time)
				{
					float dt = b.time - a.time;
					float t = dt > 0f ? (time - a.time) / dt : 0f;
					float t2 = t * t;
					float t3 = t2 * t;
					float h00 = 2f * t3 - 3f * t2 + 1f;
					float h10 = t3 - 2f * t2 + t;
					float h01 = -2f * t3 + 3f * t2;
					float h11 = t3 - t2;
					return h00 * a.value + h10 * dt * a.outTangent + h01 * b.value + h11 * dt * b.inTangent;
				}
			}
			return last.value;
		}

		public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			float tangent = timeEnd != timeStart ? (valueEnd - valueStart) / (timeEnd - timeStart) : 0f;
			return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, tangent), new Keyframe(timeEnd, valueEnd, tangent, 0f));
		}

		public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			return new AnimationCurve(new Keyframe(timeStart, valueStart), new Keyframe(timeEnd, valueEnd));
		}
	}

	public struct GradientColorKey
	{
		public Color color;
		public float time;

		public GradientColorKey(Color col, float time)
		{
			color = col;
			this.time = time;
		}
	}

	public struct GradientAlphaKey
	{
		public float alpha;
		public float time;

		public GradientAlphaKey(float alpha, float time)
		{
			this.alpha = alpha;
			this.time = time;
		}
	}

	[Serializable]
	public class Gradient
	{
		public GradientColorKey[] colorKeys { get; set; } = new GradientColorKey[] { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };
		public GradientAlphaKey[] alphaKeys { get; set; } = new GradientAlphaKey[] { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };

		public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys)
		{
			this.colorKeys = colorKeys;
			this.alphaKeys = alphaKeys;
		}

		public Color Evaluate(float time)
		{
			Color c = Color.white;
			GradientColorKey[] ck = colorKeys;
			if (ck.Length > 0)
			{
				c = ck[0].color;
				for (int i = 0; i < ck.Length; i++)
				{
					if (time >= ck[i].time)
					{
						c = ck[i].color;
						if (i + 1 < ck.Length && time <= ck[i + 1].time)
						{
							float span = ck[i + 1].time - ck[i].time;
							c = Color.Lerp(ck[i].color, ck[i + 1].color, span > 0f ? (time - ck[i].time) / span : 0f);
						}
					}
				}
			}
			float a = 1f;
			GradientAlphaKey[] ak = alphaKeys;
			if (ak.Length > 0)
			{
				a = ak[0].alpha;
				for (int i = 0; i < ak.Length; i++)
				{
					if (time >= ak[i].time)
					{
						a = ak[i].alpha;
						if (i + 1 < ak.Length && time <= ak[i + 1].time)
						{
							float span = ak[i + 1].time - ak[i].time;
							a = Mathf.Lerp(ak[i].alpha, ak[i + 1].alpha, span > 0f ? (time - ak[i].time) / span : 0f);
						}
					}
				}
			}
			c.a = a;
			return c;
		}
	}

	public struct Hash128
	{
		string m_Text;

		public Hash128(uint u32_0, uint u32_1, uint u32_2, uint u32_3)
		{
			m_Text = u32_0.ToString("x8") + u32_1.ToString("x8") + u32_2.ToString("x8") + u32_3.ToString("x8");
		}

		public bool isValid
		{
			get { return m_Text != null; }
		}

		/// <summary>
		/// The text is kept as given rather than read as hexadecimal as Unity does, so equality
		/// compares strings and the same hash in another letter case is unequal.
		/// </summary>
		public static Hash128 Parse(string hashString)
		{
			Hash128 h = new Hash128();
			h.m_Text = hashString;
			return h;
		}

		public override string ToString()
		{
			return m_Text ?? "00000000000000000000000000000000";
		}

		public static bool operator ==(Hash128 a, Hash128 b) { return a.ToString() == b.ToString(); }
		public static bool operator !=(Hash128 a, Hash128 b) { return !(a == b); }
		public override bool Equals(object obj) { return obj is Hash128 && this == (Hash128)obj; }
		public override int GetHashCode() { return ToString().GetHashCode(); }
	}

	// A placeholder controller runs the lines of its asset: "default <state>", "clip <seconds>" and
	// "[stay] <bool> [<int>=<value> ...] -> <state>" (see the bundle placeholders of the server stand-in).
	public class RuntimeAnimatorController : Object
	{
		internal sealed class State
		{
			public string name;
			public bool stay;
			public string flag;
			public Dictionary<string, int> integers = new Dictionary<string, int>();
			public Dictionary<string, float[]> floats = new Dictionary<string, float[]>();
		}

		internal List<State> states = new List<State>();
		internal string defaultState;
		internal float clip;

		public RuntimeAnimatorController()
		{
		}

		internal RuntimeAnimatorController(string text)
		{
			foreach (string line in text.Split('\n'))
			{
				int arrow = line.IndexOf(" -> ", StringComparison.Ordinal);
				if (line.StartsWith("default ", StringComparison.Ordinal))
				{
					defaultState = line.Substring(8);
				}
				else if (line.StartsWith("clip ", StringComparison.Ordinal))
				{
					clip = float.Parse(line.Substring(5), System.Globalization.CultureInfo.InvariantCulture);
				}
				else if (arrow > 0)
				{
					State s = new State();
					string[] curves = line.Substring(arrow + 4).Split(new string[] { " | " }, StringSplitOptions.None);
					s.name = curves[0];
					foreach (string curve in curves.Length > 1 ? curves[1].Split(' ') : new string[0])
					{
						string[] window = curve.Split('@', '-');
						s.floats[window[0]] = new float[] { float.Parse(window[1], System.Globalization.CultureInfo.InvariantCulture), float.Parse(window[2], System.Globalization.CultureInfo.InvariantCulture) };
					}
					List<string> conditions = new List<string>(line.Substring(0, arrow).Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries));
					s.stay = conditions[0] == "stay";
					if (s.stay)
					{
						conditions.RemoveAt(0);
					}
					s.flag = conditions[0];
					for (int i = 1; i < conditions.Count; i++)
					{
						string[] pair = conditions[i].Split('=');
						s.integers[pair[0]] = int.Parse(pair[1]);
					}
					states.Add(s);
				}
			}
		}
	}

	public class AnimationClip : Object
	{
		public float length { get; set; }
		public float frameRate { get; set; } = 60f;
		public WrapMode wrapMode { get; set; }
		public bool legacy { get; set; }
	}

	public class AnimationState
	{
		public string name { get; set; }
		public AnimationClip clip { get; set; }
		public float time { get; set; }
		public float normalizedTime { get; set; }
		public float speed { get; set; } = 1f;
		public float length { get { return (object)clip == null ? 0f : clip.length; } }
		public float weight { get; set; }
		public bool enabled { get; set; }
		public WrapMode wrapMode { get; set; }
		public int layer { get; set; }
	}

	public enum PlayMode
	{
		StopSameLayer = 0,
		StopAll = 4
	}

	public class Animation : Behaviour, IEnumerable
	{
		Dictionary<string, AnimationState> m_States = new Dictionary<string, AnimationState>();

		public AnimationClip clip { get; set; }
		public bool playAutomatically { get; set; } = true;
		public WrapMode wrapMode { get; set; }
		public bool animatePhysics { get; set; }

		public bool isPlaying
		{
			get { return false; }
		}

		/// <summary>
		/// Unity gives null for an unknown name, but here any name makes and keeps an empty state.
		/// GetClip and PlayQueued of a new name therefore also grow GetClipCount and the
		/// enumeration.
		/// </summary>
		public AnimationState this[string name]
		{
			get
			{
				AnimationState s;
				if (!m_States.TryGetValue(name, out s))
				{
					// No clips are written: a clip the code names is a blank one that ends at once.
					s = new AnimationState();
					s.name = name;
					m_States[name] = s;
				}
				return s;
			}
		}

		public int GetClipCount()
		{
			return m_States.Count;
		}

		public AnimationClip GetClip(string name)
		{
			AnimationState s = this[name];
			return s == null ? null : s.clip;
		}

		public void AddClip(AnimationClip clip, string newName)
		{
			AnimationState s = new AnimationState();
			s.name = newName;
			s.clip = clip;
			m_States[newName] = s;
		}

		public void RemoveClip(string clipName)
		{
			m_States.Remove(clipName);
		}

		/// <summary>
		/// Nothing plays: Play returns false and isPlaying and IsPlaying stay false, where Unity
		/// starts the clip.
		/// </summary>
		public bool Play() { return false; }
		public bool Play(string animation) { return false; }
		public bool Play(PlayMode mode) { return false; }
		public bool Play(string animation, PlayMode mode) { return false; }
		public void CrossFade(string animation) { }
		public void CrossFade(string animation, float fadeLength) { }
		public void CrossFade(string animation, float fadeLength, PlayMode mode) { }
		public AnimationState PlayQueued(string animation) { return this[animation]; }
		public void Blend(string animation) { }
		public void Blend(string animation, float targetWeight, float fadeLength) { }
		public void Stop() { }
		public void Stop(string name) { }
		public void Sample() { }
		public bool IsPlaying(string name) { return false; }
		public void Rewind() { }
		public void Rewind(string name) { }

		public IEnumerator GetEnumerator()
		{
			return m_States.Values.GetEnumerator();
		}
	}

	public struct AnimatorStateInfo
	{
		public float normalizedTime;
		public float length;
		public int fullPathHash;
		public int nameHash;
		public int shortNameHash;
		public float speed;

		public bool IsName(string name)
		{
			int h = Animator.StringToHash(name);
			return h == fullPathHash || h == shortNameHash;
		}

		/// <summary>
		/// Always false; Unity compares the state's tag.
		/// </summary>
		public bool IsTag(string tag)
		{
			return false;
		}
	}

	public class Animator : Behaviour
	{
		static readonly Dictionary<string, int> s_Hashes = new Dictionary<string, int>();

		Dictionary<int, object> m_Parameters = new Dictionary<int, object>();

		RuntimeAnimatorController m_Controller;
		RuntimeAnimatorController.State m_State;
		string m_StateName;
		float m_Entered;

		public RuntimeAnimatorController runtimeAnimatorController
		{
			get { return m_Controller; }
			set
			{
				m_Controller = value;
				Rebind();
			}
		}
		public float speed { get; set; } = 1f;
		public bool applyRootMotion { get; set; }
		public int layerCount { get { return 1; } }
		public bool isInitialized { get { return true; } }

		/// <summary>
		/// A 31-based polynomial hash that wraps on overflow: "ab" gives 97 * 31 + 98 = 3105. Its
		/// numbers are not Unity's, so hashes must come from this method.
		/// </summary>
		public static int StringToHash(string name)
		{
			int h = 0;
			foreach (char c in name)
			{
				h = h * 31 + c;
			}
			return h;
		}

		T Get<T>(int id)
		{
			object v;
			return m_Parameters.TryGetValue(id, out v) && v is T ? (T)v : default(T);
		}

		/// <summary>
		/// A trigger is only a stored true that stays set until ResetTrigger, as no transition
		/// consumes it the way Unity's do.
		/// </summary>
		public void SetTrigger(string name) { m_Parameters[StringToHash(name)] = true; }
		public void SetTrigger(int id) { m_Parameters[id] = true; }
		public void ResetTrigger(string name) { m_Parameters[StringToHash(name)] = false; }
		public void ResetTrigger(int id) { m_Parameters[id] = false; }
		public void SetBool(string name, bool value) { m_Parameters[StringToHash(name)] = value; }
		public void SetBool(int id, bool value) { m_Parameters[id] = value; }
		public bool GetBool(string name) { return Get<bool>(StringToHash(name)); }
		public bool GetBool(int id) { return Get<bool>(id); }
		public void SetInteger(string name, int value) { m_Parameters[StringToHash(name)] = value; }
		public void SetInteger(int id, int value) { m_Parameters[id] = value; }
		public int GetInteger(string name) { return Get<int>(StringToHash(name)); }
		public int GetInteger(int id) { return Get<int>(id); }
		public void SetFloat(string name, float value) { m_Parameters[StringToHash(name)] = value; }
		public void SetFloat(int id, float value) { m_Parameters[id] = value; }
		public float GetFloat(string name)
		{
			float[] window;
			Advance();
			if (m_State != null && m_State.floats.TryGetValue(name, out window))
			{
				float t = Time.time - m_Entered;
				return t >= window[0] && t <= window[1] ? 1f : 0f;
			}
			return Get<float>(StringToHash(name));
		}
		public float GetFloat(int id) { return Get<float>(id); }
		/// <summary>
		/// Play and CrossFade change nothing, unlike Unity, where they move to the named state, and
		/// Update ignores deltaTime.
		/// </summary>
		public void Play(string stateName) { }
		public void Play(string stateName, int layer) { }
		public void Play(string stateName, int layer, float normalizedTime) { }
		public void Play(int stateNameHash) { }
		public void Play(int stateNameHash, int layer) { }
		public void Play(int stateNameHash, int layer, float normalizedTime) { }
		public void CrossFade(string stateName, float transitionDuration) { }
		public void CrossFade(string stateName, float transitionDuration, int layer) { }
		public void Rebind()
		{
			m_State = null;
			m_StateName = (object)m_Controller == null ? null : m_Controller.defaultState;
			m_Entered = Time.time;
		}

		public void Update(float deltaTime) { }

		// The controller runs by the game's clock: a state other than the default one goes back to it
		// once its clip has played, unless it stays, and in the default state a set bool moves it on.
		void Advance()
		{
			if (m_StateName == null || !enabled)
			{
				return;
			}
			// The controller's single clip length is the duration of every state.
			if (m_State != null && !m_State.stay && Time.time - m_Entered >= m_Controller.clip)
			{
				m_State = null;
				m_StateName = m_Controller.defaultState;
			}
			if (m_State != null)
			{
				return;
			}
			// States are tried in the controller's order and the first whose bool is set and whose
			// integers all match wins. Advance runs only from GetFloat(string) and
			// GetCurrentAnimatorStateInfo, not each frame as in Unity.
			foreach (RuntimeAnimatorController.State s in m_Controller.states)
			{
				bool match = GetBool(s.flag);
				foreach (KeyValuePair<string, int> i in s.integers)
				{
					match = match && GetInteger(i.Key) == i.Value;
				}
				if (match)
				{
					m_State = s;
					m_StateName = s.name;
					m_Entered = Time.time;
					return;
				}
			}
		}

		/// <summary>
		/// normalizedTime, length and speed stay 0, unlike Unity. shortNameHash hashes the text
		/// after the first dot, so "Base.Attack" hashes "Attack", and a name without a dot hashes
		/// whole.
		/// </summary>
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			Advance();
			AnimatorStateInfo info = new AnimatorStateInfo();
			if (m_StateName != null)
			{
				info.fullPathHash = StringToHash(m_StateName);
				info.nameHash = info.fullPathHash;
				info.shortNameHash = StringToHash(m_StateName.Substring(m_StateName.IndexOf('.') + 1));
			}
			return info;
		}
		/// <summary>
		/// Always false, where Unity reports whether the layer has that state.
		/// </summary>
		public bool HasState(int layerIndex, int stateID) { return false; }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		public bool mute { get; set; }
		public bool playOnAwake { get; set; } = true;
		public float time { get; set; }
		public float spatialBlend { get; set; }
		public float priority { get; set; }
		public float minDistance { get; set; } = 1f;
		public float maxDistance { get; set; } = 500f;
		public bool ignoreListenerVolume { get; set; }

		public bool isPlaying
		{
			get { return false; }
		}

		/// <summary>
		/// No sound plays: these calls do nothing and isPlaying stays false.
		/// </summary>
		public void Play() { }
		public void Play(ulong delay) { }
		public void PlayDelayed(float delay) { }
		public void PlayOneShot(AudioClip clip) { }
		public void PlayOneShot(AudioClip clip, float volumeScale) { }
		public void Stop() { }
		public void Pause() { }
		public void UnPause() { }

		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { }
	}

	public class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1f;
		public static bool pause { get; set; }
	}

	public class ParticleEmitter : Component
	{
		public void Emit(Vector3 pos, Vector3 velocity, float size, float energy, Color color, float rotation, float angularVelocity)
		{
		}
	}

	public class ParticleSystem : Component
	{
		/// <summary>
		/// Nothing is simulated: the system always reads as stopped with no particles, zero
		/// duration and IsAlive false, so code waiting for it to finish sees it finished at once.
		/// </summary>
		public bool isPlaying { get { return false; } }
		public bool isStopped { get { return true; } }
		public bool isPaused { get { return false; } }
		public bool loop { get; set; }
		public float duration { get { return 0f; } }
		public float startDelay { get; set; }
		public float startLifetime { get; set; } = 5f;
		public float startSpeed { get; set; } = 5f;
		public float startSize { get; set; } = 1f;
		public Color startColor { get; set; } = Color.white;
		public float emissionRate { get; set; }
		public bool playOnAwake { get; set; } = true;
		public int particleCount { get { return 0; } }
		public float time { get; set; }
		public float playbackSpeed { get; set; } = 1f;
		public bool enableEmission { get; set; } = true;
		public int maxParticles { get; set; } = 1000;

		public SubEmittersModule subEmitters
		{
			// Each read gives a new blank struct, so sub-emitters set through it are lost, whereas
			// Unity's module writes through to the system.
			get { return new SubEmittersModule(); }
		}

		public struct SubEmittersModule
		{
			public ParticleSystem birth0 { get; set; }
			public ParticleSystem birth1 { get; set; }
			public ParticleSystem collision0 { get; set; }
			public ParticleSystem death0 { get; set; }
		}

		public void Play() { }
		public void Play(bool withChildren) { }
		public void Stop() { }
		public void Stop(bool withChildren) { }
		public void Pause() { }
		public void Pause(bool withChildren) { }
		public void Clear() { }
		public void Clear(bool withChildren) { }
		public void Emit(int count) { }
		public void Simulate(float t) { }
		public bool IsAlive() { return false; }
		public bool IsAlive(bool withChildren) { return false; }
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }

		public Bounds bounds
		{
			// A zero-size box at the object's position rather than the collider's world bounds,
			// and Raycast never hits.
			get { return new Bounds(transform.position, Vector3.zero); }
		}

		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit();
			return false;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
	}

	public class SphereCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
	}

	public class MeshCollider : Collider
	{
		public Mesh sharedMesh { get; set; }
	}

	public class Collider2D : Behaviour
	{
		public bool isTrigger { get; set; }
		public Vector2 offset { get; set; }
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size { get; set; } = Vector2.one;
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public Vector3 normal;
		public float distance;
		public Collider collider;

		public Transform transform
		{
			get { return (object)collider == null ? null : collider.transform; }
		}
	}

	public struct RaycastHit2D
	{
		public Vector2 point;
		public Vector2 normal;
		public float distance;
		public Collider2D collider;

		public Transform transform
		{
			get { return (object)collider == null ? null : collider.transform; }
		}

		public static implicit operator bool(RaycastHit2D hit)
		{
			return (object)hit.collider != null;
		}
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = -5;
		public const int IgnoreRaycastLayer = 4;
		public const int AllLayers = -1;

		public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

		/// <summary>
		/// No collision world exists: every Raycast misses with an empty hit, RaycastAll is empty,
		/// and Physics2D likewise finds nothing.
		/// </summary>
		public static bool Raycast(Ray ray) { return false; }
		public static bool Raycast(Ray ray, float maxDistance) { return false; }
		public static bool Raycast(Ray ray, float maxDistance, int layerMask) { return false; }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo) { hitInfo = new RaycastHit(); return false; }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) { hitInfo = new RaycastHit(); return false; }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) { hitInfo = new RaycastHit(); return false; }
		public static bool Raycast(Vector3 origin, Vector3 direction) { return false; }
		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance) { return false; }
		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask) { return false; }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo) { hitInfo = new RaycastHit(); return false; }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance) { hitInfo = new RaycastHit(); return false; }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask) { hitInfo = new RaycastHit(); return false; }
		public static RaycastHit[] RaycastAll(Ray ray) { return new RaycastHit[0]; }
		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance) { return new RaycastHit[0]; }
		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask) { return new RaycastHit[0]; }
	}

	public static class Physics2D
	{
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) { return new RaycastHit2D(); }
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance) { return new RaycastHit2D(); }
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask) { return new RaycastHit2D(); }
		public static Collider2D OverlapPoint(Vector2 point) { return null; }
	}

	public struct LayerMask
	{
		static readonly List<string> s_Names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };

		int m_Mask;

		public int value
		{
			get { return m_Mask; }
			set { m_Mask = value; }
		}

		public static implicit operator int(LayerMask mask)
		{
			return mask.m_Mask;
		}

		public static implicit operator LayerMask(int intVal)
		{
			LayerMask m = new LayerMask();
			m.m_Mask = intVal;
			return m;
		}

		/// <summary>
		/// Unity returns -1 for a name no layer has; here an unknown name is added as the next
		/// layer while fewer than 32 exist, so a first new name gives 8. An empty name gives -1.
		/// </summary>
		public static int NameToLayer(string layerName)
		{
			lock (s_Names)
			{
				int i = s_Names.IndexOf(layerName);
				if (i >= 0 && layerName.Length > 0)
				{
					return i;
				}
				if (s_Names.Count >= 32 || string.IsNullOrEmpty(layerName))
				{
					return -1;
				}
				s_Names.Add(layerName);
				return s_Names.Count - 1;
			}
		}

		public static string LayerToName(int layer)
		{
			lock (s_Names)
			{
				return layer >= 0 && layer < s_Names.Count ? s_Names[layer] : "";
			}
		}

		/// <summary>
		/// Because NameToLayer adds names, every non-empty name gets a bit while slots last:
		/// GetMask("Default", "Water") is 1 | 16 = 17.
		/// </summary>
		public static int GetMask(params string[] layerNames)
		{
			int mask = 0;
			foreach (string n in layerNames)
			{
				int l = NameToLayer(n);
				if (l >= 0)
				{
					mask |= 1 << l;
				}
			}
			return mask;
		}
	}

	public enum TouchPhase
	{
		Began,
		Moved,
		Stationary,
		Ended,
		Canceled
	}

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public float deltaTime { get; set; }
		public int tapCount { get; set; }
		public TouchPhase phase { get; set; }
	}

	public enum KeyCode
	{
		None = 0,
		Backspace = 8,
		Tab = 9,
		Return = 13,
		Escape = 27,
		Space = 32,
		Alpha0 = 48,
		Alpha1 = 49,
		Alpha2 = 50,
		Alpha3 = 51,
		Alpha4 = 52,
		Alpha5 = 53,
		Alpha6 = 54,
		Alpha7 = 55,
		Alpha8 = 56,
		Alpha9 = 57,
		A = 97,
		B = 98,
		C = 99,
		D = 100,
		E = 101,
		F = 102,
		G = 103,
		H = 104,
		I = 105,
		J = 106,
		K = 107,
		L = 108,
		M = 109,
		N = 110,
		O = 111,
		P = 112,
		Q = 113,
		R = 114,
		S = 115,
		T = 116,
		U = 117,
		V = 118,
		W = 119,
		X = 120,
		Y = 121,
		Z = 122,
		Delete = 127,
		KeypadEnter = 271,
		UpArrow = 273,
		DownArrow = 274,
		RightArrow = 275,
		LeftArrow = 276,
		F1 = 282,
		F2 = 283,
		F3 = 284,
		F4 = 285,
		F5 = 286,
		F6 = 287,
		F7 = 288,
		F8 = 289,
		F9 = 290,
		F10 = 291,
		F11 = 292,
		F12 = 293,
		RightShift = 303,
		LeftShift = 304,
		RightControl = 305,
		LeftControl = 306,
		RightAlt = 307,
		LeftAlt = 308,
		Menu = 319,
		Mouse0 = 323,
		Mouse1 = 324,
		Mouse2 = 325,
		Mouse3 = 326,
		Mouse4 = 327,
		Mouse5 = 328,
		Mouse6 = 329
	}

	public static class Input
	{
		/// <summary>
		/// Keys, axes, touches and the pointer read as idle, and GetTouch throws for any index;
		/// only mouse buttons change, through SetMouseButton.
		/// </summary>
		public static Vector3 mousePosition
		{
			get { return Vector3.zero; }
		}

		public static int touchCount
		{
			get { return 0; }
		}

		public static Touch[] touches
		{
			get { return new Touch[0]; }
		}

		public static bool touchSupported
		{
			get { return false; }
		}

		public static bool multiTouchEnabled { get; set; }

		public static string inputString
		{
			get { return ""; }
		}

		public static Vector3 acceleration
		{
			get { return Vector3.zero; }
		}

		public static bool anyKey
		{
			get { return false; }
		}

		public static bool anyKeyDown
		{
			get { return false; }
		}

		public static bool mousePresent
		{
			get { return false; }
		}

		public static Vector2 mouseScrollDelta
		{
			get { return Vector2.zero; }
		}

		public static DeviceOrientation deviceOrientation
		{
			get { return DeviceOrientation.Unknown; }
		}

		public static Touch GetTouch(int index)
		{
			throw new ArgumentException("Index out of bounds.");
		}

		public static bool GetKey(KeyCode key) { return false; }
		public static bool GetKey(string name) { return false; }
		public static bool GetKeyDown(KeyCode key) { return false; }
		public static bool GetKeyDown(string name) { return false; }
		public static bool GetKeyUp(KeyCode key) { return false; }
		public static bool GetKeyUp(string name) { return false; }
		static bool[] s_MouseButtons = new bool[3];
		static int[] s_MouseButtonFrames = { -1, -1, -1 };

		// The host presses or releases a mouse button; the next frame sees the change.
		public static void SetMouseButton(int button, bool down)
		{
			s_MouseButtons[button] = down;
			s_MouseButtonFrames[button] = Time.frameCount + 1;
		}

		internal static void ResetAll()
		{
			s_MouseButtons = new bool[3];
			s_MouseButtonFrames = new int[] { -1, -1, -1 };
		}

		public static bool GetMouseButton(int button) { return s_MouseButtons[button]; }
		/// <summary>
		/// A press set during frame 10 reads as down only in frame 11, while GetMouseButton stays
		/// true until release.
		/// </summary>
		public static bool GetMouseButtonDown(int button) { return s_MouseButtons[button] && s_MouseButtonFrames[button] == Time.frameCount; }
		public static bool GetMouseButtonUp(int button) { return !s_MouseButtons[button] && s_MouseButtonFrames[button] == Time.frameCount; }
		public static bool GetButton(string buttonName) { return false; }
		public static bool GetButtonDown(string buttonName) { return false; }
		public static bool GetButtonUp(string buttonName) { return false; }
		public static float GetAxis(string axisName) { return 0f; }
		public static float GetAxisRaw(string axisName) { return 0f; }
		public static void ResetInputAxes() { }
	}

	public enum TouchScreenKeyboardType
	{
		Default,
		ASCIICapable,
		NumbersAndPunctuation,
		URL,
		NumberPad,
		PhonePad,
		NamePhonePad,
		EmailAddress
	}

	public class TouchScreenKeyboard
	{
		public string text { get; set; } = "";
		public bool active { get; set; }
		public bool done { get; set; }
		public bool wasCanceled { get; set; }

		public static bool hideInput { get; set; }

		public static bool isSupported
		{
			get { return false; }
		}

		public static bool visible
		{
			get { return false; }
		}

		public static Rect area
		{
			get { return new Rect(0f, 0f, 0f, 0f); }
		}

		TouchScreenKeyboard(string text)
		{
			this.text = text ?? "";
		}

		public static TouchScreenKeyboard Open(string text)
		{
			return new TouchScreenKeyboard(text);
		}

		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType)
		{
			return new TouchScreenKeyboard(text);
		}

		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection)
		{
			return new TouchScreenKeyboard(text);
		}

		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline)
		{
			return new TouchScreenKeyboard(text);
		}

		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline, bool secure)
		{
			return new TouchScreenKeyboard(text);
		}

		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline, bool secure, bool alert, string textPlaceholder)
		{
			return new TouchScreenKeyboard(text);
		}
	}

	public static class Handheld
	{
		public static void Vibrate() { }
		public static void StartActivityIndicator() { }
		public static void StopActivityIndicator() { }
		public static bool use32BitDisplayBuffer { get; set; }
	}

	public enum FogMode
	{
		Linear = 1,
		Exponential = 2,
		ExponentialSquared = 3
	}

	public static class RenderSettings
	{
		public static bool fog { get; set; }
		public static Color fogColor { get; set; } = Color.gray;
		public static float fogDensity { get; set; } = 0.01f;
		public static float fogStartDistance { get; set; }
		public static float fogEndDistance { get; set; } = 300f;
		public static FogMode fogMode { get; set; } = FogMode.ExponentialSquared;
		public static Color ambientLight { get; set; } = Color.gray;
		public static float ambientIntensity { get; set; } = 1f;
		public static Material skybox { get; set; }
	}

	public sealed class LightmapData
	{
		public Texture2D lightmapColor { get; set; }
		public Texture2D lightmapDir { get; set; }
		public Texture2D lightmapFar { get; set; }
		public Texture2D lightmapNear { get; set; }
	}

	public static class LightmapSettings
	{
		public static LightmapData[] lightmaps { get; set; } = new LightmapData[0];
	}

	public static class StaticBatchingUtility
	{
		public static void Combine(GameObject staticBatchRoot) { }
		public static void Combine(GameObject[] gos, GameObject staticBatchRoot) { }
	}

	public static class Gizmos
	{
		public static Color color { get; set; } = Color.white;
		public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawCube(Vector3 center, Vector3 size) { }
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
		public static void DrawSphere(Vector3 center, float radius) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }
		public static void DrawRay(Vector3 from, Vector3 direction) { }
		public static void DrawIcon(Vector3 center, string name) { }
	}

	public class GUIContent
	{
		public string text { get; set; } = "";
		public Texture image { get; set; }
		public string tooltip { get; set; } = "";

		public GUIContent()
		{
		}

		public GUIContent(string text)
		{
			this.text = text;
		}

		public static GUIContent none
		{
			get { return new GUIContent(); }
		}
	}

	public class GUIStyleState
	{
		public Texture2D background { get; set; }
		public Color textColor { get; set; } = Color.black;
	}

	public class GUIStyle
	{
		public GUIStyle()
		{
		}

		/// <summary>
		/// Unlike Unity's full copy, only the font and text settings are copied, and the normal
		/// state object is shared with other; the remaining fields and states keep their defaults.
		/// </summary>
		public GUIStyle(GUIStyle other)
		{
			if (other == null)
			{
				return;
			}
			fontSize = other.fontSize;
			fontStyle = other.fontStyle;
			alignment = other.alignment;
			wordWrap = other.wordWrap;
			richText = other.richText;
			font = other.font;
			normal = other.normal;
		}

		public string name { get; set; } = "";
		public int fontSize { get; set; }
		public FontStyle fontStyle { get; set; }
		public TextAnchor alignment { get; set; }
		public bool wordWrap { get; set; }
		public bool richText { get; set; }
		public Font font { get; set; }
		public float fixedWidth { get; set; }
		public float fixedHeight { get; set; }
		public bool stretchWidth { get; set; }
		public bool stretchHeight { get; set; }
		public GUIStyleState normal { get; set; } = new GUIStyleState();
		public GUIStyleState hover { get; set; } = new GUIStyleState();
		public GUIStyleState active { get; set; } = new GUIStyleState();
		public GUIStyleState focused { get; set; } = new GUIStyleState();

		public static GUIStyle none
		{
			get { return new GUIStyle(); }
		}

		/// <summary>
		/// An estimate rather than a font measure: half the font size per character wide and 1.2
		/// times it high, with size 12 when fontSize is 0, so "abcd" gives 24 by 14.4. CalcHeight
		/// ignores width.
		/// </summary>
		public Vector2 CalcSize(GUIContent content)
		{
			int size = fontSize > 0 ? fontSize : 12;
			return new Vector2(content.text.Length * size * 0.5f, size * 1.2f);
		}

		public float CalcHeight(GUIContent content, float width)
		{
			return (fontSize > 0 ? fontSize : 12) * 1.2f;
		}
	}

	public class GUISkin : Object
	{
		public Font font { get; set; }
		public GUIStyle box { get; set; } = new GUIStyle();
		public GUIStyle label { get; set; } = new GUIStyle();
		public GUIStyle textField { get; set; } = new GUIStyle();
		public GUIStyle textArea { get; set; } = new GUIStyle();
		public GUIStyle button { get; set; } = new GUIStyle();
		public GUIStyle toggle { get; set; } = new GUIStyle();
		public GUIStyle window { get; set; } = new GUIStyle();
	}

	public static class GUI
	{
		public static Color color { get; set; } = Color.white;
		public static Color backgroundColor { get; set; } = Color.white;
		public static Color contentColor { get; set; } = Color.white;
		public static bool enabled { get; set; } = true;
		public static bool changed { get; set; }
		public static int depth { get; set; }
		public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
		public static GUISkin skin { get; set; } = new GUISkin();

		/// <summary>
		/// Nothing is drawn, buttons are never pressed, and fields and toggles return their input
		/// unchanged.
		/// </summary>
		public static void Label(Rect position, string text) { }
		public static void Label(Rect position, string text, GUIStyle style) { }
		public static void Label(Rect position, Texture image) { }
		public static void Label(Rect position, GUIContent content) { }
		public static void Label(Rect position, GUIContent content, GUIStyle style) { }
		public static void Box(Rect position, string text) { }
		public static void Box(Rect position, string text, GUIStyle style) { }
		public static void Box(Rect position, Texture image) { }
		public static void Box(Rect position, GUIContent content) { }
		public static bool Button(Rect position, string text) { return false; }
		public static bool Button(Rect position, string text, GUIStyle style) { return false; }
		public static bool Button(Rect position, Texture image) { return false; }
		public static bool Button(Rect position, GUIContent content) { return false; }
		public static string TextField(Rect position, string text) { return text; }
		public static string TextField(Rect position, string text, int maxLength) { return text; }
		public static string TextField(Rect position, string text, GUIStyle style) { return text; }
		public static string TextField(Rect position, string text, int maxLength, GUIStyle style) { return text; }
		public static string TextArea(Rect position, string text) { return text; }
		public static bool Toggle(Rect position, bool value, string text) { return value; }
		public static void DrawTexture(Rect position, Texture image) { }
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode) { }
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend) { }
		public static void FocusControl(string name) { }
		public static void SetNextControlName(string name) { }
		public static string GetNameOfFocusedControl() { return ""; }
		public static void BeginGroup(Rect position) { }
		public static void EndGroup() { }
	}

	public enum ScaleMode
	{
		StretchToFill,
		ScaleAndCrop,
		ScaleToFit
	}

	public static class GUILayout
	{
		public static void Label(string text, params GUILayoutOption[] options) { }
		public static bool Button(string text, params GUILayoutOption[] options) { return false; }
		public static string TextField(string text, params GUILayoutOption[] options) { return text; }
		public static void BeginHorizontal(params GUILayoutOption[] options) { }
		public static void EndHorizontal() { }
		public static void BeginVertical(params GUILayoutOption[] options) { }
		public static void EndVertical() { }
		public static void Space(float pixels) { }
		public static GUILayoutOption Width(float width) { return new GUILayoutOption(); }
		public static GUILayoutOption Height(float height) { return new GUILayoutOption(); }
	}

	public sealed class GUILayoutOption
	{
	}

	public class GUIElement : Behaviour
	{
	}

	public sealed class GUIText : GUIElement
	{
		public string text { get; set; } = "";
		public Font font { get; set; }
		public int fontSize { get; set; }
		public FontStyle fontStyle { get; set; }
		public Color color { get; set; } = Color.white;
		public TextAnchor anchor { get; set; }
		public TextAlignment alignment { get; set; }
		public Vector2 pixelOffset { get; set; }
		public Material material { get; set; }
	}

	public sealed class GUITexture : GUIElement
	{
		public Texture texture { get; set; }
		public Color color { get; set; } = Color.gray;
		public Rect pixelInset { get; set; }
	}
}
