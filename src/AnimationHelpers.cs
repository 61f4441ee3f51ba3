using UnityEngine;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// Static helpers that reshape an AnimationCurve along its time axis or its value axis.
/// </summary>
public static class AnimationHelpers {
	// The default sampling scheme is very small; this is to ensure that curves are accurate (especially for long animations)
	// If I were to use a sampling scheme like 1/30, for example, curves would end up being balloon-like -- changing abruptly at values of 0, 1/30, 2/30 ... etc.
	public const float defaultSamplingFrequency = 1e-5f;
	
	public static bool AreCurvesEqual (AnimationCurve c1, AnimationCurve c2) {
		if (c1.length != c2.length) return false;
		return AreKeyframesEqual(c1.keys, c2.keys);
	}
	public static bool AreKeyframesEqual (Keyframe[] k1, Keyframe[] k2) {
		if (k1.Length != k2.Length) return false;
		for (int i = 0; i < k1.Length; i++) {
			// Exact float comparison: any tiny difference in time, value or tangents counts as
			// unequal.
			if (k1[i].time != k2[i].time || k1[i].value != k2[i].value || k1[i].inTangent != k2[i].inTangent || k1[i].outTangent != k2[i].outTangent) {
				return false;
			}
		}
		return true;
	}
	
	public static void ReverseCurve (AnimationCurve curve) {
		// Mapping the last key to the start and the first key to the end mirrors the curve in
		// time. The wrap modes are swapped so each one still applies at its own end.
		TransformCurveDomain(curve, curve.keys[curve.length-1].time, curve.keys[0].time);
		WrapMode temp = curve.preWrapMode;
		curve.preWrapMode = curve.postWrapMode;
		curve.postWrapMode = temp;
	}
	
	public static void NormalizeCurveDomain (AnimationCurve curve) {
		TransformCurveDomain(curve, 0, 1);
	}
	
	public static void TransformCurveDomain(AnimationCurve curve, float min, float max) {
		// The old time span is mapped onto max minus min. Keys at 2..6 mapped into 0..1 give scale
		// 0.25, so a key at 4 lands at 0.5. Tangents are slopes, so they are divided by scale:
		// 1/0.25 = 4.
		float scale = (max - min) / (curve.keys[curve.length - 1].time - curve.keys[0].time);
		float tangentScale = 1f / scale;
		// Are we flipping the key order?  When we scale negatively, the IN tangents behave like OUT tangents and vice versa
		bool negativeScale = tangentScale < 0;
		
		Keyframe[] keys = curve.keys;
		for (int i = 0; i < keys.Length; ++i) {
			// Each curve.keys read returns the original keys, because the curve is not written
			// until the loop ends.
			keys[i].time = min + scale * (curve.keys[i].time - curve.keys[0].time);
			keys[i].inTangent = tangentScale * (negativeScale ? curve.keys[i].outTangent : curve.keys[i].inTangent);
			keys[i].outTangent = tangentScale * (negativeScale ? curve.keys[i].inTangent : curve.keys[i].outTangent);
		}
		
		curve.keys = keys;
	}
	
	public static void FlipCurve (AnimationCurve curve, float samplingFrequency) {
		float max = 0.0f;
		float min = 0.0f;
		GetCurveRange(curve, ref max, ref min, samplingFrequency);
		// Passing max as the new min and min as the new max inverts values within the same range.
		// With range 0..4, a value of 1 becomes 3.
		TransformCurveRange(curve, max, min, min, max);
	}
	
	public static void NormalizeCurveRange(AnimationCurve curve, float samplingFrequency) {
		TransformCurveRange(curve, 0, 1, samplingFrequency);
	}
	
	public static void TransformCurveRange(AnimationCurve curve, float min, float max, float samplingFrequency) {
		float currHigh = 0.0f;
		float currLow = 0.0f;
		GetCurveRange(curve, ref currHigh, ref currLow, samplingFrequency);
		TransformCurveRange(curve, min, max, currLow, currHigh);
	}
	
