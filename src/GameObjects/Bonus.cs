using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace BattleCity.GameObjects
{
    /// <summary>
    /// Бонус 32x32, который появляется в случайном свободном месте поля. Type - код эффекта 1..6
    /// для Me.ApplyBonus: текстура с индексом i в списке бонусов даёт эффект i + 1.
    /// </summary>
    public class Bonus : gBaseClass
    {
        public byte Type { get; private set; }

        public Bonus(BattleCityGame game, Texture2D sprTexture, int index)
            : base(game, sprTexture, game.SpriteRec32, 0.6f)
        {
            Type = (byte)(index + 1);
        }
    }
}
