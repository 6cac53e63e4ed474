/*
 * The player's base shows an idle animation until Kill clears IsAlive. On the next Update it runs
 * its death handling once: it plays the death sound, shifts the sprite, switches to the death
 * animation and raises GameOver.
 */
using System;
using System.Collections.Generic;
using BattleCity.Classes;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;

namespace BattleCity.GameObjects
{
    public class Base : gBaseClass
    {
        private Animation _idle;
        private Animation _die;

        private SoundEffect _dieSound;

        private bool _isDeathHandled;

        public event EventHandler GameOver;

        public Base(BattleCityGame game, ref AnimationPlayer spr, Vector2 sprPosition, List<Animation> animList, SoundEffect sound) : base(game, ref spr, sprPosition, game.SpriteRec16, .9f)
        {
            IsAlive = true;
            // animList must hold the idle animation first and the death animation second.
            _idle = animList[0];
            _die = animList[1];

            _dieSound = sound;
            _sprite.PlayAnimation(_idle);
        }

        public override void Initialize()
        {
            base.Initialize();
        }

        public override void Update(GameTime gameTime)
        {
            if (!IsAlive && !_isDeathHandled)
            {
                // Set first, so the sound, the 16-pixel shift and GameOver happen once, however
                // many frames follow.
                _isDeathHandled = true;
                _dieSound.Play();
                SprPosition.X -= 16;
                SprPosition.Y -= 16;
                _sprite.PlayAnimation(_die);
                if (GameOver != null)
                {
                    GameOver(this, new EventArgs());
                }
            }
            
            base.Update(gameTime);
        }
    }
}