	static void TransformCurveRange(AnimationCurve curve, float min, float max, float low, float high) {
		// Mapping a sampled range of -2..2 into 0..1 gives scale 0.25, so a value of 0 becomes
		// 0.5. Tangents scale by the same factor because only values stretch.
		float scale = (max - min) / (high - low);
		Keyframe[] keys = curve.keys;
		for (int i = 0; i < keys.Length; ++i) {
			keys[i].value = min + (curve.keys[i].value - low) * scale;
			keys[i].inTangent = scale * curve.keys[i].inTangent;
			keys[i].outTangent = scale * curve.keys[i].outTangent;
		}
		curve.keys = keys;
	}
	
	/// <summary>
	/// The curve is sampled because Evaluate can pass beyond key values between keys. An empty
	/// curve leaves high and low untouched; a single key gives its value.
	/// </summary>
	public static void GetCurveRange (AnimationCurve curve, ref float high, ref float low, float samplingFrequency) {
		if (curve.length == 0) {
			return;
		}
		high = low = curve.keys[0].value;
		if (curve.length == 1) {
			return;
		}
		
		samplingFrequency = Mathf.Max(samplingFrequency, (curve.keys[curve.length-1].time - curve.keys[0].time) / 10000f); // Doesn't make much sense to have a sampling frequency of 0: a step too small to advance the time would never end
				
		float t;
		for (t = curve.keys[0].time; t < curve.keys[curve.length-1].time; t += samplingFrequency) {
			float evaluate = curve.Evaluate(t);
			high = Mathf.Max(high, evaluate);
			low = Mathf.Min(low, evaluate);
		}
		// The loop stops before the last key time, so the end is sampled separately.
		float endSampled = curve.Evaluate(curve.keys[curve.length-1].time);
		high = Mathf.Max(high, endSampled);
		low = Mathf.Min(low, endSampled);
	}
	
	public static float GetTimeAtParameter (AnimationCurve curve, float t) {
		// t from 0 to 1 spans the key times. With keys at 2..6, t of 0.5 gives 4.
		return curve.keys[0].time + t * (curve.keys[curve.length-1].time - curve.keys[0].time);
	}
	
	public static Keyframe[] ReorderKeyframes (Keyframe[] keys) {
		// "These keys will be re-ordered by time before the curve is actually used."
		return new AnimationCurve(keys).keys;
	}
	
	public static void SmoothAnimationCurveTangents (AnimationCurve curve) {
		Keyframe[] keys = curve.keys;
		
		for (int i = 0; i < keys.Length; i++) {
			float tangent;
			
			// Needs at least two keys. End keys take the one-sided slope; inner keys take the
			// average of their two neighbour slopes. Values 0, 2, 2 at times 0, 1, 2 give the
			// middle key a slope of 1.
			if (i == 0) {
				tangent = (keys[i+1].value - keys[i].value) / (keys[i+1].time - keys[i].time);
				keys[i].outTangent = tangent;
				keys[i].inTangent = tangent;
			}
			else if (i == keys.Length - 1) {
				tangent = (keys[i].value - keys[i-1].value) / (keys[i].time - keys[i-1].time);
				keys[i].outTangent = tangent;
				keys[i].inTangent = tangent;
			}
			else {
				tangent = 0.5f * ((keys[i+1].value - keys[i].value) / (keys[i+1].time - keys[i].time) +
				                  (keys[i].value - keys[i-1].value) / (keys[i].time - keys[i-1].time));
				keys[i].outTangent = tangent;
				keys[i].inTangent = tangent;
			}
		}
		
		curve.keys = keys;
	}
	
