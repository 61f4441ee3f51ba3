using System;
using UnityEngine;

/// <summary>
/// Double-precision 3D vector, so long trajectory walks do not gather float error.
/// </summary>
public struct Vector3d {

	public double x;
	public double y;
	public double z;

	public Vector3d (double x, double y, double z) {
		this.x = x;
		this.y = y;
		this.z = z;
	}

	public double magnitude {
		get { return Math.Sqrt(x*x + y*y + z*z); }
	}

	/// <summary>
	/// As Vector3.normalized, a vector too short to normalize gives zero.
	/// </summary>
	public Vector3d normalized {
		get {
			double m = magnitude;
			if (m > 1E-05) {
				return this / m;
			}
			return new Vector3d(0, 0, 0);
		}
	}

	public Vector3 ToVector3 () {
		return new Vector3((float)x, (float)y, (float)z);
	}

	public static implicit operator Vector3d (Vector3 v) {
		return new Vector3d(v.x, v.y, v.z);
	}

	public static Vector3d operator + (Vector3d a, Vector3d b) {
		return new Vector3d(a.x + b.x, a.y + b.y, a.z + b.z);
	}

	public static Vector3d operator - (Vector3d a, Vector3d b) {
		return new Vector3d(a.x - b.x, a.y - b.y, a.z - b.z);
	}

	public static Vector3d operator * (Vector3d a, double d) {
		return new Vector3d(a.x * d, a.y * d, a.z * d);
	}

	public static Vector3d operator / (Vector3d a, double d) {
		return new Vector3d(a.x / d, a.y / d, a.z / d);
	}
}
