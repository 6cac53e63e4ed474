/*
 * Static grass tile. The constructor passes game.SpriteRec16 and a fixed 0.6f to the base
 * constructor, and Initialize and Update do nothing beyond calling the base.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace BattleCity.GameObjects
{
    public class Grass : gBaseClass
    {
        #region [Конструктор]

        public Grass(BattleCityGame game, ref Texture2D sprTexture, Vector2 sprPosition)
            : base(game, ref sprTexture, sprPosition, game.SpriteRec16, 0.6f)
        { }

        #endregion

        #region [Методы]

        public override void Initialize()
        {
            base.Initialize();
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
        }

        #endregion
    }
}
