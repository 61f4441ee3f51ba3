using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The rules of the game's own types that jobs rest on.</summary>
    public class OwnTypesTests : TestBase
    {
        [Fact]
        public void TheTrajectoryPreviewAddsGravityBeforeEachStepAndDragAfterAndDropsItsLastPoints()
        {
            Time.fixedDeltaTime = 0.5f;
            Physics.gravity = new Vector3(0, -10, 0);
            var drawer = new GameObject("Trajectory", typeof(LineRenderer), typeof(TrajectoryDrawer)).GetComponent<TrajectoryDrawer>();
            drawer.velocityMultiplier = 0.5f;
            drawer.drawedLineVerticesToRemoveAtEnd = 117;   // of its 120 points
            var origin = new GameObject("Spoon").transform;
            origin.position = new Vector3(0, 1, 0);
            drawer.DrawTrajectory(origin, 1f, 16f);   // 16 on mass 1 for one 0.5 s step: 8 up
            LineRenderer line = drawer.lineRenderer;
            Assert.Equal(new[] { new Vector3(0, 1, 0), new Vector3(0, 2.5f, 0), new Vector3(0, 0.75f, 0) },
                Enumerable.Range(0, line.vertexCount).Select(line.GetPosition));
        }
    }
}
