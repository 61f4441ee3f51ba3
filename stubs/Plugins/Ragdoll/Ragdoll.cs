// Stand-in for the biped ragdoll plug-in (Biped, BodyPart, BodyPartChain, MimicBiped, CollisionBroadcaster, the ragdoll
// mode enums, LyingOrientation, ShapeType (no values: the game names only the type), DefinitionRequirement and its
// reflection extensions): ragdoll state flags per biped and per body part; a duplicated part is a plain copy object
// (Rigidbody, collider of the same kind, a CollisionBroadcaster whose target is the original) under one ragdoll root
// that carries a MimicBiped aimed at the biped; a part ragdolled in place just gets a dynamic Rigidbody; getting up
// leaves ragdoll and calls back after the blend time. No joints, no physics.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public enum EnableRagdollMode { Normal, Duplicate }
public enum RemoveRagdollMode { RetainCollidersAndRigidbodies }
public enum DisableRagdollMode { Normal, Kill }
public enum LyingOrientation { Supine, Prone }
public enum ShapeType { }
public enum DefinitionRequirement { Mandatory }

public static class RagdollReflectionExtensions
{
	public static T GetFieldValue<T>(this object obj, string fieldName)
	{
		FieldInfo f = obj.GetType().GetField(fieldName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
		return f == null ? default(T) : (T)f.GetValue(obj);
	}

	public static T[] GetCustomAttributes<T>(this FieldInfo field, bool inherit) where T : Attribute
	{
		return Array.ConvertAll(Attribute.GetCustomAttributes(field, typeof(T), inherit), a => (T)a);
	}
}

public class Biped : MonoBehaviour
{
	public BodyPart pelvis, leftHip, rightHip, leftLowerLeg, rightLowerLeg, leftFoot, rightFoot;
	public string isRagdollAnimatorParam = "IsRagdoll";
	public string isSupineAnimatorParam = "IsSupine";
	public string energyLevelAnimatorParam = "EnergyLevel";
#pragma warning disable 67
	public event Action onCollisionEnterEvent;
#pragma warning restore 67

	public bool isRagdoll { get; private set; }
	public Animation anim { get { return GetComponent<Animation>(); } }
	public Animator animator { get { return GetComponent<Animator>(); } }
	// An Animator on the biped is taken to carry a valid humanoid avatar.
	public bool hasAnimatorWithValidHumanAvatar { get { return animator != null; } }

	public BodyPart[] allParts
	{
		get
		{
			var parts = new List<BodyPart>();
			foreach (BodyPart p in GetComponentsInChildren<BodyPart>(true)) if (!p.isCopy) parts.Add(p);
			return parts.ToArray();
		}
	}

	BodyPart RootPart { get { if (pelvis != null) return pelvis; BodyPart[] a = allParts; return a.Length > 0 ? a[0] : null; } }

	// The physical body of the root part: its ragdoll copy while one exists, else the part itself.
	public BodyPart ragdoll { get { BodyPart r = RootPart; return r != null ? r.ragdoll : null; } }

	GameObject ragdollRoot;

	public void EnableRagdoll()
	{
		isRagdoll = true;
		foreach (BodyPart p in allParts) p.MakeRagdoll(EnableRagdollMode.Duplicate);
	}

	public void DisableRagdoll(DisableRagdollMode mode)
	{
		isRagdoll = false;
		foreach (BodyPart p in allParts) p.RemoveRagdoll();
		if (ragdollRoot != null) Destroy(ragdollRoot);
		ragdollRoot = null;
	}

	public void GetUp(float blendTime, string animatorState = "", Action onGotUp = null)
	{
		DisableRagdoll(DisableRagdollMode.Normal);
		if (animator != null && !string.IsNullOrEmpty(animatorState)) animator.Play(animatorState);
		if (onGotUp != null) StartCoroutine(CallAfter(blendTime, onGotUp));
	}

	public void GetUp(string animationName)
	{
		DisableRagdoll(DisableRagdollMode.Normal);
		if (anim != null && !string.IsNullOrEmpty(animationName)) anim.Play(animationName);
	}

	IEnumerator CallAfter(float seconds, Action callback)
	{
		yield return new WaitForSeconds(seconds);
		callback();
	}

