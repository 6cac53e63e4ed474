/*
 * A 16-pixel tile drawn from a texture at depth 0.9, placed at a tile position that gBaseClass
 * turns into pixels. The two constructors differ only in whether the texture is passed by ref.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace BattleCity.GameObjects
{
    public class Wall : gBaseClass
    {
        public Wall(BattleCityGame game, ref Texture2D sprTexture, Vector2 sprPosition)
            : base(game,  ref sprTexture, sprPosition, game.SpriteRec16, .9f)
        { }

        public Wall(BattleCityGame game, Texture2D sprTexture, Vector2 sprPosition)
            : base(game, sprTexture, sprPosition, game.SpriteRec16, .9f)
        { }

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
