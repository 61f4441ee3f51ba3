/*
 * Solves projectile arcs under Physics.gravity. ComputeToss finds the flight times and launch
 * directions that reach a point at a fixed speed, and ComputeBallistic follows a given direction
 * back to its start height. Both test for obstacles with two linecasts through the point where the
 * arc's launch and arrival tangents meet, while the smaller helpers model impulses, per-step drag
 * and lead aiming.
 */
using UnityEngine;

public class BallisticsUtils {
    public struct BallisticInfo {
        public bool lineCastHit;
        public float timeOfFlight;
        public Vector3 apex;
        public Vector3 landPoint;
    }

    public struct TossInfo {
        public bool outOfRange;
        public bool lineCastHit;
        public float shortestFlyTime;
        public float longestFlyTime;
        public Vector3 shortestPathDir;
        public Vector3 longestPathDir;
    }

    public static TossInfo ComputeToss(Vector3 start, Vector3 end, float Sm, bool rayCheck, bool outOfRangeCheck, LayerMask targetLayerMask) {
        TossInfo ret = new TossInfo();

        float t1, t2;
        Vector3 g = Physics.gravity;
        float gSqrMag = g.sqrMagnitude;

        Vector3 dist = end - start;
        float distSqrMag = dist.sqrMagnitude;

        float dotPD, a, root;

        float Sm2 = Sm * Sm;

        dotPD = Vector3.Dot(g, dist);

        // Reaching dist at speed Sm in time t gives |g|²t⁴/4 − a·t² + |dist|² = 0, a quadratic in
        // t² with a = g·dist + Sm².
        a = dotPD + Sm2;
        root = a * a - gSqrMag * distSqrMag;

        if (root < 0) { // no solution
            if (outOfRangeCheck) {
                ret.shortestPathDir = dist;
                ret.longestPathDir = dist;
                ret.outOfRange = true;

                return ret; // target is beyond max range
            } else {
                // Clamping to zero collapses both solutions into the single time 2√(a / 2|g|²).
                root = 0;
            }
        }

        float denom = 2 * gSqrMag;
        float rsqrt = Mathf.Sqrt(root);

        // Since t² = 2(a ± √root)/|g|², the + root gives the longer, higher lob and the − root the
        // flatter shot.
        t1 = 2 * Mathf.Sqrt(((a + rsqrt) / denom));
        t2 = 2 * Mathf.Sqrt(((a - rsqrt) / denom));

        if (root == 0) {
            if (t2 < 0) {
                t2 = t1;
            } else if (t1 < 0) {
                t1 = t2;
            }
        } 

        ret.shortestFlyTime = Mathf.Min(t1, t2);
        ret.longestFlyTime = Mathf.Max(t1, t2);
        // Launch velocity is (dist − g·t²/2)/t, and dividing by Sm scales it to a unit direction.
        ret.shortestPathDir = (2 * dist - g * (ret.shortestFlyTime * ret.shortestFlyTime)) / (2 * Sm * ret.shortestFlyTime);
        ret.longestPathDir = (2 * dist - g * (ret.longestFlyTime * ret.longestFlyTime)) / (2 * Sm * ret.longestFlyTime);

        // start + v·t/2 is where the launch and arrival tangents cross, and only the shortest path
        // is tested.
        Vector3 peak = (start + (2 * dist - g * (ret.shortestFlyTime * ret.shortestFlyTime)) * 0.25f);

        // The inverted mask keeps colliders on target layers from counting as obstructions.
        if (rayCheck && (Physics.Linecast(start, peak, ~targetLayerMask.value) || Physics.Linecast(peak, end, ~targetLayerMask.value))) {
            ret.lineCastHit = true;
        } else {
            ret.lineCastHit = false;
        }

        return ret;
    }

    public static BallisticInfo ComputeBallistic(Vector3 start, Vector3 dir, float Sm, bool rayCheck, LayerMask targetLayerMask) {
        BallisticInfo ret = new BallisticInfo();

        Vector3 g = Physics.gravity;
        Vector3 VxVy = dir * Sm;

        // The arc returns to start height after −2·vy/gy, so vy 10 with gy −9.81 gives about 2.04
        // s.
        float t = (-2 * VxVy.y) / (g.y);
        Vector3 end = start + VxVy * t + 0.5f * t * t * g;

        ret.apex = start + (2 * (end - start) - g * (t * t)) * 0.25f;

        RaycastHit hit;

        // When the first linecast hits, the second is skipped, so hit holds the first obstacle
        // along the tangent path.
        if (rayCheck && (Physics.Linecast(start, ret.apex, out hit, ~targetLayerMask.value) || Physics.Linecast(ret.apex, end, out hit, ~targetLayerMask.value))) {
            ret.lineCastHit = true;
            ret.landPoint = hit.point;
        } else {
            ret.lineCastHit = false;
            ret.landPoint = end;
        }

        return ret;
    }

    public static Vector3 InstantVelocity(Vector3 force, float mass, float deltaTime) {
        return force * deltaTime / mass;
    }

    public static float InstantVelocity(float force, float mass, float deltaTime) {
        return force * deltaTime / mass;
    }

    public static Vector3 BulletVelocity(Vector3 startVelocity, Vector3 gravity, float drag, float deltaTime, float time) {
        // Drag multiplies velocity once per deltaTime step, so drag 0.98, deltaTime 0.02 and time
        // 1 give 50 steps and a factor near 0.364.
        return startVelocity * Mathf.Pow(drag, time / deltaTime) + gravity * time;
    }

    public static Vector3 BulletPosition(Vector3 startPosition, Vector3 startVelocity, Vector3 gravity, float drag, float deltaTime, float time) {
        // The velocity above integrated over time: the dragged start velocity covers deltaTime * (drag^steps - 1) / ln(drag)
        // (time itself without drag), and gravity gravity * time^2 / 2.
        float draggedTime = drag == 1f ? time : deltaTime * (Mathf.Pow(drag, time / deltaTime) - 1f) / Mathf.Log(drag);
        return startPosition + startVelocity * draggedTime + gravity * (time * time * 0.5f);
    }

    public static Vector3 InterceptDirection(Vector3 startPosition, Vector3 targetPosition, Vector3 targetVelocity, float bulletSpeed) {
        Vector3 dirToTarget = targetPosition - startPosition;
        float distanceToTarget = dirToTarget.magnitude;

        // Travel time to the target's current position is a one-step estimate: distance 100 at
        // speed 50 gives 2 s, so a velocity of (5,0,0) leads the aim by 10 units.
        float timeTravel = distanceToTarget / bulletSpeed;

        return targetPosition + targetVelocity * timeTravel - startPosition;
    }

    public static Vector3 InterceptPosition(Vector3 startPosition, Vector3 targetPosition, Vector3 targetVelocity, float bulletSpeed) {
        Vector3 dirToTarget = targetPosition - startPosition;
        float distanceToTarget = dirToTarget.magnitude;

        float timeTravel = distanceToTarget / bulletSpeed;

        return targetPosition + targetVelocity * timeTravel;
    }
}
