using UnityEngine;
using System.Linq;
using System;

/// <summary>
/// Scores a hit from its distance to the board centre, measured in the Y-Z plane. Each ring holds a
/// start and end distance and a score. A context-menu command recomputes those distances from
/// marker transforms.
/// </summary>
public class DartsTarget : MonoBehaviour
        {
        public Transform center;
        public DartScoreRingInfo[] scoreAreas;

        /// <summary>
        /// Processa el score en base a la distancia relativa al centro
        /// </summary>
        public float ProcessScoreForPosition(Vector3 pos)
            {
            float wHitDist = GetRelativeDistanceBetweenTransforms(pos, center.position);
            if (Debug.isDebugBuild)
                {
                Debug.Log("DartsTarget ProcessScoreForPosition(" + pos + ")  dist from center = " + wHitDist);
                }
            // Bounds are strict, so a hit exactly on a ring edge matches neither neighbour. The
            // first matching ring in array order wins, and 0 is returned when none match.
            for (int i = 0; i < scoreAreas.Length; i++)
                {
                if ((scoreAreas[i].startDist < wHitDist) && (scoreAreas[i].endDist > wHitDist))
                    {
                    Debug.Log("Dart Target Hit " + scoreAreas[i].score + " score area");
                    return scoreAreas[i].score;
                    }
                }
            return 0f;
            }

        [Serializable]
        public class DartScoreRingInfo
            {
            public float startDist;
            public float endDist;
            public Transform startTr;
            public Transform endTr;
            public float score;
            }

        [ContextMenu("ProcessAreasFromTransforms")]
        void ProcessAreasFromTransforms()
            {
            for (int i = 0; i < scoreAreas.Length; i++)
                {
                scoreAreas[i].startDist = GetRelativeDistanceBetweenTransforms(scoreAreas[i].startTr.position, center.position);
                scoreAreas[i].endDist = GetRelativeDistanceBetweenTransforms(scoreAreas[i].endTr.position, center.position);
                }
            }

        /// <summary>
        /// X is zeroed on both points, so only Y and Z count; for example (5,3,4) against (0,0,0)
        /// gives 5.
        /// </summary>
        private float GetRelativeDistanceBetweenTransforms(Vector3 pos1, Vector3 pos2)
            {
            Vector3 wPos1 = pos1;
            wPos1.x = 0f;
            Vector3 wPos2 = pos2;
            wPos2.x = 0f;
            return (wPos2 - wPos1).magnitude;
            }
        }
