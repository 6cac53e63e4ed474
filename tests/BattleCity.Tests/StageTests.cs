/*
 * Checks what follows a level. A cleared stage shows the results screen and then the next stage. A
 * lost base goes through the results and the game-over screen to the menu, and from there to a
 * fresh game. Clearing stage 2 shows the finish screen. ShownFor times screens in real seconds,
 * ClearStage ends a stage without shells, and Cells counts a symbol in the first 26 lines of a
 * level file.
 */
using System.Diagnostics;
using System.IO;
using System.Linq;
using BattleCity.GameObjects;
using BattleCity.GUI;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace BattleCity.Tests
{
    public class StageTests
    {
        /// <summary>
        /// Holds every enemy still and kills each one once it is past its portal, as a shell
        /// would, until the stage's 20 are destroyed.
        /// </summary>
        private static void ClearStage(GameDriver d)
        {
            // The condition runs once a frame, so tanks that spawn later are also frozen and
            // killed.
            GameScreen stage = d.Game.newGame;
            Assert.True(d.StepUntil(() =>
            {
                foreach (Enemy e in d.Enemies())
                {
                    e.Freeze();
                    // A tank inside its portal is not yet a target, so it is killed only once past
                    // it.
                    if (e._iter > 305)
                        e.Kill();
                }
                return stage.destroyedEnemies == 20;
            }, 60));
        }

        /// <summary>Steps until the screen hides and tells how long it was shown.</summary>
        private static double ShownFor(GameDriver d, Screen screen)
        {
            Assert.True(screen.Visible);
            var clock = Stopwatch.StartNew();
            Assert.True(d.StepUntil(() => !screen.Visible, 10));
            return clock.Elapsed.TotalSeconds;
        }

        private static int Cells(int level, char c)
        {
            return File.ReadAllLines("Content/Levels/" + level + ".txt").Take(26).Sum(r => r.Count(x => x == c));
        }

        [Fact]
        public void AClearedStageShowsItsResultsThenTheNextStageStarts()
        {
            using (var d = new GameDriver())
            {
                // hi is the results screen; its private fields carry the stage number, the score
                // and the kills of each type.
                var hi = GameDriver.Get<HiScoreScreen>(d.Game, "hi");
                d.StartLevel();
                GameScreen stage1 = d.Game.newGame;
                ClearStage(d);
                d.Step();
                Assert.True(hi.Visible);
                Assert.False(stage1.Visible);
                Assert.Equal((byte)1, GameDriver.Get<byte>(hi, "_LevelNumber"));
                int score = stage1.player.Score;
                Assert.True(score > 0);
                Assert.Equal(score, GameDriver.Get<int>(hi, "_HiScore"));
                // The results count types 1 and 5 together, and likewise 4 with 8 and 2 with 6.
                Assert.Equal(stage1.enemyList.Count(t => t == 1 || t == 5), GameDriver.Get<int>(hi, "_type1"));
                Assert.Equal(stage1.enemyList.Count(t => t == 4 || t == 8), GameDriver.Get<int>(hi, "_type4"));
                // The results stay 4.5 to 8 s; after them stage 2 has replaced newGame.
                Assert.InRange(ShownFor(d, hi), 4.5, 8);

                GameScreen stage2 = d.Game.newGame;
                Assert.NotSame(stage1, stage2);
                d.Step(2);
                Assert.True(stage2.Visible && d.Game.IsInGame);
                // Stage 2 is built from 2.txt, with one tank, one base and 20 new icons.
                Assert.Equal(Cells(2, '#'), d.Game.Components.OfType<Wall>().Count());
                Assert.Equal(Cells(2, '~'), d.Game.Components.OfType<Water>().Count());
                Assert.Single(d.Game.Components.OfType<Me>());
                Assert.Single(d.Game.Components.OfType<Base>());
                Assert.Equal(20, d.Game.Components.OfType<TankGUI>().Count());

                ClearStage(d);
                d.Step();
                Assert.Equal((byte)2, GameDriver.Get<byte>(hi, "_LevelNumber"));
                Assert.Equal(stage2.enemyList.Count(t => t == 2 || t == 6), GameDriver.Get<int>(hi, "_type2"));
                Assert.InRange(ShownFor(d, hi), 4.5, 8);
            }
        }

        [Fact]
        public void AGameOverGoesThroughTheResultsAndTheGameOverScreenToTheMenuAndPlayStartsAfresh()
        {
            using (var d = new GameDriver())
            {
                var hi = GameDriver.Get<HiScoreScreen>(d.Game, "hi");
                var gameOver = GameDriver.Get<GameOverScreen>(d.Game, "gameOver");
                d.StartLevel(withEnemies: false);
                // Two rounds check that a game over after a fresh start goes the same way.
                for (int round = 1; round <= 2; round++)
                {
                    GameScreen stage = d.Game.newGame;
                    Me player = stage.player;
                    int bricks = Cells(1, '#');
                    Assert.Equal(bricks, d.Game.Components.OfType<Wall>().Count());
                    // A brick is disposed and the score set to 300, so the next round shows a full
                    // map and a score of 0.
                    d.Game.Components.OfType<Wall>().First().Dispose();
                    player.Score = 300;

                    // Killing the base starts the game-over splash, whose GSplashPos moves up
                    // within five frames.
                    stage.baseObj.Kill();
                    float y = GameDriver.Get<Vector2>(stage, "GSplashPos").Y;
                    d.Step(5);
                    Assert.True(GameDriver.Get<Vector2>(stage, "GSplashPos").Y < y);
                    Assert.True(d.StepUntil(() => hi.Visible, 10));
                    Assert.InRange(ShownFor(d, hi), 4.5, 8);
                    Assert.InRange(ShownFor(d, gameOver), 2.5, 6);
                    Assert.True(d.Game.menu.Visible);

                    d.Press(Keys.Enter);
                    d.Press(Keys.Space);
                    // The new game spawns no enemies, as with StartLevel(withEnemies: false).
                    d.Game.newGame.spawnedEnemies = 20;
                    Assert.True(d.StepUntil(() => d.Game.newGame.player != null));
                    Assert.NotSame(stage, d.Game.newGame);
                    Assert.True(d.Game.newGame.Visible);
                    Assert.Equal(0, d.Game.newGame.player.Score);
                    Assert.Single(d.Game.Components.OfType<Me>());
                    Assert.Equal(new Vector2(128, 384), d.Game.newGame.player.SprPosition);
                }
            }
        }

        [Fact]
        public void ClearingTheLastStageShowsTheFinishScreen()
        {
            using (var d = new GameDriver())
            {
                // levelNumber at 2 starts the game on stage 2; clearing it leads to the finish
                // screen rather than a further stage.
                GameDriver.Set(d.Game, "levelNumber", (byte)2);
                d.StartLevel();
                ClearStage(d);
                d.Step();
                ShownFor(d, GameDriver.Get<HiScoreScreen>(d.Game, "hi"));
                Assert.True(GameDriver.Get<Screen>(d.Game, "finishScreen").Visible);
                Assert.False(d.Game.newGame.Visible);
            }
        }
    }
}
