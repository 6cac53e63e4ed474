/*
 * Draws one supplied texture at the window's top-left corner through the game's shared
 * SpriteBatch, then lets the base Screen draw whatever it adds on top.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace BattleCity.GUI
{
    class FinishGameScreen : Screen
    {
        private Texture2D background;
        public FinishGameScreen(Game game, Texture2D back)
            : base(game)
        {
            // The batch comes from the game's services, so it must be registered there before this
            // screen is built.
            _sprBatch = (SpriteBatch)base.Game.Services.GetService(typeof(SpriteBatch));
            background = back;
        }


        public override void Draw(GameTime gameTime)
        {
            // This method never calls Begin, so the caller must have begun the shared batch.
            _sprBatch.Draw(background, new Vector2(0f, 0f), null, Color.White, 0f, new Vector2(0f, 0f), 1f, SpriteEffects.None, 0.2f);
            base.Draw(gameTime);
        }
    }
}
