/*
 * Shared base for tanks: it holds a tank's movement, idle, portal and destroy animations, its
 * direction and its shot settings, and fires rockets. Shoot builds a Rocket from the tank's
 * position, direction, ShootSpeed and _isSuper. It adds the rocket to Game.Components so the
 * rocket updates and draws, and disposes it when it explodes. Subclasses fill the animation fields
 * through LoadAnimation.
 */
using BattleCity.Classes;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using System.Collections.Generic;

namespace BattleCity.GameObjects
{
    public class Tank : gBaseClass
    {
        protected float ShootSpeed;
        public byte Lives { get; set; }

        protected Animation _moveUpAnimation;
        protected Animation _moveDownAnimation;
        protected Animation _moveLeftAnimation;
        protected Animation _moveRightAnimation;
        protected Animation _idleUp;
        protected Animation _idleDown;
        protected Animation _idleLeft;
        protected Animation _idleRight;
        protected Animation _portal;
        protected Animation _destroy;

        protected SoundEffect _dieSound;

        protected Direction _dir;
        protected double _dieTime;

        protected bool _isMultiShoot;
        protected bool _isSuper;
        protected bool _isShootNow;

        public Tank(BattleCityGame game, ref AnimationPlayer spr, Vector2 sprPosition)
            : base(game, ref spr, sprPosition, game.SpriteRec32, .7f)
        {

        }

        /// <summary>
        /// Every key read here must be in animList; a missing one makes the Dictionary indexer
        /// throw KeyNotFoundException.
        /// </summary>
        protected virtual void LoadAnimation(Dictionary<string, Animation> animList)
        {
            _moveUpAnimation = animList["moveUp"];
            _moveDownAnimation = animList["moveDown"];
            _moveLeftAnimation = animList["moveLeft"];
            _moveRightAnimation = animList["moveRight"];
            
            _idleUp = animList["idleUp"];
            _idleDown = animList["idleDown"];
            _idleLeft = animList["idleLeft"];
            _idleRight = animList["idleRight"];

            _portal = animList["portal"];
            _destroy = animList["destroy"];
        }
        
        protected void Shoot()
        {
            // For a single-shot tank the flag stays true until a rocket explodes; a multi-shot
            // tank does not set it here.
            if (!_isMultiShoot)
            {
                _isShootNow = true;
            }

            Rocket rocket = new Rocket(Game as BattleCityGame, this, SprPosition, ShootSpeed, _isSuper, _dir);

            // Disposing removes the rocket from Game.Components through gBaseClass.Dispose, then
            // the flag is cleared.
            rocket.Exploded += (s, e) =>
            {
                (s as Rocket).Dispose();
                _isShootNow = false;
            };

            Game.Components.Add(rocket);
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
