/*
 * Stone tile with no behaviour of its own, drawn with SpriteRec16 at layer depth .9f. Rockets
 * erase it only when super.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace BattleCity.GameObjects
{
    public class Stone : gBaseClass
    {
        public Stone(BattleCityGame game, ref Texture2D sprTexture, Vector2 sprPosition)
            : base(game, ref sprTexture, sprPosition, game.SpriteRec16, .9f)
        {
        }

        /// <summary>
        /// Same as the ref constructor, but the texture is passed by value to the matching
        /// gBaseClass constructor.
        /// </summary>
        public Stone(BattleCityGame game, Texture2D sprTexture, Vector2 sprPosition)
            : base(game, sprTexture, sprPosition, game.SpriteRec16, .9f)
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
