/*
 * Shows a full-screen background image and counts game time from the last time the screen was
 * enabled or disabled. Once three seconds have built up, it raises TimeExpired on every update
 * until the next enable change sets the count back to zero.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace BattleCity.GUI
{
    public class GameOverScreen : Screen
    {
        private Texture2D _background;
        /// <summary>
        /// Seconds before TimeExpired starts firing. It is compared against _time, which sums
        /// ElapsedGameTime each update.
        /// </summary>
        private int expirationTime = 3;
        private double _time = 0;
        public double GoShowTime
        {
            get { return _goShowTime; }
            set { _goShowTime = value; }
        }
        private double _goShowTime;

        public event EventHandler TimeExpired;

        public GameOverScreen(Game game, Texture2D back)
            : base(game)
        {
            _sprBatch = (SpriteBatch)Game.Services.GetService(typeof(SpriteBatch));
            _background = back;
        }

        /// <summary>
        /// Each showing starts the three seconds anew.
        /// </summary>
        protected override void OnEnabledChanged(object sender, EventArgs args)
        {
            _time = 0;
            base.OnEnabledChanged(sender, args);
        }

        public override void Update(GameTime gameTime)
        {
            _time += gameTime.ElapsedGameTime.TotalSeconds;
            // Nothing stops the event once the threshold is passed, so handlers are called again
            // on every later update until _time is reset.
            if (_time >= expirationTime)
                if (TimeExpired != null)
                    TimeExpired(this, new EventArgs());

            base.Update(gameTime);
        }

        public override void Draw(GameTime gameTime)
        {
            // Draws into the shared batch without calling Begin or End, so a batch must already be
            // open when Draw runs.
            _sprBatch.Draw(_background, new Vector2(0, 0), null, Color.White, 0, 
                           new Vector2(0, 0), 1, SpriteEffects.None, .2f);
            

            base.Draw(gameTime);
        }
    }
}
