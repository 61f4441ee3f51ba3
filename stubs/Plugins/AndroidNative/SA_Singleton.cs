// Stand-in for Android Native's SA_Singleton<T>: one lazily created instance of T that survives level loads.
// Here it also holds the queue through which the Android Native stand-ins answer on later frames, as the real services answer asynchronously.
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class SA_Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	static T instance;

	public static T Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType<T>();
				if (instance == null)
				{
					GameObject go = new GameObject(typeof(T).Name);
					instance = go.AddComponent<T>();
					DontDestroyOnLoad(go);
				}
			}
			return instance;
		}
	}

	readonly List<KeyValuePair<int, Action>> pending = new List<KeyValuePair<int, Action>>();
	int frame;

	// Runs the action in the Update of the next frame.
	protected void Later(Action action)
	{
		pending.Add(new KeyValuePair<int, Action>(frame + 1, action));
	}

	protected virtual void Update()
	{
		frame++;
		List<KeyValuePair<int, Action>> due = pending.FindAll(p => p.Key <= frame);
		pending.RemoveAll(p => p.Key <= frame);
		foreach (KeyValuePair<int, Action> p in due) p.Value();
	}
}
