/*
 * Drives a real level through GameDriver to check how the player's tank and the base die. An enemy
 * shell kills an unprotected tank, which comes back at its start cell invulnerable and without its
 * star upgrades, until with no life left the level raises GameOver. A shell that breaks through to
 * the base also ends the level. Each test subscribes to GameScreen.GameOver before the fatal shot,
 * because the event comes frames later and is only awaited with StepUntil.
 */
using System.Collections.Generic;
using System.Diagnostics;
using BattleCity.GameObjects;
using Microsoft.Xna.Framework;
using Xunit;

namespace BattleCity.Tests
{
    public class DeathTests
    {
        [Fact]
        public void AnEnemyShellKillsTheTankWhichRespawnsWithoutUpgradesUntilNoLifeIsLeft()
        {
            using (var d = new GameDriver())
            {
                d.StartLevel();
                List<Enemy> enemies = d.ThreeFrozenEnemies();
                Me player = d.Game.newGame.player;
                bool gameOver = false;
                d.Game.newGame.GameOver += (s, e) => gameOver = true;

                // Setting Skill to 1, 2 and 3, with a frame after each, grants the three star
                // levels one by one; after the third, ShootSpeed reads 16, twice the 8 found after
                // the respawn.
                for (byte stars = 1; stars <= 3; stars++)
                {
                    player.Skill = stars;
                    d.Step();
                }
                Assert.Equal(16f, GameDriver.Get<float>(player, "ShootSpeed"));
                // The tank is still invulnerable after its portal, so the shot only kills once
                // _isGod is cleared; the enemy fires down from (0, 300) onto the tank at (0, 384).
                player._isGod = false;
                player.SprPosition = new Vector2(0, 384);
                GameDriver.Fire(enemies[0], new Vector2(0, 300), Direction.Down);
                d.WaitForShells();
                Assert.False(player.IsAlive);
                // Lives drops from 2 to 1 on the hit, so a life remains and the tank respawns.
                Assert.Equal(1, player.Lives);

                // The respawn waits on real time, not on a number of frames, so a wall clock
                // bounds it between 0.8 and 3 s.
                var clock = Stopwatch.StartNew();
                Assert.True(d.StepUntil(() => player.IsAlive, 3));
                Assert.InRange(clock.Elapsed.TotalSeconds, 0.8, 3);
                Assert.Equal(new Vector2(128, 384), player.SprPosition);
                Assert.True(player._isGod);
                Assert.Equal(0, player.Skill);
                Assert.Equal(8f, GameDriver.Get<float>(player, "ShootSpeed"));
                Assert.False(GameDriver.Get<bool>(player, "_isMultiShoot"));
                Assert.False(GameDriver.Get<bool>(player, "_isSuper"));

                // Invulnerable: the shell explodes, the tank lives on.
                player.SprPosition = new Vector2(0, 384);
                GameDriver.Fire(enemies[0], new Vector2(0, 300), Direction.Down);
                d.WaitForShells();
                Assert.True(player.IsAlive);
                Assert.Equal(1, player.Lives);

                // No life left: the level ends in GameOver.
                player.Lives = 0;
                player._isGod = false;
                // With Lives at 0 this is the last tank: it dies, stays dead and the level counts
                // down to GameOver.
                GameDriver.Fire(enemies[0], new Vector2(0, 300), Direction.Down);
                d.WaitForShells();
                Assert.False(player.IsAlive);
                Assert.True(d.StepUntil(() => gameOver, 10));
                Assert.False(player.IsAlive);
            }
        }

        [Fact]
        public void AShellOnTheBaseEndsTheLevelInGameOver()
        {
            using (var d = new GameDriver())
            {
                // Without enemies the field is the player's own: its shells are fired straight
                // down from (192, 330) onto the base below.
                d.StartLevel(withEnemies: false);
                d.WaitForPlayer();
                bool gameOver = false;
                d.Game.newGame.GameOver += (s, e) => gameOver = true;
                Me player = d.Game.newGame.player;

                // The first two shells break the two bricks above the base, the third hits it.
                for (int shot = 0; shot < 2; shot++)
                {
                    GameDriver.Fire(player, new Vector2(192, 330), Direction.Down);
                    d.WaitForShells();
                }
                Assert.True(d.Game.newGame.baseObj.IsAlive);
                GameDriver.Fire(player, new Vector2(192, 330), Direction.Down);
                d.WaitForShells();
                Assert.False(d.Game.newGame.baseObj.IsAlive);
                Assert.True(d.StepUntil(() => gameOver, 10));
                // The lost base alone ends the level, though the player's tank is alive.
                Assert.True(player.IsAlive);
            }
        }
    }
}