	internal Transform RagdollRoot()
	{
		if (ragdollRoot == null)
		{
			ragdollRoot = new GameObject(name + " (Ragdoll)");
			ragdollRoot.transform.position = transform.position;
			ragdollRoot.transform.rotation = transform.rotation;
			ragdollRoot.AddComponent<MimicBiped>().target = this;
		}
		return ragdollRoot.transform;
	}

	void OnDestroy() { if (ragdollRoot != null) Destroy(ragdollRoot); }
}

[Serializable]
public class BodyPartMimic
{
	// 1 = the part follows its ragdoll, 0 = it follows the animation.
	public float blendWeight;
}

public class BodyPart : MonoBehaviour
{
	public float resistance;
	public PhysicMaterial wantedPhysicMaterial;
	public BodyPartMimic mimic = new BodyPartMimic();

	public bool isRagdoll { get; private set; }
	internal bool isCopy;
	bool inPlace;
	BodyPart copy;

	public BodyPart ragdoll { get { return copy != null ? copy : this; } }

	internal Biped biped
	{
		get { for (Transform t = transform; t != null; t = t.parent) { Biped b = t.GetComponent<Biped>(); if (b != null) return b; } return null; }
	}

	public BodyPart parentPart
	{
		get
		{
			for (Transform t = transform.parent; t != null; t = t.parent)
			{
				BodyPart p = t.GetComponent<BodyPart>();
				if (p != null) return p;
				if (t.GetComponent<Biped>() != null) break;
			}
			return null;
		}
	}

	// This part and every body part below it.
	BodyPart[] Limb()
	{
		var parts = new List<BodyPart>();
		foreach (BodyPart p in GetComponentsInChildren<BodyPart>(true)) if (!p.isCopy) parts.Add(p);
		return parts.ToArray();
	}

	public BodyPart[] EnableRagdoll(EnableRagdollMode mode)
	{
		BodyPart[] limb = Limb();
		foreach (BodyPart p in limb) p.MakeRagdoll(mode);
		return limb;
	}

	public void DisableRagdoll(RemoveRagdollMode mode)
	{
		foreach (BodyPart p in Limb()) p.RemoveRagdoll();
	}

	public void SetRagdollPhysicalProperties(float spring, float damper) { }

	// Supine when the part's front faces up.
	public LyingOrientation GetCharacterLyingOrientation()
	{
		return Vector3.Dot(transform.forward, Vector3.up) >= 0f ? LyingOrientation.Supine : LyingOrientation.Prone;
	}

	internal void MakeRagdoll(EnableRagdollMode mode)
	{
		if (isRagdoll) return;
		isRagdoll = true;
		mimic.blendWeight = 1f;
		inPlace = mode == EnableRagdollMode.Normal;
		if (inPlace)
		{
			Rigidbody rb = rigidbody != null ? rigidbody : gameObject.AddComponent<Rigidbody>();
			rb.isKinematic = false;
			return;
		}
		Biped b = biped;
		var go = new GameObject(name + " (Ragdoll)");
		go.layer = gameObject.layer;
		if (b != null) go.transform.parent = b.RagdollRoot();
		go.transform.position = transform.position;
		go.transform.rotation = transform.rotation;
		Rigidbody body = go.AddComponent<Rigidbody>();
		Rigidbody own = GetComponentInParent<Rigidbody>();
		if (own != null) { body.mass = own.mass; body.velocity = own.velocity; }
		if (collider != null) go.AddComponent(collider.GetType());
		copy = go.AddComponent<BodyPart>();
		copy.isCopy = true;
		copy.isRagdoll = true;
		copy.mimic = mimic;
		copy.resistance = resistance;
		copy.wantedPhysicMaterial = wantedPhysicMaterial;
		go.AddComponent<CollisionBroadcaster>().target = gameObject;
	}

	internal void RemoveRagdoll()
	{
		if (!isRagdoll) return;
		isRagdoll = false;
		mimic.blendWeight = 0f;
		if (copy != null) Destroy(copy.gameObject);
		if (inPlace && rigidbody != null) rigidbody.isKinematic = true;
		copy = null;
	}
}

[Serializable]
public class BodyPartChain
{
	public BodyPart[] parts = new BodyPart[0];
	public BodyPart lastPart { get { return parts != null && parts.Length > 0 ? parts[parts.Length - 1] : null; } }
}

public class MimicBiped : MonoBehaviour
{
	public Biped target;
}

public class CollisionBroadcaster : MonoBehaviour
{
	public GameObject target;
}
