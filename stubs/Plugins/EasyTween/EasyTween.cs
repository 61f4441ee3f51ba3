// Stand-in for the EasyTween uGUI animation component (EasyTween, UITween.AnimationParts): open/close state, the
// animated object switched on when opening and off when a close ends, an animation time counted on unscaled time by a
// hidden runner, and an end event (a UnityEvent, so Instantiate keeps its wiring) raised when that time is over, after
// opening and after closing.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace UITween
{
	[Serializable]
	public class AnimationParts
	{
		public enum State { OPEN, CLOSED }
		public State ObjectState = State.CLOSED;
		public float duration = 0.5f;
	}
}

public class EasyTween : MonoBehaviour
{
	public RectTransform rectTransform;
	public UITween.AnimationParts animationParts = new UITween.AnimationParts();
	public UnityEvent onAnimationEnd = new UnityEvent();

	// 0 = start (closed) values, 1 = end (open) values.
	public float openAmount { get; private set; }
	bool running, opening;
	float timeLeft;

	static readonly List<EasyTween> active = new List<EasyTween>();
	static EasyTweenRunner runner;

	GameObject Animated { get { return rectTransform != null ? rectTransform.gameObject : gameObject; } }

	public bool IsObjectOpened() { return animationParts.ObjectState == UITween.AnimationParts.State.OPEN; }
	public float GetAnimationDuration() { return animationParts.duration; }

	public void OpenCloseObjectAnimation() { if (IsObjectOpened()) CloseObject(); else OpenObject(); }

	public void OpenObject()
	{
		animationParts.ObjectState = UITween.AnimationParts.State.OPEN;
		Animated.SetActive(true);
		Run(true);
	}

	public void CloseObject()
	{
		animationParts.ObjectState = UITween.AnimationParts.State.CLOSED;
		Run(false);
	}

	public void SetStartValues() { openAmount = 0f; }
	public void SetEndValues() { openAmount = 1f; }

	void Run(bool open)
	{
		opening = open;
		timeLeft = Mathf.Max(0f, animationParts.duration);
		running = true;
		if (!active.Contains(this)) active.Add(this);
		if (runner == null)
		{
			var go = new GameObject("EasyTween (runner)");
			go.hideFlags = HideFlags.HideAndDontSave;
			DontDestroyOnLoad(go);
			runner = go.AddComponent<EasyTweenRunner>();
		}
	}

	internal static void StepAll(float dt)
	{
		foreach (EasyTween t in active.ToArray())
		{
			if (t == null || !t.running) { active.Remove(t); continue; }
			t.Step(dt);
		}
	}

	void Step(float dt)
	{
		timeLeft -= dt;
		float d = animationParts.duration;
		float done = d > 0f ? Mathf.Clamp01(1f - timeLeft / d) : 1f;
		openAmount = opening ? done : 1f - done;
		if (timeLeft > 0f) return;
		running = false;
		active.Remove(this);
		if (!opening) Animated.SetActive(false);
		onAnimationEnd.Invoke();
	}
}

internal class EasyTweenRunner : MonoBehaviour
{
	void Update() { EasyTween.StepAll(Time.unscaledDeltaTime); }
}
