/*
 * Shows a list of menu items with a selector sprite beside the highlighted one, and a background
 * that slides in from below. The background starts just below the screen, and each Update moves
 * it, the selector and every item up by speed until the background reaches Y = 0. CurrentItem is
 * 1-based; setting it wraps around and calls SelectItem, which recolours the items and moves the
 * selector. DoItemAction runs the chosen item's action, then finishes any remaining slide at once.
 */
using System.Linq;
using BattleCity.Classes;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Collections.Generic;

namespace BattleCity.GUI
{
    public class MenuScreen : Screen
    {
        private List<MenuItem> _menu;

        private Texture2D _selector;
        private Texture2D _menuBack;

        private Vector2 _menuBackPos;
        private Vector2 _selectorPos;

        private Rectangle _menuBackR;
        
        /// <summary>
        /// 1-based index of the highlighted item; subtract 1 before indexing _menu.
        /// </summary>
        private int _currentItem;

        /// <summary>
        /// The selector is drawn this far left of and above the current item's image.
        /// </summary>
        private Vector2 selectorOffset = new Vector2(40, 4);

        public int CurrentItem
        {
            get { return _currentItem; }
            set
            {
                // Wraps around: with 3 items, 0 becomes 3 and 4 becomes 1.
                if (value < 1)
                {
                    _currentItem = _menu.Count;
                }
                else if (value > _menu.Count)
                {
                    _currentItem = 1;
                }
                else
                {
                    _currentItem = value;
                }

                SelectItem();
            }
        }

        public MenuScreen(BattleCityGame game, Texture2D selector, Texture2D menuBack, List<MenuItem> menuItems) : base(game)
        {
            _sprBatch = Game.Services.GetService(typeof(SpriteBatch)) as SpriteBatch;

            _currentItem = 1;

            _menu = menuItems;

            _selector = selector;
            // Starts beside the first item to match _currentItem = 1; an empty _menu makes this
            // index throw.
            _selectorPos = new Vector2(_menu[0].ImageVector.X - selectorOffset.X, _menu[0].ImageVector.Y - selectorOffset.Y);

            _menuBack = menuBack;
            _menuBackR = new Rectangle(0, 0, game.GameScreenSize.X, game.GameScreenSize.Y);
            // One pixel below the bottom edge, so the background begins fully off screen.
            _menuBackPos = new Vector2(0f, game.GameScreenSize.Y + 1);
        }

        public void DoItemAction()
        {
            _menu[_currentItem - 1].Action();

            // Stops only when Y is exactly 0; with speed 1 and a whole-number start, each step
            // lands on a whole number.
            while (_menuBackPos.Y != 0)
            {
                SlideScreen();
            }
        }

        readonly int speed = 1;

        public override void Update(GameTime gameTime)
        {
            if (_menuBackPos.Y != 0)
            {
                SlideScreen();
            }
        }

        public override void Draw(GameTime gameTime)
        {
            foreach (MenuItem m in _menu )
            {
                _sprBatch.Draw(m.ImageTexture, m.ImageVector, null, m.Color, 0, new Vector2(0, 0), 1f,
                               SpriteEffects.None, 0f);
            }

            _sprBatch.Draw(_selector, _selectorPos, null, Color.White, 0, new Vector2(0, 0), 1f,
                               SpriteEffects.None, 0f);

            _sprBatch.Draw(_menuBack, _menuBackPos, null, Color.White, 0, new Vector2(0, 0), 1f,
                               SpriteEffects.None, 0.1f);

            base.Draw(gameTime);
        }

        void SelectItem()
        {
            // Dims every item except the current one, then brightens the current one.
            _menu.Where((m, i) => i != (_currentItem - 1)).ToList().ForEach(m => m.Color = Color.DarkGray);
            _menu[_currentItem - 1].Color = Color.White;
            _selectorPos = new Vector2(_menu[_currentItem - 1].ImageVector.X - selectorOffset.X,
                                       _menu[_currentItem - 1].ImageVector.Y - selectorOffset.Y);
        }

        void SlideScreen()
        {
            _menuBackPos.Y -= speed;
            // Items and selector move with the background, so they keep the same offset from it.
            _selectorPos.Y -= speed;

            foreach (MenuItem m in _menu)
            {
                m.ImageVector = new Vector2(m.ImageVector.X, m.ImageVector.Y - speed);
            }
        }
    }
}
