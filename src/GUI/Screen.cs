/*
 * Base for full-screen GUI pages. A page starts hidden and disabled until Show is called, and Hide
 * turns both off again; passing true marks it as a screen, so gBaseClass.Draw skips sprite
 * drawing.
 */
using BattleCity.GameObjects;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace BattleCity.GUI
{
    public class Screen : gBaseClass
    {
        protected SpriteBatch _sprBatch;

        public Screen(Game game)
            : base(game, true)
        {
            Visible = false;
            Enabled = false;
            _sprBatch = Game.Services.GetService(typeof(SpriteBatch)) as SpriteBatch;
        }

        public void Show()
        {
            Visible = true;
            Enabled = true;
        }

        public void Hide()
        {
            Visible = false;
            Enabled = false;
        }
    }
}
