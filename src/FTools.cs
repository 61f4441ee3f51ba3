using UnityEngine;
using System.Collections;

public static class FTools
{
	/// <summary>
	/// Runs on real time from FMonoTools, ignoring the timescale; it needs an FMonoTools updating.
	/// </summary>
	public static IEnumerator FWaitForSeconds(float delay)
    {
		float timer = FMonoTools.realtimeSinceStartup + delay;
		while (FMonoTools.realtimeSinceStartup < timer)
        {
			yield return null;
		}  
	}

	public static IEnumerator FWaitForSecondsRegular(float delay)
    {
		float timer = FMonoTools.time + delay;
		while (FMonoTools.time < timer)
        {
			yield return null;
		}  
	}

	// mask has bit == 1 for each layer you want in
	public static bool IsInLayerMask(GameObject obj, LayerMask mask)
    {
		// Layer 5 tests bit 1<<5 = 32 of the mask.
		return (mask.value & (1 << obj.layer)) != 0; 
	}

	public static float RoundFloat(float value, int digits)
    {
		return (float)System.Math.Round (value, digits);
	}

    private static float ClampAngle(float angle, float min, float max)
    {
        if (angle < -360F)
        {
            angle += 360F;
        }

        if (angle > 360F)
        {
            angle -= 360F;
        }

        return Mathf.Clamp(angle, min, max);
    }

    public static float NormalizeAnglePositiveOnly(float eul)
    {
        // A single wrap only: 730 becomes 370, not 10.
        if (eul > 360)
        {
            eul -= 360;
        }

        if (eul < 0)
        {
            eul += 360;
        }

        return eul;
    }

	public static float NormalizeEuler(float eul)
	{
		// Values 180..360 map into -180..0, e.g. 270 becomes -90.
		if (eul > 180)
		{
			eul -= 360;
		}

		if (eul > 360)
		{
			eul -= 360;
		}

		return eul;
	}

    public static bool IsPointInBoxOriented(Vector3 point, BoxCollider boxCollider)
    {
        // The point test ignores scale, so the box's center and size are both scaled by lossyScale.
        Bounds b = new Bounds(Vector3.Scale(boxCollider.center, boxCollider.transform.lossyScale), Vector3.Scale(boxCollider.size, boxCollider.transform.lossyScale));
        return IsPointInBoxOriented(point, b, boxCollider.transform);
    }

    public static bool IsPointInBoxOriented(Vector3 point, Bounds b, Transform tr)
    {
        // Only position and rotation are removed, matching the scaled box size above.
        point = InverseTransformPoint(tr, point);
        return b.Contains(point);
    }

    #region transform point
    /// <summary>
    /// Transform a point from local space to world space, ignoring the transform's scale.
    /// </summary>
    /// <returns>The transformed point.</returns>
    /// <param name="tr">A transform.</param>
    /// <param name="pos">Position.</param>
    public static Vector3 TransformPoint(Transform tr, Vector3 pos)
    {
        if (tr == null)
        {
            Debug.LogError("FTools. TransformPoint Transform is NULL");

            return Vector3.zero;
        }
        else
        {
            return tr.rotation * pos + tr.position;
        }
    }

    /// <summary>
    /// Transform a point from world space to local space, ignoring the transform's scale.
    /// </summary>
    /// <returns>The transformed point.</returns>
    /// <param name="tr">A transform.</param>
    /// <param name="pos">Position.</param>
    public static Vector3 InverseTransformPoint(Transform tr, Vector3 pos)
    {
        if (tr == null)
        {
            Debug.LogError("FTools. InverseTransformPoint Transform is NULL");

            return Vector3.zero;
        }
        else
        {
            return Quaternion.Inverse(tr.rotation) * (pos - tr.position);
        }
    }
    #endregion
}
