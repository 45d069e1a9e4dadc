// Stand-in for iTween (global iTween, a component added to the tweened object as the real one is), written
// from the game's calls: MoveTo, MoveAdd, ScaleTo, ScaleAdd, RotateTo, RotateAdd, ShakePosition,
// ShakeRotation, ValueTo, AudioTo and Stop, with the Hashtable arguments the game passes (keys in any case):
// "x","y","z","position","scale","amount","time" (default 1 s),"delay","easetype" (default easeOutExpo),
// "islocal","space" (MoveAdd, RotateAdd, ShakeRotation; default Space.Self),"from","to","volume","pitch",
// "audiosource","ignoretimescale", and the callbacks "onstart","onupdate","oncomplete" with their
// "...target" (default: the tweened object) and "...params", sent by SendMessage (ValueTo's onupdate gets
// the current value). A tween waits out its delay, reads its start values, moves the values over its time
// and sends oncomplete at the end, then removes itself.
// When a MoveTo, ScaleTo, RotateTo or AudioTo starts, it stops the running tween of the same method on that
// object; Add, shake and value tweens apply their change step by step, so they add up with others. Shakes
// move by a random offset that shrinks to nothing over the time (UnityEngine.Random, so seeded runs repeat).
using System;
using System.Collections;
using UnityEngine;
using Random = UnityEngine.Random;

public class iTween : MonoBehaviour
{
	public enum EaseType
	{
		linear,
		easeOutCubic,
		easeInExpo,
		easeOutExpo,
		easeInBack,
		easeOutBack,
	}

	enum Method { MoveTo, MoveAdd, ScaleTo, ScaleAdd, RotateTo, RotateAdd, ShakePosition, ShakeRotation, ValueTo, AudioTo }

	Method m_Method;
	Hashtable m_Args;
	float m_Time;
	float m_Delay;
	EaseType m_Ease;
	bool m_Unscaled;
	bool m_Local;
	Space m_Space;
	bool m_Begun;
	bool m_Done;
	float m_Waited;
	float m_Elapsed;
	float m_PrevEased;
	Vector3 m_From;
	Vector3 m_To;
	Vector3 m_Offset;
	float m_FromValue;
	float m_ToValue;
	AudioSource m_Audio;
	float m_FromPitch;
	float m_ToPitch;

	// ---- the game's calls -----------------------------------------------------------------------------

