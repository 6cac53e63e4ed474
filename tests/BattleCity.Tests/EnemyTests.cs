/*
 * Exercises enemy tanks and bonuses in a running level: enemies spawning at the three top cells,
 * scoring and armour by type, shells that meet, and each of the six bonus effects, including the
 * bonus a type 5 tank drops. TakeBonus lays a bonus under the player and lets it be taken. Later
 * moves a private double timer back by some seconds, so a timed effect runs out on the next frame
 * without waiting. RingIs checks the eight cells around the base.
 */
using System.Collections.Generic;
using System.Linq;
using BattleCity.GameObjects;
using BattleCity.GUI;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace BattleCity.Tests
{
    public class EnemyTests
    {
        [Fact]
        public void EnemiesSpawnInTurnAndScoreWhenKilledATypeFourTankAfterFourHits()
        {
            using (var d = new GameDriver())
            {
                d.StartLevel();
                GameScreen level = d.Game.newGame;
                // Right after the level starts only one enemy is out; the others come in turn.
                Assert.Single(d.Enemies());
                // Index 1 of enemyList is the type of the second enemy to spawn; set before it
                // spawns, it makes that tank type 4.
                level.enemyList[1] = 4;
                List<Enemy> enemies = d.ThreeFrozenEnemies();
                Assert.Equal(new[] { new Vector2(0, 0), new Vector2(208, 0), new Vector2(384, 0) },
                    enemies.Select(e => e.SprPosition));
                // numberOfEnemies follows the tanks on the field: it drops to 2 after the first
                // kill below.
                Assert.Equal(3, level.numberOfEnemies);

                // Each enemy is a target only after its portal.
                Me player = level.player;
                // On the same cell the player collides with the enemy; at _iter 300 the enemy
                // still counts as in its portal and does not collide.
                player.SprPosition = enemies[0].SprPosition;
                Assert.True(player.IsCollideWithObject(enemies[0]));
                enemies[0]._iter = 300;
                Assert.False(player.IsCollideWithObject(enemies[0]));
                // 306 puts it past the portal again; the shot below flies left from (100, 0) onto
                // it at (0, 0).
                enemies[0]._iter = 306;

                // Type 1: one hit, 100 points, one icon fewer.
                GameDriver.Fire(player, new Vector2(100, 0), Direction.Left);
                d.WaitForShells();
                Assert.Equal(100, player.Score);
                Assert.Equal(1, level.destroyedEnemies);
                Assert.Equal(2, level.numberOfEnemies);
                // The icons fall by one per kill: 20 at the start, 19 now and 18 after the next
                // kill.
                Assert.Equal(19, d.Game.Components.OfType<TankGUI>().Count());
                // The dead tank stays among the components for a while, so its removal is awaited.
                Assert.True(d.StepUntil(() => !d.Game.Components.Contains(enemies[0]), 3));

                // Type 4: three hits take a life each, the fourth kills it, counted once.
                Enemy armoured = enemies[1];
                // Each shot from (260, 0) flies left onto the tank at (208, 0).
                for (int hit = 1; hit <= 3; hit++)
                {
                    GameDriver.Fire(player, new Vector2(260, 0), Direction.Left);
                    d.WaitForShells();
                    Assert.Equal(4 - hit, armoured.Lives);
                    Assert.True(armoured.IsAlive);
                }
                GameDriver.Fire(player, new Vector2(260, 0), Direction.Left);
                d.WaitForShells();
                // The extra frames let the kill settle before the totals are read.
                d.Step(10);
                // 500 is 100 for the first tank plus 400 for the type 4 one.
                Assert.Equal(500, player.Score);
                Assert.Equal(2, level.destroyedEnemies);
                // DestroyedEnemiesList keeps the types in the order of the kills.
                Assert.Equal(new List<byte> { 1, 4 }, level.DestroyedEnemiesList);
                Assert.Equal(18, d.Game.Components.OfType<TankGUI>().Count());
                Assert.True(d.StepUntil(() => !d.Game.Components.Contains(armoured), 3));
                // Still 2 after removal: a dead tank is counted only once.
                Assert.Equal(2, level.destroyedEnemies);

                // Late in a level, two on the field and the 20th to come: it comes alone.
                GameDriver.Set(level, "count", 400);
                // With the private count at 400 the next frame spawns, and only one tank comes, so
                // spawnedEnemies reaches 20.
                level.numberOfEnemies = 2;
                level.spawnedEnemies = 19;
                d.Step();
                Assert.Equal(20, level.spawnedEnemies);
                Assert.Equal(3, level.numberOfEnemies);
            }
        }

        [Fact]
        public void ShellsThatMeetBothExplodeAndBothTanksMayFireAgain()
        {
            using (var d = new GameDriver())
            {
                d.StartLevel();
                List<Enemy> enemies = d.ThreeFrozenEnemies();
                Me player = d.Game.newGame.player;

                // Up and down the free right edge, towards each other.
                GameDriver.Fire(enemies[2], new Vector2(384, 200), Direction.Down);
                // The enemy at (384, 200) fires down and the player at (384, 384) fires up, so the
                // shells meet on the right edge; both _isShootNow flags clear, and Space then
                // yields exactly one new shell.
                GameDriver.Fire(player, new Vector2(384, 384), Direction.Up);
                d.WaitForShells();
                Assert.True(player.IsAlive);
                Assert.False(GameDriver.Get<bool>(player, "_isShootNow"));
                Assert.False(GameDriver.Get<bool>(enemies[2], "_isShootNow"));
                d.Hold(Keys.Space);
                d.Step();
                Assert.Single(d.Game.Components.OfType<Rocket>());
            }
        }

        private static void TakeBonus(GameDriver d, int index)
        {
            // The texture bonus_{index + 1} with index gives Type index + 1; laid on the player's
            // cell, the bonus is taken on the next frame and leaves the components.
            var bonus = new Bonus(d.Game, d.Game.Content.Load<Texture2D>("Bonus/bonus_" + (index + 1)), index);
            d.Game.Components.Add(bonus);
            bonus.SprPosition = d.Game.newGame.player.SprPosition;
            d.Step();
            Assert.DoesNotContain(bonus, d.Game.Components);
        }

        private static void Later(object target, string timer, double seconds)
        {
            // Subtracting the seconds from the timer's value makes the effect look that much
            // older, so it runs out on the next frame.
            GameDriver.Set(target, timer, GameDriver.Get<double>(target, timer) - seconds);
        }

        /// <summary>
        /// The row above the base at (192, 384) and a column on each side of it, in 16-pixel cells.
        /// </summary>
        private static readonly Vector2[] RingCells = {
            new Vector2(176, 368), new Vector2(192, 368), new Vector2(208, 368), new Vector2(224, 368),
            new Vector2(176, 384), new Vector2(224, 384), new Vector2(176, 400), new Vector2(224, 400) };

        private static bool RingIs<T>(GameDriver d) where T : gBaseClass
        {
            // True only if each ring cell holds exactly one object of type T.
            return RingCells.All(c => d.Game.Components.OfType<T>().Count(o => o.SprPosition == c) == 1);
        }

        [Fact]
        public void EachBonusDoesItsWorkAndABonusTankDropsOne()
        {
            using (var d = new GameDriver())
            {
                d.StartLevel();
                // The second tank to spawn becomes type 5, the one that drops a bonus at the end
                // of the test.
                d.Game.newGame.enemyList[1] = 5;
                List<Enemy> enemies = d.ThreeFrozenEnemies();
                Me player = d.Game.newGame.player;

                // 1: an extra life.
                TakeBonus(d, 0);
                // The player starts with 2 lives, so the extra life gives 3.
                Assert.Equal(3, player.Lives);

                // 2: the enemies freeze, and thaw 20 s later.
                enemies.ForEach(e => e.UnFreeze());
                // ThreeFrozenEnemies froze them, so they are thawed first; bonus 2 is then seen to
                // freeze them, and they are frozen again afterwards.
                TakeBonus(d, 1);
                Assert.All(enemies, e => Assert.True(GameDriver.Get<bool>(e, "_isFreezed")));
                Later(player, "_freezeTime", 20);
                d.Step();
                Assert.All(enemies, e => Assert.False(GameDriver.Get<bool>(e, "_isFreezed")));
                enemies.ForEach(e => e.Freeze());

                // 3: invulnerability for 3 s.
                player._isGod = false;
                // With _isGod cleared just before, the bonus is seen to set it.
                TakeBonus(d, 2);
                Assert.True(player._isGod);
                Later(player, "_godModeTime", 3);
                d.Step();
                Assert.False(player._isGod);

                // 5: stars - fast shells, several shells, super shells that break stone.
                TakeBonus(d, 4);
                // Each star raises the level by one: the first doubles ShootSpeed to 16, the
                // second lets two shells fly at once, and the third breaks a stone up the right
                // edge.
                Assert.Equal(16f, GameDriver.Get<float>(player, "ShootSpeed"));
                TakeBonus(d, 4);
                GameDriver.Fire(player, new Vector2(0, 384), Direction.Down);
                GameDriver.Fire(player, new Vector2(0, 384), Direction.Down);
                Assert.Equal(2, d.Game.Components.OfType<Rocket>().Count());
                d.WaitForShells();
                TakeBonus(d, 4);
                int stones = d.Game.Components.OfType<Stone>().Count();
                GameDriver.Fire(player, new Vector2(384, 384), Direction.Up);
                d.WaitForShells();
                Assert.Equal(stones - 1, d.Game.Components.OfType<Stone>().Count());

                // 6: the bricks around the base turn to stone, and back 20 s later.
                player.SprPosition = new Vector2(128, 384);
                // Back at its start cell the tank stands clear of the ring.
                Assert.True(RingIs<Wall>(d));
                TakeBonus(d, 5);
                Assert.True(RingIs<Stone>(d));
                // While the effect lasts no brick is left anywhere on the field.
                Assert.False(d.Game.Components.OfType<Wall>().Any());
                Later(player, "_stoneBaseTime", 20);
                d.Step();
                Assert.True(RingIs<Wall>(d));
                // Back to bricks, the stone count equals the count before the bonus, so the ring's
                // stones are all gone again.
                Assert.Equal(stones - 1, d.Game.Components.OfType<Stone>().Count());

                // 4: every enemy on the field is destroyed and scores; the bonus tank among them
                // leaves a bonus at a free place, and driving over it takes it.
                TakeBonus(d, 3);
                // One more frame after pickup lets the destruction run before the checks.
                d.Step();
                Assert.All(enemies, e => Assert.False(e.IsAlive));
                Assert.Equal(3, d.Game.newGame.destroyedEnemies);
                Assert.Equal(100 + 100 + 300, player.Score);
                // Exactly one bonus is on the field, the one the type 5 tank leaves.
                Bonus dropped = d.Game.Components.OfType<Bonus>().Single();
                Assert.InRange(dropped.Type, 1, 6);
                player.SprPosition = dropped.SprPosition;
                d.Step();
                Assert.Empty(d.Game.Components.OfType<Bonus>());
            }
        }

        [Fact]
        public void BonusesOfAllSixKindsDrop()
        {
            using (var d = new GameDriver())
            {
                // Over 100 calls every one of the six kinds is expected to appear at least once.
                for (int i = 0; i < 100; i++)
                    d.Game.newGame.AddBonuses();
                List<Bonus> bonuses = d.Game.Components.OfType<Bonus>().ToList();
                Assert.Equal(new byte[] { 1, 2, 3, 4, 5, 6 }, bonuses.Select(b => b.Type).Distinct().OrderBy(t => t));
            }
        }
    }
}
