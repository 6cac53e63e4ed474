/*
 * Tallies a finished stage for display. Watch hooks a GameScreen's GameOver and LevelCompleted
 * events to PrepaireList. When either fires, PrepaireList takes the destroyed-enemy list, raises
 * the stored high score if the player beat it, and counts the kills into four kinds. It then plays
 * either the record sound or the total sound. Draw lays out the high score, stage number and
 * player score, then one row per kind with points and count, and the total kills. Like the
 * game-over screen, it raises TimeExpired on every update once five seconds have passed since it
 * was last enabled or disabled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;


namespace BattleCity.GUI
{
    public class HiScoreScreen : Screen
    {
        private SpriteFont _font;
        private Texture2D _back;

        private Texture2D _tank1;
        private Texture2D _tank2;
        private Texture2D _tank3;
        private Texture2D _tank4;
        private Texture2D _arrow;
        private Texture2D _line;

        private SoundEffect _total;
        private SoundEffect _hi;

        /// <summary>
        /// Stage number shown as "STAGE n". Set by Watch.
        /// </summary>
        private byte _LevelNumber;
        private int expirationTime = 5;

        /// <summary>
        /// Kill counts per row. Each counts two enemy codes: _type1 counts codes 1 and 5, _type2
        /// counts 2 and 6, and so on.
        /// </summary>
        private int _type1;
        private int _type2;
        private int _type3;
        private int _type4;
        private int _HiScore;

        private double _time = 0;
        public event EventHandler TimeExpired;

        /// <summary>
        /// True only between the score check and the sound choice inside PrepaireList. It is
        /// cleared there so the next tally starts from false.
        /// </summary>
        private bool _isNewRecord = false;

        /// <summary>
        /// Starts null and is set only by PrepaireList. Draw reads its Count, so Draw needs a tally
        /// to have happened first.
        /// </summary>
        private List<byte> _enemyList;

        /// <summary>
        /// txtList is read by position: arrow, four tank icons, the total line, then the
        /// background, so it needs at least seven entries. sList needs the record sound at 0 and
        /// the total sound at 1. The current game stage is watched immediately.
        /// </summary>
        public HiScoreScreen(BattleCityGame game, SpriteFont font, List<Texture2D> txtList, List<SoundEffect> sList, byte number, int hiscore)
            : base(game)
        {
            _sprBatch = (SpriteBatch)Game.Services.GetService(typeof(SpriteBatch));
            _font = font;

            _arrow = txtList[0];
            _tank1 = txtList[1];
            _tank2 = txtList[2];
            _tank3 = txtList[3];
            _tank4 = txtList[4];
            _line = txtList[5];
            _back = txtList[6];

            _hi = sList[0];
            _total = sList[1];

            _HiScore = hiscore;
            Watch(game.newGame, number);
        }

        /// <summary>
        /// Shows and tallies this stage when it ends.
        /// </summary>
        public void Watch(GameScreen stage, byte number)
        {
            // Each call adds handlers and removes none. Watching the same stage twice makes
            // PrepaireList run twice per event.
            _LevelNumber = number;
            stage.GameOver += new EventHandler(PrepaireList);
            stage.LevelCompleted += new EventHandler(PrepaireList);
        }

        /// <summary>
        /// Each showing starts the five seconds anew.
        /// </summary>
        protected override void OnEnabledChanged(object sender, EventArgs args)
        {
            _time = 0;
            base.OnEnabledChanged(sender, args);
        }

        private void PrepaireList(object sender, EventArgs e)
        {
            // The sender must be a GameScreen; the list is taken from the stage that raised the
            // event.
            _enemyList = (sender as GameScreen).DestroyedEnemiesList;

            // Strictly greater, so a tie is not a record. For example, a score of 20000 against a
            // stored 20000 plays the total sound and leaves both values as they are.
            if ((Game as BattleCityGame).newGame.player.Score > _HiScore)
            {
                _isNewRecord = true;
                (Game as BattleCityGame).newGame.HiScore = _HiScore = (Game as BattleCityGame).newGame.player.Score;
            }

            // Counts come from the enemy codes in the list. Codes outside 1–8 fall in no row but
            // still count toward the total drawn from the list length.
            _type1 = _enemyList.Count(t => t == 1 || t == 5);
            _type2 = _enemyList.Count(t => t == 2 || t == 6);
            _type3 = _enemyList.Count(t => t == 3 || t == 7);
            _type4 = _enemyList.Count(t => t == 4 || t == 8);

            if (_isNewRecord)
            {
                _hi.Play();
                _isNewRecord = false;
            }
            else
                _total.Play();
        }

        public override void Update(GameTime gameTime)
        {
            _time += gameTime.ElapsedGameTime.TotalSeconds;
            // Same repeated firing as the game-over screen: once past five seconds, every update
            // raises the event until an enable change zeroes _time.
            if (_time >= expirationTime)
                if (TimeExpired != null)
                    TimeExpired(this, new EventArgs());

            base.Update(gameTime);
        }

        public override void Draw(GameTime gameTime)
        {
            // The background is stretched into a 480×416 rectangle at depth .5f. Most text and
            // icons use .4f.
            _sprBatch.Draw(_back, new Rectangle(0, 0, 480, 416), null, Color.White, 0, new Vector2(0, 0), SpriteEffects.None, .5f);
            _sprBatch.DrawString(_font, "HI-SCORE", new Vector2(128, 32), Color.Red, 0, new Vector2(0, 0), 1, SpriteEffects.None, .4f);
            _sprBatch.DrawString(_font, _HiScore.ToString(), new Vector2(304, 32), Color.Orange, 0, new Vector2(0, 0), 1, SpriteEffects.None, .4f);

            // This overload takes no layer depth and so draws at depth 0, unlike the other
            // strings.
            _sprBatch.DrawString(_font, "STAGE  " + _LevelNumber.ToString(), new Vector2(196, 64), Color.White);

            _sprBatch.DrawString(_font, "I-PLAYER", new Vector2(54, 96), Color.Red, 0, new Vector2(0, 0), 1, SpriteEffects.None, .4f);
            // Read from the game on every draw, not stored at tally time.
            _sprBatch.DrawString(_font, (Game as BattleCityGame).newGame.player.Score.ToString(), new Vector2(118, 128), Color.Orange, 0, new Vector2(0, 0), 1, SpriteEffects.None, .4f);

            // Points shown are the count times a fixed value per row (100, 200, 300, 400). For
            // example, three kills of the first kind show "300".
            _sprBatch.DrawString(_font, (_type1 * 100).ToString(), new Vector2(54, 160), Color.White, 0, new Vector2(0, 0), 1, SpriteEffects.None, .4f);
            _sprBatch.DrawString(_font, "PTS", new Vector2(134, 160), Color.White, 0, new Vector2(0, 0), 1, SpriteEffects.None, .4f);
            _sprBatch.DrawString(_font, _type1.ToString(), new Vector2(198, 160), Color.White, 0, new Vector2(0, 0), 1, SpriteEffects.None, .4f);
            _sprBatch.Draw(_arrow, new Vector2(230, 160), null, Color.White, 0, new Vector2(0, 0), 1, SpriteEffects.None, .4f);
            _sprBatch.Draw(_tank1, new Vector2(246, 154), null, Color.White, 0, new Vector2(0, 0), 1, SpriteEffects.None, .4f);

            _sprBatch.DrawString(_font, (_type2 * 200).ToString(), new Vector2(54, 208), Color.White, 0, new Vector2(0, 0), 1, SpriteEffects.None, .4f);
            _sprBatch.DrawString(_font, "PTS", new Vector2(134, 208), Color.White, 0, new Vector2(0, 0), 1, SpriteEffects.None, .4f);
            _sprBatch.DrawString(_font, _type2.ToString(), new Vector2(198, 208), Color.White, 0, new Vector2(0, 0), 1, SpriteEffects.None, .4f);
            _sprBatch.Draw(_arrow, new Vector2(230, 208), null, Color.White, 0, new Vector2(0, 0), 1, SpriteEffects.None, .4f);
            _sprBatch.Draw(_tank2, new Vector2(246, 202), null, Color.White, 0, new Vector2(0, 0), 1, SpriteEffects.None, .4f);

            _sprBatch.DrawString(_font, (_type3 * 300).ToString(), new Vector2(54, 256), Color.White, 0, new Vector2(0, 0), 1, SpriteEffects.None, .4f);
            _sprBatch.DrawString(_font, "PTS", new Vector2(134, 256), Color.White, 0, new Vector2(0, 0), 1, SpriteEffects.None, .4f);
            _sprBatch.DrawString(_font, _type3.ToString(), new Vector2(198, 256), Color.White, 0, new Vector2(0, 0), 1, SpriteEffects.None, .4f);
            _sprBatch.Draw(_arrow, new Vector2(230, 256), null, Color.White, 0, new Vector2(0, 0), 1, SpriteEffects.None, .4f);
            _sprBatch.Draw(_tank3, new Vector2(246, 250), null, Color.White, 0, new Vector2(0, 0), 1, SpriteEffects.None, .4f);

            _sprBatch.DrawString(_font, (_type4 * 400).ToString(), new Vector2(54, 304), Color.White, 0, new Vector2(0, 0), 1, SpriteEffects.None, .4f);
            _sprBatch.DrawString(_font, "PTS", new Vector2(134, 304), Color.White, 0, new Vector2(0, 0), 1, SpriteEffects.None, .4f);
            _sprBatch.DrawString(_font, _type4.ToString(), new Vector2(198, 304), Color.White, 0, new Vector2(0, 0), 1, SpriteEffects.None, .4f);
            _sprBatch.Draw(_arrow, new Vector2(230, 304), null, Color.White, 0, new Vector2(0, 0), 1, SpriteEffects.None, .4f);
            _sprBatch.Draw(_tank4, new Vector2(246, 298), null, Color.White, 0, new Vector2(0, 0), 1, SpriteEffects.None, .4f);

            _sprBatch.DrawString(_font, "TOTAL", new Vector2(100, 338), Color.White, 0, new Vector2(0, 0), 1, SpriteEffects.None, .4f);
            _sprBatch.Draw(_line, new Vector2(196, 332), null, Color.White, 0, new Vector2(0, 0), 1, SpriteEffects.None, .4f);
            // The total is the full list length, so it can exceed the sum of the four rows when
            // other codes appear.
            _sprBatch.DrawString(_font, _enemyList.Count.ToString(), new Vector2(198, 338), Color.White, 0, new Vector2(0, 0), 1, SpriteEffects.None, .4f);

            base.Draw(gameTime);
        }
    }
}
