/*
 * Shows the stage card between levels. Two copies of one background texture slide toward each
 * other from above and below the screen, and the text "STAGE n" is centred over them. Pressing
 * Space hides the screen and raises Hided. Update moves the backgrounds and polls the keyboard,
 * and Draw only queues sprite calls into a SpriteBatch taken from the game's services.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace BattleCity.GUI
{
    class ChangeLevelScreen : Screen
    {
        #region Declarations

        Texture2D _background;

        Vector2 _back1pos;
        Vector2 _back2pos;

        int speed = 2;

        SpriteFont _font;

        byte _levelNumber;

        int _screenSize;

        public event EventHandler Hided;
        #endregion

        public ChangeLevelScreen(Game game, 
            Texture2D back, SpriteFont font, byte lNumber)
            : base(game)
        {
            // Draw never calls Begin or End on this shared batch, so the batch must already be
            // begun whenever Draw runs.
            _sprBatch = (SpriteBatch)Game.
                Services.GetService(typeof(SpriteBatch));
            _background = back;
            _font = font;
            _levelNumber = lNumber;
            _screenSize = ((BattleCityGame)Game).GameScreenSize.Y;
            // The screen height is an int, so this is integer division. For a height of 416 the
            // upper copy starts at Y = -208 and the lower copy at Y = 416.
            _back1pos = new Vector2(0, -(_screenSize )/ 2);
            _back2pos = new Vector2(0, _screenSize );
        }

        /// <summary>
        /// Метод получения входных данных.
        /// </summary>
        void GetInput()
        {
            // Кросплатформенное решение
            KeyboardState _keyState = Keyboard.GetState();

            // Space is ignored until at least one handler is attached to Hided, so an unsubscribed
            // card cannot be dismissed.
            if ((_keyState.IsKeyDown(Keys.Space)) && (Hided != null))
            {
                Hide();
                Hided(this, new EventArgs());
            }
        }

        /// <summary>
        /// Переопределённый метод Update.
        /// </summary>
        /// <param name="gameTime">GameTime.</param>
        public override void Update(GameTime gameTime)
        {
            // Sliding stops only when the upper copy lands exactly on Y = 0. From -208 at speed 2
            // that takes 104 frames and leaves the lower copy at 416 - 208 = 208.
            if (_back1pos.Y != 0 && this.Visible) 
            {
                _back2pos.Y -= speed;
                _back1pos.Y += speed;
            }

            GetInput();
        }

        /// <summary>
        /// Переопределённый метод Draw.
        /// </summary>
        /// <param name="gameTime">GameTime</param>
        public override void Draw(GameTime gameTime)
        {
            // Both copies share layer depth 0.3 and the text uses 0.2. Which one appears on top
            // depends on the sort mode the batch was begun with.
            _sprBatch.Draw(_background, _back1pos, null, Color.White, 0f, 
                new Vector2(0, 0), 1f,
                SpriteEffects.None, 0.3f);

            _sprBatch.Draw(_background, _back2pos, null, Color.White, 0f, 
                new Vector2(0, 0), 1f,
                SpriteEffects.None, 0.3f);

            Vector2 _drawStr = new Vector2();
            _drawStr.X = ((BattleCityGame)Game).GameScreenSize.X 
                - _font.MeasureString("STAGE " + _levelNumber.ToString()).X;
            _drawStr.Y = ((BattleCityGame)Game).GameScreenSize.Y 
                - _font.MeasureString("STAGE " + _levelNumber.ToString()).Y;
            _drawStr /= 2;
            
            _sprBatch.DrawString(_font, "STAGE " + _levelNumber.ToString(),
                _drawStr, Color.Black, 0f, new Vector2(0, 0),
                1f, SpriteEffects.None, 0.2f);

            base.Draw(gameTime);
        }

    }
}