	public static AnimationClip CreatePoseSnapshot (Animation relativeTo) {
		AnimationClip result = new AnimationClip();
		Transform[] allChildren = relativeTo.GetComponentsInChildren<Transform>();
		foreach (Transform child in allChildren) {
			List<string> parentHierarchy = new List<string>();
			Transform temp = child;
			// Walks up to relativeTo and joins the names with "/", dropping the leading slash.
			// relativeTo itself gets an empty path.
			while (temp != relativeTo.transform) {
				parentHierarchy.Add(temp.name);
				temp = temp.parent;
			}
			
			parentHierarchy.Reverse();
			StringBuilder sb = new StringBuilder();
			foreach (string entry in parentHierarchy) {
				sb.Append(string.Format("/{0}", entry));
			}
			string path = sb.ToString();
			if (path.Length > 0) path = path.Substring(1);
			AddPoseKey(result, path, "localPosition.x", child.localPosition.x);
			AddPoseKey(result, path, "localPosition.y", child.localPosition.y);
			AddPoseKey(result, path, "localPosition.z", child.localPosition.z);
			AddPoseKey(result, path, "localRotation.x", child.localRotation.x);
			AddPoseKey(result, path, "localRotation.y", child.localRotation.y);
			AddPoseKey(result, path, "localRotation.z", child.localRotation.z);
			AddPoseKey(result, path, "localRotation.w", child.localRotation.w);
			AddPoseKey(result, path, "localScale.x", child.localScale.x);
			AddPoseKey(result, path, "localScale.y", child.localScale.y);
			AddPoseKey(result, path, "localScale.z", child.localScale.z);
		}
		// ClampForever holds the pose after the clip ends.
		result.wrapMode = WrapMode.ClampForever;
		return result;
	}
	
	static void AddPoseKey (AnimationClip clip, string pathTo, string propertyName, float val) {
		// An animation with only one keyframe (constant)  will not start at the current transform values; it will start at whatever is first keyframe
		// With this scheme, we'll always start at our start position
		clip.SetCurve(pathTo, typeof(Transform), propertyName, new AnimationCurve(
			new Keyframe(0, val),
			new Keyframe(1, val)
			)
		);
	}
	
	public static AnimationCurve GetTrimmedCurve (AnimationCurve curve, int startFrame, int endFrame, float frameRate, float tangentSamplingFrequency = defaultSamplingFrequency) {
		// Frames become seconds: frame 45 at 30 fps is 1.5 s.
		return GetTrimmedCurve(curve, startFrame/frameRate, endFrame/frameRate, tangentSamplingFrequency);
	}
	
	public static AnimationCurve GetTrimmedCurve (AnimationCurve curve, float startTime, float endTime, float tangentSamplingFrequency = defaultSamplingFrequency) {
		List<Keyframe> keys = new List<Keyframe>();
		// First key at time 0 relative
		Keyframe firstKey = new Keyframe(0, curve.Evaluate(startTime));
		// The out tangent is a forward difference over tangentSamplingFrequency.
		firstKey.outTangent = (curve.Evaluate(startTime + tangentSamplingFrequency) - firstKey.value) / tangentSamplingFrequency;
		keys.Add(firstKey);
		
		// Whats inside is within timing range, and is offset relative so that it starts from 0
		foreach (Keyframe key in curve.keys) {
			// The bounds are strict, so keys exactly at startTime or endTime are not duplicated by
			// the evaluated end keys.
			if (key.time > startTime && key.time < endTime) {
				keys.Add(new Keyframe(key.time - startTime, key.value, key.inTangent, key.outTangent));
			}
		}
		
		// Calculate intan from back to front cuz it needs to be dynamically sampled
		Keyframe lastKey = new Keyframe(endTime - startTime, curve.Evaluate(endTime));
		lastKey.inTangent = (lastKey.value - curve.Evaluate(endTime - tangentSamplingFrequency)) / tangentSamplingFrequency;
		keys.Add(lastKey);
		
		return new AnimationCurve(keys.ToArray()) { postWrapMode = curve.postWrapMode, preWrapMode = curve.preWrapMode };
	}
}
