using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using BattleCity.GameObjects;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BattleCity.Tests
{
    /// <summary>
    /// Hosts the real game in-process: one frame a step, the keyboard held through MonoGame's
    /// internal Keyboard.SetKeys, private state read by reflection.
    /// </summary>
    public sealed class GameDriver : IDisposable
    {
        private static readonly MethodInfo SetKeys =
            typeof(Keyboard).GetMethod("SetKeys", BindingFlags.Static | BindingFlags.NonPublic);

        public readonly BattleCityGame Game;

        public GameDriver()
        {
            // The game reads Content/Levels relative to the working directory.
            Directory.SetCurrentDirectory(AppContext.BaseDirectory);
            Hold();
            // A disposed game shuts OpenAL down for the whole process; the next one needs it back.
            typeof(SoundEffect).Assembly.GetType("Microsoft.Xna.Framework.Audio.OpenALSoundController")
                .GetMethod("EnsureInitialized").Invoke(null, null);
            Game = new BattleCityGame();
            Game.RunOneFrame();
        }

        public void Hold(params Keys[] keys)
        {
            SetKeys.Invoke(null, new object[] { new List<Keys>(keys) });
        }

        public void Step(int frames = 1)
        {
            for (int i = 0; i < frames; i++)
                Game.RunOneFrame();
        }

        /// <summary>
        /// Steps frames until the condition holds or the deadline passes; the rules of 1-5 s need
        /// real time.
        /// </summary>
        public bool StepUntil(Func<bool> condition, double seconds = 10)
        {
            var clock = Stopwatch.StartNew();
            while (!condition())
            {
                if (clock.Elapsed.TotalSeconds > seconds)
                    return false;
                Game.RunOneFrame();
            }
            return true;
        }

        /// <summary>Holds the keys for one frame, then lets them go for one frame.</summary>
        public void Press(params Keys[] keys)
        {
            Hold(keys);
            Step();
            Hold();
            Step();
        }

        /// <summary>
        /// Enter on PLAY, Space on the stage screen, then steps until the level is built; without
        /// enemies the level spawns none.
        /// </summary>
        public void StartLevel(bool withEnemies = true)
        {
            Press(Keys.Enter);
            if (!withEnemies)
                Game.newGame.spawnedEnemies = 20;
            Press(Keys.Space);
            Assert.True(StepUntil(() => Game.newGame.player != null));
        }

        /// <summary>Steps until the player's tank has left its portal.</summary>
        public void WaitForPlayer()
        {
            Assert.True(StepUntil(() => Get<int>(Game.newGame.player, "_iter") > 151));
        }

        public List<Enemy> Enemies()
        {
            return Game.Components.OfType<Enemy>().ToList();
        }

        /// <summary>
        /// Lets the first three enemies spawn, stops further spawns, freezes the three and waits
        /// until they and the player have left their portals.
        /// </summary>
        public List<Enemy> ThreeFrozenEnemies()
        {
            Assert.True(StepUntil(() => Enemies().Count == 3));
            Game.newGame.spawnedEnemies = 20;
            List<Enemy> enemies = Enemies();
            enemies.ForEach(e => e.Freeze());
            Assert.True(StepUntil(() => enemies.All(e => e._iter > 305)));
            WaitForPlayer();
            return enemies;
        }

        /// <summary>Puts the tank at a place, facing a way, and has it fire once.</summary>
        public static void Fire(Tank tank, Vector2 position, Direction direction)
        {
            tank.SprPosition = position;
            Set(tank, "_dir", direction);
            typeof(Tank).GetMethod("Shoot", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(tank, null);
        }

        /// <summary>Steps until no shell is on the field.</summary>
        public void WaitForShells()
        {
            Assert.True(StepUntil(() => !Game.Components.OfType<Rocket>().Any(), 3));
            Step();
        }

        public static T Get<T>(object target, string name)
        {
            return (T)Field(target, name).GetValue(target);
        }

        public static void Set(object target, string name, object value)
        {
            Field(target, name).SetValue(target, value);
        }

        /// <summary>The named field of the object's class or of one of its bases.</summary>
        private static FieldInfo Field(object target, string name)
        {
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                if (f != null)
                    return f;
            }
            throw new MissingFieldException(target.GetType().Name, name);
        }

        public void Dispose()
        {
            Hold();
            Game.Dispose();
        }
    }
}
