// Stand-in for the Spline plug-in's Spline: a Catmull-Rom curve through the spline's child transforms in order (open or
// closed), walked by a 0..1 parameter proportional to length; gives position, orientation (along the tangent, up
// blended from the nodes' rotations), a custom value of 0 (no node carries one), and the parameter of the point closest
// to a given position.
using System.Collections.Generic;
using UnityEngine;

public class Spline : MonoBehaviour
{
	public bool closed;

	const int Steps = 16;

	public Vector3 GetPositionOnSpline(float param)
	{
		Transform[] n = Nodes();
		if (n.Length == 0) return transform.position;
		int seg; float t; Locate(n, param, out seg, out t);
		return Point(n, seg, t);
	}

	public Quaternion GetOrientationOnSpline(float param)
	{
		Transform[] n = Nodes();
		if (n.Length == 0) return transform.rotation;
		int seg; float t; Locate(n, param, out seg, out t);
		Quaternion nodeRot = n.Length == 1 ? n[0].rotation : Quaternion.Slerp(n[seg].rotation, n[Wrap(n, seg + 1)].rotation, t);
		Vector3 tangent = n.Length == 1 ? Vector3.zero : Point(n, seg, Mathf.Min(t + 0.01f, 1f)) - Point(n, seg, Mathf.Max(t - 0.01f, 0f));
		return tangent.sqrMagnitude < 1e-10f ? nodeRot : Quaternion.LookRotation(tangent.normalized, nodeRot * Vector3.up);
	}

	public float GetCustomValueOnSpline(float param) { return 0f; }

	public float GetClosestPointParam(Vector3 point)
	{
		Transform[] n = Nodes();
		if (n.Length < 2) return 0f;
		float[] len = Lengths(n);
		float total = len[len.Length - 1];
		if (total <= 0f) return 0f;
		int samples = len.Length - 1;
		float best = 0f, bestD = float.MaxValue;
		for (int i = 0; i <= samples; i++)
		{
			float p = len[i] / total, d = (GetPositionOnSpline(p) - point).sqrMagnitude;
			if (d < bestD) { bestD = d; best = p; }
		}
		// Refine between the neighbouring samples.
		float step = 1f / samples;
		float lo = Mathf.Max(0f, best - step), hi = Mathf.Min(1f, best + step);
		for (int k = 0; k < 30; k++)
		{
			float a = lo + (hi - lo) / 3f, b = hi - (hi - lo) / 3f;
			if ((GetPositionOnSpline(a) - point).sqrMagnitude < (GetPositionOnSpline(b) - point).sqrMagnitude) hi = b; else lo = a;
		}
		float r = (lo + hi) / 2f;
		return (GetPositionOnSpline(r) - point).sqrMagnitude <= bestD ? r : best;
	}

	Transform[] Nodes()
	{
		var list = new List<Transform>();
		for (int i = 0; i < transform.childCount; i++) list.Add(transform.GetChild(i));
		return list.ToArray();
	}

	int Segments(Transform[] n) { return closed ? n.Length : n.Length - 1; }
	int Wrap(Transform[] n, int i) { return closed ? ((i % n.Length) + n.Length) % n.Length : Mathf.Clamp(i, 0, n.Length - 1); }

	Vector3 Point(Transform[] n, int seg, float t)
	{
		Vector3 p1 = n[Wrap(n, seg)].position, p2 = n[Wrap(n, seg + 1)].position;
		if (n.Length < 2) return Vector3.Lerp(p1, p2, t);
		Vector3 p0 = n[Wrap(n, seg - 1)].position, p3 = n[Wrap(n, seg + 2)].position;
		float t2 = t * t, t3 = t2 * t;
		return 0.5f * (2f * p1 + (p2 - p0) * t + (2f * p0 - 5f * p1 + 4f * p2 - p3) * t2 + (3f * p1 - p0 - 3f * p2 + p3) * t3);
	}

	// Cumulative length at each of Steps samples per segment.
	float[] Lengths(Transform[] n)
	{
		int segs = Segments(n);
		var len = new float[segs * Steps + 1];
		Vector3 prev = Point(n, 0, 0f);
		for (int s = 0; s < segs; s++)
			for (int k = 1; k <= Steps; k++)
			{
				int i = s * Steps + k;
				Vector3 p = Point(n, s, (float)k / Steps);
				len[i] = len[i - 1] + Vector3.Distance(prev, p);
				prev = p;
			}
		return len;
	}

	// Segment and curve parameter within it.
	void Locate(Transform[] n, float param, out int seg, out float t)
	{
		seg = 0; t = 0f;
		int segs = Segments(n);
		if (segs <= 0) return;
		float[] len = Lengths(n);
		float total = len[len.Length - 1];
		float target = Mathf.Clamp01(param) * total;
		if (total <= 0f) { t = Mathf.Clamp01(param) * segs; seg = Mathf.Min((int)t, segs - 1); t -= seg; return; }
		int i = 1;
		while (i < len.Length - 1 && len[i] < target) i++;
		float span = len[i] - len[i - 1];
		float u = (i - 1 + (span > 0f ? (target - len[i - 1]) / span : 0f)) / Steps;
		seg = Mathf.Min((int)u, segs - 1);
		t = Mathf.Clamp01(u - seg);
	}
}
