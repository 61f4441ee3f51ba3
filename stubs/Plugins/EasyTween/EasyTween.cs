// Stand-in for the EasyTween uGUI animation component (EasyTween, UITween.AnimationParts): open/close state; the object
// is switched on when opening and off once a close's animation time (counted on unscaled time by a hidden runner) is
// over. Nothing is animated.
using System;
using System.Collections.Generic;
using UnityEngine;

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
	public UITween.AnimationParts animationParts = new UITween.AnimationParts();

	bool running, opening;
	float timeLeft;

	static readonly List<EasyTween> active = new List<EasyTween>();
	static EasyTweenRunner runner;

	public bool IsObjectOpened() { return animationParts.ObjectState == UITween.AnimationParts.State.OPEN; }
	public float GetAnimationDuration() { return animationParts.duration; }

	public void OpenCloseObjectAnimation() { if (IsObjectOpened()) CloseObject(); else OpenObject(); }

	public void OpenObject()
	{
		animationParts.ObjectState = UITween.AnimationParts.State.OPEN;
		gameObject.SetActive(true);
		Run(true);
	}

	public void CloseObject()
	{
		animationParts.ObjectState = UITween.AnimationParts.State.CLOSED;
		Run(false);
	}

	public void SetStartValues() { }
	public void SetEndValues() { }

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
		if (timeLeft > 0f) return;
		running = false;
		active.Remove(this);
		if (!opening) gameObject.SetActive(false);
	}
}

internal class EasyTweenRunner : MonoBehaviour
{
	void Update() { EasyTween.StepAll(Time.unscaledDeltaTime); }
}
