using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The rules of the game's own types that jobs rest on.</summary>
    public class OwnTypesTests : TestBase
    {
        [Fact]
        public void Vector3dStepsATrajectoryAsTrajectoryDrawerDoes()
        {
            Vector3d position = new Vector3(0, 1, 0);
            Vector3d velocity = new Vector3d(3, 4, 0);
            double dt = 0.5;
            position = position + velocity * dt;
            velocity = velocity + (Vector3d)new Vector3(0, -10, 0) * dt;
            Assert.Equal(new Vector3(1.5f, 3f, 0f), position.ToVector3());
            Assert.Equal(new Vector3(3f, -1f, 0f), velocity.ToVector3());
            Assert.Equal(5.0, new Vector3d(3, 4, 0).magnitude, 10);
            Assert.Equal(new Vector3(0.6f, 0.8f, 0f), new Vector3d(3, 4, 0).normalized.ToVector3());
            Assert.Equal(Vector3.zero, new Vector3d(0, 0, 1e-7).normalized.ToVector3());
            Assert.Equal(new Vector3(1f, 1f, 1f), ((new Vector3d(4, 4, 4) - new Vector3d(2, 2, 2)) / 2.0).ToVector3());
        }

        [Fact]
        public void NewsSavedByFGameDBAreReadBackByTheNextOne()
        {
            var db = new GameObject("DB").AddComponent<FGameDB>();
            db.newsList.Clear();
            db.newsList.Add(new FNews(FNewsType.Text, "Castle opens", "Body", 7, 2, "http://img/1.png", FNewsLinkType.Store,
                "http://store/1", "", "golf", "1.2", "Go", "/tmp/NI_7"));
            db.SaveNews();
            Object.DestroyImmediate(db.gameObject);

            var next = new GameObject("DB2").AddComponent<FGameDB>();
            FNews n = Assert.Single(next.newsList);
            Assert.Equal(("Castle opens", "Body", 7, 2, "http://img/1.png", FNewsLinkType.Store, "http://store/1"),
                (n.title, n.mainContent.Trim(), n.id, n.order, n.imageUrl, n.linkType, n.externalUrl));
            Assert.Equal(("golf", "1.2", "Go", "/tmp/NI_7"), (n.gameMode, n.vehicle, n.buttonText, n.localImagePath));
        }
    }
}
