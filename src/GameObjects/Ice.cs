/*
 * Ice tile with no behaviour of its own. It hands its texture and position to gBaseClass with the
 * game's SpriteRec16 rectangle at layer depth .9f. Initialize and Update only call the base.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace BattleCity.GameObjects
{
    public class Ice : gBaseClass
    {
        public Ice(BattleCityGame game, ref Texture2D sprTexture, Vector2 sprPosition)
            : base(game, ref sprTexture, sprPosition, game.SpriteRec16, .9f)
        {
        }

        public override void Initialize()
        {
            base.Initialize();
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
        }
    }
}
