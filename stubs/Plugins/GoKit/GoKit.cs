// Stand-in for the GoKit tween library (Go, GoTween, AbstractGoTween, GoTweenConfig, GoEaseType, GoUpdateType,
// FloatTweenProperty, Vector3TweenProperty): tweens run on the frame loop through a hidden runner object, write the
// named property or field of their target by reflection from the value it holds when the tween starts to the end value,
// eased (linear, back out, back in-out, bounce in, bounce out), on unscaled time, then call their complete handler.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Only five of GoKit's ease types are declared here; Ease treats any other value as linear.
/// </summary>
public enum GoEaseType { Linear, BackOut, BackInOut, BounceIn, BounceOut }

public enum GoUpdateType { TimeScaleIndependentUpdate }

public static class Go
{
	static readonly List<AbstractGoTween> tweens = new List<AbstractGoTween>();
	static GoRunner runner;

	public static void addTween(AbstractGoTween tween)
	{
		if (tween == null) return;
		if (runner == null)
		{
			tweens.Clear();
			var go = new GameObject("GoKit (runner)");
			go.hideFlags = HideFlags.HideAndDontSave;
			UnityEngine.Object.DontDestroyOnLoad(go);
			runner = go.AddComponent<GoRunner>();
		}
		if (!tweens.Contains(tween)) tweens.Add(tween);
	}

	internal static void Step()
	{
		foreach (AbstractGoTween t in tweens.ToArray())
			if (t.Advance(Time.unscaledDeltaTime) && !t.dontAutoDestroyOnComplete)
				tweens.Remove(t);
	}
}

internal class GoRunner : MonoBehaviour
{
	void Update() { Go.Step(); }
}

public abstract class AbstractGoTween
{
	public bool dontAutoDestroyOnComplete;
	protected float duration, elapsed;
	protected bool complete, started;
	Action<AbstractGoTween> onComplete;

	public void setOnCompleteHandler(Action<AbstractGoTween> onComplete) { this.onComplete = onComplete; }

	/// <summary>
	/// skipDelay is ignored because this stub has no tween delays, while GoKit's config can set
	/// one.
	/// </summary>
	public void goToAndPlay(float time, bool skipDelay)
	{
		elapsed = Mathf.Clamp(time, 0f, duration);
		complete = false;
		started = false;
	}

	// Returns true once the tween has completed (this step or before).
	internal bool Advance(float dt)
	{
		if (complete) return true;
		if (!started) { started = true; Begin(); }
		elapsed = Mathf.Min(elapsed + dt, duration);
		Apply(duration > 0f ? elapsed / duration : 1f);
		if (elapsed < duration) return false;
		complete = true;
		if (onComplete != null) onComplete(this);
		return true;
	}

	protected abstract void Begin();
	protected abstract void Apply(float t);
}

public class GoTween : AbstractGoTween
{
	readonly object target;
	readonly GoEaseType easeType;
	readonly List<AbstractTweenProperty> properties;

	public GoTween(object target, float duration, GoTweenConfig config, Action<AbstractGoTween> onComplete = null)
	{
		this.target = target;
		this.duration = duration;
		easeType = config.easeType;
		properties = new List<AbstractTweenProperty>(config.properties);
		foreach (AbstractTweenProperty p in properties) p.Bind(target);
		setOnCompleteHandler(onComplete);
	}

	protected override void Begin() { foreach (AbstractTweenProperty p in properties) p.ReadStart(target); }
	protected override void Apply(float t)
	{
		float e = GoEasing.Ease(easeType, t);
		foreach (AbstractTweenProperty p in properties) p.Set(target, e);
	}
}

public class GoTweenConfig
{
	internal readonly List<AbstractTweenProperty> properties = new List<AbstractTweenProperty>();
	public GoEaseType easeType = GoEaseType.Linear;

	public GoTweenConfig addTweenProperty(AbstractTweenProperty property) { properties.Add(property); return this; }
	/// <summary>
	/// The update type is ignored: every tween here is stepped in Update with
	/// Time.unscaledDeltaTime, which is how GoKit runs TimeScaleIndependentUpdate, the only type
	/// declared.
	/// </summary>
	public GoTweenConfig setUpdateType(GoUpdateType updateType) { return this; }
}

public abstract class AbstractTweenProperty
{
	readonly string name;
	protected readonly bool isRelative;
	PropertyInfo prop;
	FieldInfo field;

	protected AbstractTweenProperty(string propertyName, bool isRelative) { name = propertyName; this.isRelative = isRelative; }

	internal void Bind(object target)
	{
		const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		prop = target.GetType().GetProperty(name, flags);
		if (prop == null) field = target.GetType().GetField(name, flags);
		if (prop == null && field == null) Debug.LogError("GoKit: " + target.GetType().Name + " has no property or field '" + name + "'");
	}
	protected object Get(object target) { return prop != null ? prop.GetValue(target, null) : field?.GetValue(target); }
	protected void Put(object target, object value)
	{
		if (prop != null) prop.SetValue(target, value, null); else field?.SetValue(target, value);
	}
	internal abstract void ReadStart(object target);
	internal abstract void Set(object target, float easedTime);
}

public class FloatTweenProperty : AbstractTweenProperty
{
	readonly float value;
	float from, to;
	public FloatTweenProperty(string propertyName, float endValue, bool isRelative = false) : base(propertyName, isRelative) { value = endValue; }
	internal override void ReadStart(object target)
	{
		object v = Get(target);
		from = v is float f ? f : 0f;
		to = isRelative ? from + value : value;
	}
	internal override void Set(object target, float e) { Put(target, from + (to - from) * e); }
}

public class Vector3TweenProperty : AbstractTweenProperty
{
	readonly Vector3 value;
	Vector3 from, to;
	public Vector3TweenProperty(string propertyName, Vector3 endValue, bool isRelative = false) : base(propertyName, isRelative) { value = endValue; }
	internal override void ReadStart(object target)
	{
		object v = Get(target);
		from = v is Vector3 f ? f : Vector3.zero;
		to = isRelative ? from + value : value;
	}
	internal override void Set(object target, float e) { Put(target, from + (to - from) * e); }
}

internal static class GoEasing
{
	public static float Ease(GoEaseType type, float t)
	{
		const float s = 1.70158f, s2 = s * 1.525f;
		switch (type)
		{
			case GoEaseType.BackOut: { float u = t - 1f; return u * u * ((s + 1f) * u + s) + 1f; }
			case GoEaseType.BackInOut:
				if (t < 0.5f) { float u = 2f * t; return u * u * ((s2 + 1f) * u - s2) / 2f; }
				else { float u = 2f * t - 2f; return (u * u * ((s2 + 1f) * u + s2) + 2f) / 2f; }
			case GoEaseType.BounceIn: return 1f - BounceOut(1f - t);
			case GoEaseType.BounceOut: return BounceOut(t);
			default: return t;
		}
	}

	static float BounceOut(float t)
	{
		const float n = 7.5625f, d = 2.75f;
		if (t < 1f / d) return n * t * t;
		if (t < 2f / d) { t -= 1.5f / d; return n * t * t + 0.75f; }
		if (t < 2.5f / d) { t -= 2.25f / d; return n * t * t + 0.9375f; }
		t -= 2.625f / d; return n * t * t + 0.984375f;
	}
}