	/// <summary>A Hashtable of alternating keys and values.</summary>
	public static Hashtable Hash(params object[] args)
	{
		Hashtable table = new Hashtable(args.Length / 2);
		if (args.Length % 2 != 0)
		{
			Debug.LogError("iTween: Hash needs an even number of arguments.");
			return null;
		}
		for (int i = 0; i < args.Length; i += 2) table[args[i]] = args[i + 1];
		return table;
	}

	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, Method.MoveTo); }

	public static void MoveAdd(GameObject target, Hashtable args) { Launch(target, args, Method.MoveAdd); }

	public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, args, Method.ScaleTo); }

	public static void ScaleTo(GameObject target, Vector3 scale, float time) { Launch(target, Hash("scale", scale, "time", time), Method.ScaleTo); }

	public static void ScaleAdd(GameObject target, Hashtable args) { Launch(target, args, Method.ScaleAdd); }

	public static void ScaleAdd(GameObject target, Vector3 amount, float time) { Launch(target, Hash("amount", amount, "time", time), Method.ScaleAdd); }

	public static void RotateTo(GameObject target, Hashtable args) { Launch(target, args, Method.RotateTo); }

	public static void RotateAdd(GameObject target, Hashtable args) { Launch(target, args, Method.RotateAdd); }

	public static void ShakePosition(GameObject target, Hashtable args) { Launch(target, args, Method.ShakePosition); }

	public static void ShakeRotation(GameObject target, Hashtable args) { Launch(target, args, Method.ShakeRotation); }

	public static void ValueTo(GameObject target, Hashtable args) { Launch(target, args, Method.ValueTo); }

	public static void AudioTo(GameObject target, Hashtable args) { Launch(target, args, Method.AudioTo); }

	/// <summary>Stops and removes every iTween of that object (not of its children), without oncomplete.</summary>
	public static void Stop(GameObject target)
	{
		if (target == null) return;
		foreach (iTween tween in target.GetComponents<iTween>()) tween.Dispose();
	}

	// ---- setting up ------------------------------------------------------------------------------------

	static void Launch(GameObject target, Hashtable args, Method method)
	{
		if (target == null)
		{
			Debug.LogError("iTween: the target object is missing.");
			return;
		}
		Hashtable clean = new Hashtable(StringComparer.OrdinalIgnoreCase);
		if (args != null)
			foreach (DictionaryEntry e in args) clean[e.Key.ToString()] = e.Value;
		iTween tween = target.AddComponent<iTween>();
		tween.m_Method = method;
		tween.m_Args = clean;
		tween.m_Time = clean.Contains("time") ? Convert.ToSingle(clean["time"]) : 1f;
		tween.m_Delay = clean.Contains("delay") ? Convert.ToSingle(clean["delay"]) : 0f;
		tween.m_Ease = ParseEase(clean["easetype"]);
		tween.m_Unscaled = clean.Contains("ignoretimescale") && Convert.ToBoolean(clean["ignoretimescale"]);
		tween.m_Local = clean.Contains("islocal") && Convert.ToBoolean(clean["islocal"]);
		tween.m_Space = clean["space"] is Space ? (Space)clean["space"] : Space.Self;
	}

	static EaseType ParseEase(object value)
	{
		if (value is EaseType) return (EaseType)value;
		EaseType parsed;
		if (value is string && Enum.TryParse((string)value, true, out parsed)) return parsed;
		return EaseType.easeOutExpo;
	}

	void Dispose()
	{
		m_Done = true;
		Destroy(this);
	}

	// ---- running ---------------------------------------------------------------------------------------

	void Update()
	{
		if (m_Done) return;
		if (m_Args == null)
		{
			// A copy made by Instantiate: the arguments are not copied, so there is nothing to run.
			Dispose();
			return;
		}
		float dt = m_Unscaled ? Time.unscaledDeltaTime : Time.deltaTime;
		if (!m_Begun)
		{
			m_Waited += dt;
			if (m_Waited < m_Delay) return;
			dt = m_Waited - m_Delay;
			Begin();
			if (m_Done) return;
		}
		m_Elapsed += dt;
		bool end = m_Elapsed >= m_Time;
		float p = end || m_Time <= 0f ? 1f : m_Elapsed / m_Time;
		Apply(p, end);
		if (m_Done) return;
		if (m_Method != Method.ValueTo) Callback("onupdate", m_Args["onupdateparams"]);
		if (!end || m_Done) return;
		m_Done = true;
		Callback("oncomplete", m_Args["oncompleteparams"]);
		Destroy(this);
	}

	void Begin()
	{
		m_Begun = true;
		if (m_Method == Method.MoveTo || m_Method == Method.ScaleTo || m_Method == Method.RotateTo || m_Method == Method.AudioTo)
			foreach (iTween other in GetComponents<iTween>())
				if (other != this && other.m_Begun && !other.m_Done && other.m_Method == m_Method) other.Dispose();
		Transform t = transform;
		switch (m_Method)
		{
			case Method.MoveTo:
				m_From = m_Local ? t.localPosition : t.position;
				m_To = Target(m_From, "position");
				break;
			case Method.ScaleTo:
				m_From = t.localScale;
				m_To = Target(m_From, "scale");
				break;
			case Method.RotateTo:
				m_From = m_Local ? t.localEulerAngles : t.eulerAngles;
				m_To = Target(m_From, "rotation");
				m_To = new Vector3(m_From.x + ShortTurn(m_From.x, m_To.x), m_From.y + ShortTurn(m_From.y, m_To.y), m_From.z + ShortTurn(m_From.z, m_To.z));
				break;
			case Method.MoveAdd:
			case Method.ScaleAdd:
			case Method.RotateAdd:
			case Method.ShakePosition:
			case Method.ShakeRotation:
				m_To = Target(Vector3.zero, "amount");
				break;
			case Method.ValueTo:
				m_FromValue = Convert.ToSingle(m_Args["from"]);
				m_ToValue = Convert.ToSingle(m_Args["to"]);
				break;
			case Method.AudioTo:
				m_Audio = m_Args["audiosource"] as AudioSource;
				if (m_Audio == null) m_Audio = GetComponent<AudioSource>();
				if (m_Audio == null)
				{
					Debug.LogError("iTween: AudioTo needs an AudioSource on " + name + " or an \"audiosource\" argument.");
					Dispose();
					return;
				}
				m_FromValue = m_Audio.volume;
				m_ToValue = m_Args.Contains("volume") ? Convert.ToSingle(m_Args["volume"]) : m_FromValue;
				m_FromPitch = m_Audio.pitch;
				m_ToPitch = m_Args.Contains("pitch") ? Convert.ToSingle(m_Args["pitch"]) : m_FromPitch;
				break;
		}
		Callback("onstart", m_Args["onstartparams"]);
	}

	/// <summary>The Vector3 under the key, or else the start with "x","y","z" put in.</summary>
	Vector3 Target(Vector3 start, string key)
	{
		Vector3 v = m_Args[key] is Vector3 ? (Vector3)m_Args[key] : start;
		if (m_Args.Contains("x")) v.x = Convert.ToSingle(m_Args["x"]);
		if (m_Args.Contains("y")) v.y = Convert.ToSingle(m_Args["y"]);
		if (m_Args.Contains("z")) v.z = Convert.ToSingle(m_Args["z"]);
		return v;
	}

	void Apply(float p, bool end)
	{
		Transform t = transform;
		float e = end ? 1f : Ease(m_Ease, p);
		float step = e - m_PrevEased;
		m_PrevEased = e;
		switch (m_Method)
		{
			case Method.MoveTo:
				if (m_Local) t.localPosition = Lerp(m_From, m_To, e);
				else t.position = Lerp(m_From, m_To, e);
				break;
			case Method.ScaleTo:
				t.localScale = Lerp(m_From, m_To, e);
				break;
			case Method.RotateTo:
				if (m_Local) t.localEulerAngles = Lerp(m_From, m_To, e);
				else t.eulerAngles = Lerp(m_From, m_To, e);
				break;
			case Method.MoveAdd:
				t.Translate(m_To * step, m_Space);
				break;
			case Method.ScaleAdd:
				t.localScale += m_To * step;
				break;
			case Method.RotateAdd:
				t.Rotate(m_To * step, m_Space);
				break;
			case Method.ShakePosition:
			case Method.ShakeRotation:
				Vector3 offset = Vector3.zero;
				if (!end)
				{
					float left = 1f - p;
					offset = new Vector3(Random.Range(-m_To.x, m_To.x), Random.Range(-m_To.y, m_To.y), Random.Range(-m_To.z, m_To.z)) * left;
				}
				Vector3 delta = offset - m_Offset;
				m_Offset = offset;
				if (m_Method == Method.ShakeRotation) t.Rotate(delta, m_Space);
				else if (m_Local) t.localPosition += delta;
				else t.position += delta;
				break;
			case Method.ValueTo:
				float value = m_FromValue + (m_ToValue - m_FromValue) * e;
				Callback("onupdate", value);
				break;
			case Method.AudioTo:
				m_Audio.volume = m_FromValue + (m_ToValue - m_FromValue) * e;
				m_Audio.pitch = m_FromPitch + (m_ToPitch - m_FromPitch) * e;
				break;
		}
	}

	/// <summary>Sends the callback named under the key to its target (default: the tweened object).</summary>
	void Callback(string key, object parameter)
	{
		string method = m_Args[key] as string;
		if (string.IsNullOrEmpty(method)) return;
		object target = m_Args[key + "target"];
		GameObject receiver = target as GameObject;
		if (target is Component) receiver = ((Component)target).gameObject;
		if (target == null) receiver = gameObject;
		if (receiver == null) return;
		receiver.SendMessage(method, parameter, SendMessageOptions.DontRequireReceiver);
	}

	static Vector3 Lerp(Vector3 a, Vector3 b, float k) { return a + (b - a) * k; }

	/// <summary>The signed turn from one angle to another, in -180..180 degrees.</summary>
	static float ShortTurn(float from, float to)
	{
		float d = (to - from) % 360f;
		if (d > 180f) d -= 360f;
		if (d < -180f) d += 360f;
		return d;
	}

	const float BackOvershoot = 1.70158f;

	static float Ease(EaseType ease, float t)
	{
		switch (ease)
		{
			case EaseType.linear: return t;
			case EaseType.easeOutCubic: { float u = t - 1f; return u * u * u + 1f; }
			case EaseType.easeInExpo: return t <= 0f ? 0f : (float)Math.Pow(2, 10 * (t - 1));
			case EaseType.easeOutExpo: return t >= 1f ? 1f : 1f - (float)Math.Pow(2, -10 * t);
			case EaseType.easeInBack: return t * t * ((BackOvershoot + 1f) * t - BackOvershoot);
			case EaseType.easeOutBack: { float u = t - 1f; return u * u * ((BackOvershoot + 1f) * u + BackOvershoot) + 1f; }
			default: return t;
		}
	}
}
