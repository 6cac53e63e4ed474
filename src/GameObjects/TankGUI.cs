/*
 * A gBaseClass sprite that carries a byte TankNumber fixed at construction; Initialize and Update
 * only forward to the base class, and the constructor always passes it 0.9 rather than taking that
 * value from callers.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace BattleCity.GameObjects
{
    public class TankGUI : gBaseClass
    {
        /// <summary>
        /// The number can be read outside the class, but only the constructor sets it.
        /// </summary>
        public byte TankNumber { get; private set; }
        public TankGUI(Game game, ref Texture2D _sprTexture, Vector2 _sprPosition, Rectangle _sprRectangle, byte number)
            : base(game, ref _sprTexture, _sprPosition, _sprRectangle, 0.9f)
        {
            TankNumber = number;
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
