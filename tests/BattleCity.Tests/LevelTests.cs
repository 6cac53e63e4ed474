/*
 * Checks a level from the stage screen to play: Space starting the level, the field built from
 * Content/Levels/1.txt, driving, shooting, pausing, Escape to the menu and back, and the error for
 * a level file with a line of another length. Positions are in pixels on a 16-pixel grid, so cell
 * (8, 24) is (128, 384); the tank is 32 pixels and the field 416 pixels square.
 */
using System;
using System.IO;
using System.Linq;
using BattleCity.GameObjects;
using BattleCity.GUI;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace BattleCity.Tests
{
    public class LevelTests
    {
        /// <summary>
        /// Every object on the field is a game component, so counting components of type T counts
        /// those objects.
        /// </summary>
        private static int Count<T>(GameDriver d)
        {
            return d.Game.Components.OfType<T>().Count();
        }

        [Fact]
        public void PlayShowsTheStageScreenAndSpaceStartsTheLevel()
        {
            using (var d = new GameDriver())
            {
                d.Press(Keys.Enter);
                // cls is the stage screen shown between the menu and the level.
                var cls = GameDriver.Get<Screen>(d.Game, "cls");
                Assert.True(cls.Visible);
                Assert.False(d.Game.menu.Visible);
                Assert.Equal((byte)1, GameDriver.Get<byte>(cls, "_levelNumber"));
                // The first half of the stage screen starts above the window and slides down to 0;
                // the second ends at 208, half of 416.
                float top = GameDriver.Get<Vector2>(cls, "_back1pos").Y;
                Assert.True(d.StepUntil(() => GameDriver.Get<Vector2>(cls, "_back1pos").Y == 0));
                Assert.True(top < 0);
                Assert.Equal(208f, GameDriver.Get<Vector2>(cls, "_back2pos").Y);

                d.Press(Keys.Space);
                // One more frame after Space for the swap from stage screen to level.
                d.Step();
                Assert.False(cls.Visible);
                Assert.True(d.Game.newGame.Visible && d.Game.IsInGame);
            }
        }

        [Fact]
        public void TheFieldHoldsWhatTheLevelFileSays()
        {
            using (var d = new GameDriver())
            {
                d.StartLevel(withEnemies: false);
                // The first 26 lines of the file are the map; each symbol is one 16-pixel cell and
                // one component.
                string[] map = File.ReadAllLines("Content/Levels/1.txt").Take(26).ToArray();
                Func<char, int> cells = c => map.Sum(row => row.Count(x => x == c));

                Assert.Equal(cells('#'), Count<Wall>(d));
                Assert.Equal(cells('@'), Count<Stone>(d));
                Assert.Equal(cells('~'), Count<Water>(d));
                Assert.Equal(cells('G'), Count<Grass>(d));
                Assert.Equal(cells('$'), Count<Ice>(d));
                Assert.Equal(1, Count<Base>(d));
                Assert.Equal(1, Count<Me>(d));
                // The player and the base sit at cells (8, 24) and (12, 24).
                Assert.Equal(new Vector2(8 * 16, 24 * 16), d.Game.newGame.player.SprPosition);
                Assert.Equal(new Vector2(12 * 16, 24 * 16), d.Game.newGame.baseObj.SprPosition);
                // One icon and one enemyList entry for each of the 20 enemies to come, though none
                // spawns here.
                Assert.Equal(20, Count<TankGUI>(d));
                Assert.Equal(20, d.Game.newGame.enemyList.Count);
            }
        }

        [Fact]
        public void TheTankDrivesStopsFlushAtABrickAndStaysInTheField()
        {
            using (var d = new GameDriver())
            {
                d.StartLevel(withEnemies: false);
                d.WaitForPlayer();
                Me player = d.Game.newGame.player;

                // Bricks stand on row 22 straight above the start cell.
                d.Hold(Keys.Up);
                // From (128, 384) the tank drives up and stops with its top between 366 and 368,
                // just under the bottom edge of row 22 at 368.
                d.Step(30);
                Assert.Equal(128f, player.SprPosition.X);
                Assert.InRange(player.SprPosition.Y, 22 * 16 + 14, 23 * 16);

                // One direction a frame: Down wins over Left while both are held.
                float y = player.SprPosition.Y;
                d.Hold(Keys.Left, Keys.Down);
                d.Step();
                Assert.Equal(128f, player.SprPosition.X);
                // Down moves the tank 4 pixels in one frame.
                Assert.Equal(y + 4, player.SprPosition.Y);

                d.Hold(Keys.Left);
                // 60 frames at 4 pixels would run 240 pixels, past the left edge, so X stops at 0;
                // 30 frames down likewise stop at 384, where the tank's bottom meets 416.
                d.Step(60);
                Assert.Equal(0f, player.SprPosition.X);
                d.Hold(Keys.Down);
                d.Step(30);
                Assert.Equal(416f - 32, player.SprPosition.Y);
            }
        }

        [Fact]
        public void ShellsBreakBricksStopAtStoneAndLeaveTheField()
        {
            using (var d = new GameDriver())
            {
                d.StartLevel(withEnemies: false);
                d.WaitForPlayer();
                Me player = d.Game.newGame.player;
                int bricks = Count<Wall>(d);

                // Up at the bricks of row 22: one brick cell is gone, and so is the shell.
                d.Hold(Keys.Space);
                // A shell from the start cell flies up into row 22: one brick cell is gone, and
                // the shell with it.
                d.Step();
                Assert.Equal(1, Count<Rocket>(d));
                d.Hold();
                Assert.True(d.StepUntil(() => Count<Rocket>(d) == 0, 2));
                Assert.Equal(bricks - 1, Count<Wall>(d));

                // Up the right edge at the stone of row 11: one shell at a time, and a plain shell
                // leaves the stone standing.
                int stones = Count<Stone>(d);
                // The stone count is taken before the tank moves to the right edge.
                player.SprPosition = new Vector2(384, 384);
                d.Hold(Keys.Space);
                // With Space held, no second shell appears while the first is out.
                for (int i = 0; i < 5; i++)
                {
                    d.Step();
                    Assert.Equal(1, Count<Rocket>(d));
                }
                d.Hold();
                Assert.True(d.StepUntil(() => Count<Rocket>(d) == 0, 2));
                // Neither count changes: the plain shell from the right edge hit only stone.
                Assert.Equal(stones, Count<Stone>(d));
                Assert.Equal(bricks - 1, Count<Wall>(d));

                // Down from the bottom row: the shell leaves the field and is gone.
                player.SprPosition = new Vector2(0, 384);
                // Down turns the tank to face out of the field before Space fires; by the next
                // frame the shell has left.
                d.Press(Keys.Down);
                d.Press(Keys.Space);
                d.Step();
                Assert.Equal(0, Count<Rocket>(d));
            }
        }

        [Fact]
        public void PStopsEverythingAndPAgainResumes()
        {
            using (var d = new GameDriver())
            {
                d.StartLevel(withEnemies: false);
                d.WaitForPlayer();
                Me player = d.Game.newGame.player;

                d.Press(Keys.P);
                // While the private isPaused is set, held Left moves nothing.
                Assert.True(GameDriver.Get<bool>(d.Game, "isPaused"));
                d.Hold(Keys.Left);
                d.Step(5);
                Assert.Equal(128f, player.SprPosition.X);

                d.Press(Keys.P);
                Assert.False(GameDriver.Get<bool>(d.Game, "isPaused"));
                d.Hold(Keys.Left);
                d.Step(5);
                Assert.True(player.SprPosition.X < 128f);
            }
        }

        [Fact]
        public void EscapeShowsTheMenuAndPlayGoesBackIntoTheGame()
        {
            using (var d = new GameDriver())
            {
                d.StartLevel(withEnemies: false);
                Me player = d.Game.newGame.player;
                GameScreen level = d.Game.newGame;

                // Escape from a paused level.
                d.Press(Keys.P);
                // Escape from a paused level shows the menu; Enter and Space then return to the
                // same level and the same tank, not new ones.
                d.Press(Keys.Escape);
                Assert.True(d.Game.menu.Visible);
                Assert.False(level.Visible || d.Game.IsInGame);

                d.Press(Keys.Enter);
                d.Press(Keys.Space);
                Assert.Same(level, d.Game.newGame);
                Assert.Same(player, d.Game.newGame.player);
                Assert.True(level.Visible && d.Game.IsInGame);
                Assert.False(d.Game.menu.Visible);
            }
        }

        [Fact]
        public void ALevelFileWithALineOfAnotherLengthStopsWithItsMessage()
        {
            // A copy of the level files goes to a new temp folder, and index 3 of 1.txt gets an
            // extra dot, so its length differs from the lines before it.
            string dir = Path.Combine(Path.GetTempPath(), "battlecity-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(dir, "Content/Levels"));
            string[] map = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Content/Levels/1.txt"));
            map[3] = map[3] + ".";
            File.WriteAllLines(Path.Combine(dir, "Content/Levels/1.txt"), map);
            try
            {
                using (var d = new GameDriver())
                {
                    // The working directory moves to the copy only after the game is made, because
                    // the GameDriver constructor sets it to the build folder, and the level file
                    // is read only when the level starts.
                    Directory.SetCurrentDirectory(dir);
                    var e = Assert.Throws<Exception>(() => d.StartLevel());
                    Assert.Equal("The length of line 3 is different from all preceeding lines.", e.Message);
                }
            }
            finally
            {
                // The build folder is restored for later tests, which read Content from the
                // working directory, and the copy is deleted.
                Directory.SetCurrentDirectory(AppContext.BaseDirectory);
                Directory.Delete(dir, true);
            }
        }
    }
}
