/*
 * Plays darts and the knight-toss mode from the menu. Play boots and opens a level, while Throw
 * and Toss swipe and then tell the host where the dart or knight lands. Assertions read the end
 * panel's lines, the Screen text, PlayerPrefs and the state of the darts level in play. The rule
 * tests call the board scorer, the grid placer and GameController directly.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>Jobs 9 and 10 through the host's Main scene and darts and toss prefabs, then the rules they rest on.</summary>
    public class DartsTests : TestBase
    {
        /// <summary>
        /// The darts level in play; it also holds the toss mode's score, lives, target and grid.
        /// </summary>
        static DartsGameMode Mode { get { return MainController.actualDartsLevel; } }
        static DartsEndPanel End { get { return GameGUIController.instance.dartsGameEndPanel; } }

        /// <summary>Menu → mode's level select → level → Play (→ players).</summary>
        static void Play(string mode, string level, string players = null)
        {
            Boot();
            Do("click Close", "click " + mode, "click " + level, "click Play");
            if (players != null) Do("click " + players, "wait 1");
        }
        /// <summary>A dart thrown at the board's point (x y z), through the spider first if asked; with no point it hits
        /// nothing and counts as a miss once it has flown 2 s. Then the wait for the next dart.</summary>
        static void Throw(string point, bool spider = false)
        {
            // Every dart is thrown with the same downward swipe.
            Do("swipe 640 100 640 400");
            if (spider) Do("enter Spider Dart");
            // A dart that misses waits 2.2 s, past the 2 s after which it counts as a miss; either
            // way, 3 s more pass before the next throw.
            Do(point != null ? "enter Board Dart " + point : "wait 2.2", "wait 3");
        }
        /// <summary>
        /// then is the host command that says where the knight ends up, given 0.5 s after the
        /// swipe.
        /// </summary>
        static void Toss(string then) { Do("swipe 640 100 640 400", "wait 0.5", then); }
        /// <summary>
        /// Each end-panel line as "name score", in the panel's child order, which puts the higher
        /// scorer first.
        /// </summary>
        static string[] Lines() { return End.playerLinesRoot.GetComponentsInChildren<DartsPlayerLIne>().Select(l => l.playerNameDisp.text + " " + l.playerScoreDisp.text).ToArray(); }

        // ---- jobs ----

        [Fact]
        public void TwoPlayersThrowInTurnAndTheEndPanelPutsTheHigherScorerFirst()
        {
            Play("Darts", "Level1", "TwoPlayers");
            Throw("4 1.6 0", spider: true);
            Throw("4 1.6 0");
            Throw("4 1.7 0");
            // The 8 s wait lets the turn end and the end panel appear.
            Do("wait 8");
            // Player 2 has not thrown yet and shows 0.
            Assert.Equal(new[] { "Player 1 140", "Player 2 0" }, Lines());
            Assert.Contains("NextPlayer: Next player", Screen);
            Do("click NextPlayer", "wait 1");
            // The score popup now names the second player.
            Assert.Contains("ScorePopup(Clone): Player 2", Screen);
            Throw("4 1.8 0");
            Throw("4 1.6 -0.4");
            Throw(null);
            Do("wait 8");
            Assert.Equal(new[] { "Player 1 140", "Player 2 15" }, Lines());
            DartsPlayerLIne[] lines = End.playerLinesRoot.GetComponentsInChildren<DartsPlayerLIne>();
            // The top line gets the winning colour and the other line gets the base colour.
            Assert.Equal(End.winningPlayerColor, lines[0].playerNameDisp.color);
            Assert.Equal(End.basePlayerColor, lines[1].playerNameDisp.color);
            Assert.Contains("LocalBest: 140", Screen);
            // The level's best score is saved under a per-level key, DT_L1_BstSc for level 1.
            Assert.Equal(140, PlayerPrefs.GetInt("DT_L1_BstSc"));
            Assert.Contains("Retry: Retry", Screen);
            // After the last player, the panel offers Retry and no NextPlayer.
            Assert.DoesNotContain("NextPlayer", Screen);
        }

        [Fact]
        public void AWaterLandingScoresAndMovesTheTargetAMissAndADeathCostALifeAndTheLastEndsTheTurn()
        {
            Play("Toss", "Level1", "OnePlayer");
            // A fixed seed makes the target's next cell repeatable.
            Random.seed = 1;
            Toss("enter Water Galahad");
            Assert.Equal(1f, Mode.currentScore);
            Assert.Contains("GOOD LAUNCH", Screen);
            Do("wait 3");
            // A water landing moves the target to a new cell and puts the target group exactly on
            // that cell's position.
            Assert.NotEqual(Mode.tossMode_targetStartCellId, Mode.tossMode_target_cellId);
            Assert.Equal(Mode.gridController.GetPositionOfCell(Mode.tossMode_target_cellId), Mode.tossModeTargetGroup.transform.position);
            // The knight stops at (0, 0, 3), off the water: a miss that takes the lives from 3 to
            // 2 and removes the third life icon.
            Toss("stop Galahad 0 0 3");
            Do("wait 4");
            Assert.Equal(2, Mode.tossModeLifes);
            Assert.Contains("MISS", Screen);
            Assert.DoesNotContain("Life3", Screen);
            Do("wait 3");
            // Hitting a blade is a death and costs a life.
            Toss("enter Blade Galahad");
            Assert.Equal(1, Mode.tossModeLifes);
            Do("wait 3.5");
            // Losing the last life ends the turn, and the end panel shows the single point scored.
            Toss("enter Blade Galahad");
            Do("wait 9");
            Assert.Contains("[DartsEnd]", Screen);
            Assert.Contains("PlayerScore: 1", Screen);
        }

        // ---- rules ----

        [Fact]
        public void TheBoardScoresTheRingOfTheTipsDistanceFromTheBullInItsPlane()
        {
            Play("Darts", "Level1");
            DartsTarget board = Object.FindObjectOfType<DartsTarget>();
            Vector3 bull = board.center.position;
            // (up, across, score); the depth along x counts for nothing, and past the last ring scores nothing.
            foreach (var (dy, dz, score) in new[] { (0f, 0f, 50f), (0.03f, -0.03f, 50f), (0.1f, 0f, 25f), (0f, -0.2f, 10f), (0.3f, 0.3f, 5f), (0.4f, 0.4f, 0f) })
                Assert.Equal(score, board.ProcessScoreForPosition(bull + new Vector3(0.3f, dy, dz)));
        }

        [Fact]
        public void RetryStartsAgainFromTheFirstPlayerWithNoScore()
        {
            // Player 1 misses all three throws, then player 2 scores before Retry is clicked.
            Play("Darts", "Level1", "TwoPlayers");
            Throw(null);
            Throw(null);
            Throw(null);
            Do("wait 8", "click NextPlayer", "wait 1");
            Throw("4 1.6 0");
            Throw(null);
            Throw(null);
            Do("wait 8", "click Retry", "wait 1");
            Assert.Contains("ScorePopup(Clone): Player 1", Screen);
            Assert.Equal(0f, Mode.currentScore);
        }

        [Fact]
        public void ATossLevelLoadsWithTheCameraOnTheTossSpot()
        {
            Boot();
            Transform spot = GameController.instance.knightToss_CameraPosition;
            // The toss camera spot is moved first, so the camera can only match it by following
            // it.
            spot.position = new Vector3(0f, 6f, -8f);
            Do("click Close", "click Toss", "click Level1", "click Play");
            Assert.Equal(spot.position, Camera.main.transform.position);
        }

        [Fact]
        public void EachLevelKeepsItsOwnBestAndTopScore()
        {
            // Three throws that total 150 on level 1.
            Play("Darts", "Level1", "OnePlayer");
            for (int i = 0; i < 3; i++) Throw("4 1.6 0");
            Do("wait 8");
            Assert.Contains("LocalBest: 150", Screen);
            Assert.Contains("TopScore: 150", Screen);
            Do("click Menu", "click Darts", "click Level2", "click Play", "click OnePlayer", "wait 1");
            Throw("6 1.7 0");
            Throw(null);
            Throw(null);
            Do("wait 8");
            // Level 2's best and top scores come from its own 25, and level 1's 150 is kept under
            // its own key.
            Assert.Contains("LocalBest: 25", Screen);
            Assert.Contains("TopScore: 25", Screen);
            Assert.Equal(150, PlayerPrefs.GetInt("DT_L1_BstSc"));
            Assert.Equal(25, PlayerPrefs.GetInt("DT_L2_BstSc"));
        }

        [Fact]
        public void GridCellsAreNumberedRowByRowFromTheGridsCorner()
        {
            var grid = new GameObject("Grid", typeof(GridObjectPlacer)).GetComponent<GridObjectPlacer>();
            grid.transform.position = new Vector3(10f, 0f, 20f);
            // A 1.5 × 1.5 rect split into 0.5 cells gives a 3 × 3 grid.
            grid.cellSize = 0.5f;
            grid.mainGridRect = new Rect(0f, 0f, 1.5f, 1.5f);
            grid.ProcessGrid();
            for (int id = 0; id < 9; id++)
            {
                Vector3 p = grid.GetPositionOfCell(id);
                // Ids run along x first, with column id % 3 and row id / 3, each at the cell's
                // centre half a cell in: cell 5 is column 2, row 1, at (11.25, 20.75).
                Assert.Equal(10f + 0.5f * (id % 3) + 0.25f, p.x, 4);
                Assert.Equal(20f + 0.5f * (id / 3) + 0.25f, p.z, 4);
            }
        }

        [Fact]
        public void ALifeUpAppearsAfterTheLevelsSetsAndLivesStopAtSix()
        {
            Play("Toss", "Level1", "OnePlayer");
            // Three water landings clear the level's sets, after which a life-up appears.
            for (int i = 0; i < 3; i++) { Toss("enter Water Galahad"); Do("wait 3.5"); }
            GameObject lifeUp = Mode.tossMode_lifeUp_go;
            // The life-up stands on one of the level's lifeUpCells.
            Assert.Contains(Mode.lifeUpCells, c => Mode.gridController.GetPositionOfCell(c) == lifeUp.transform.position);
            Toss("enter LifeUp Galahad");
            // Landing on the life-up adds a life, taking 3 to 4.
            Assert.Equal(4, Mode.tossModeLifes);
            // Three more lives would make 7, but the count stops at 6.
            for (int i = 0; i < 3; i++) GameController.instance.AddLife();
            Do("wait 1");
            Assert.Equal(6, Mode.tossModeLifes);
            Assert.Contains("Life6", Screen);
        }
    }
}
