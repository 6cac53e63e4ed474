/*
 * A shell fired by a tank. The constructor takes sounds and directional animations from the game's
 * shared dictionaries and moves the spawn point ahead of the given position. Each Update first
 * moves the shell one step of _speed along its direction. CheckCollision then reacts to the first
 * component it overlaps, by exact type: another rocket, wall, stone, base, or the opposing side's
 * tank. Each handled hit raises Exploded. Leaving the bounds also plays the block sound and raises
 * Exploded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using BattleCity.Classes;

namespace BattleCity.GameObjects
{
    public class Rocket : gBaseClass
    {
        private Animation _moveUp;
        private Animation _moveDown;
        private Animation _moveLeft;
        private Animation _moveRight;
        private SoundEffect _blockSound;
        private SoundEffect _eraseSound;
        private SoundEffect _shootSound;

        /// <summary>
        /// Decides who can be hit: shells from Me kill Enemy tanks and shells from Enemy hit Me.
        /// Any other pairing falls through with no effect.
        /// </summary>
        private Tank _shooter;
        private bool _isSuper;
        private Direction _dir;

        public event EventHandler Exploded;

        public Rocket(BattleCityGame game, Tank shooter, Vector2 sprPosition, float speed, bool super, Direction direction)
            : base(game, ref game.newGame.shootSprite, game.SpriteRec16, .7f)
        {
            LoadSounds(game.ShootSoundList);
            LoadAnimations(game.ShootAnimList);
            _isSuper = super;
            _speed = speed;
            _dir = direction;
            // Runs after _dir is set, because the offset depends on it.
            SprPosition = DeterminePosition(sprPosition, _dir);
            _shooter = shooter;
        }

        /// <summary>
        /// Offsets 15 along the firing direction and 8 across it. For example, a position of (100,
        /// 200) firing Up gives (108, 185), and firing Right gives (115, 208).
        /// </summary>
        private Vector2 DeterminePosition(Vector2 Position, Direction dir)
        {
            switch (dir)
            {
                case Direction.Up: return new Vector2(Position.X + 8, Position.Y - 15);
                case Direction.Down: return new Vector2(Position.X + 8, Position.Y + 15);
                case Direction.Left: return new Vector2(Position.X - 15, Position.Y + 8);
                case Direction.Right: return new Vector2(Position.X + 15, Position.Y + 8);
                default: return Position;
            }
        }

        /// <summary>
        /// Each key must be present in the dictionary, or the lookup throws KeyNotFoundException.
        /// </summary>
        private void LoadAnimations(Dictionary<string, Animation> animList)
        {
            _moveUp = animList["moveUp"];
            _moveDown = animList["moveDown"];
            _moveLeft = animList["moveLeft"];
            _moveRight = animList["moveRight"];
        }

        private void LoadSounds(Dictionary<string, SoundEffect> soundList)
        {
            _blockSound = soundList["blockSound"];
            _eraseSound = soundList["eraseSound"];
            _shootSound = soundList["shootSound"];
        }

        public override void Initialize()
        {
            switch (_dir)
            {
                case Direction.Up: _sprite.PlayAnimation(_moveUp); break;
                case Direction.Down: _sprite.PlayAnimation(_moveDown); break;
                case Direction.Left: _sprite.PlayAnimation(_moveLeft); break;
                case Direction.Right: _sprite.PlayAnimation(_moveRight); break;
            }
            // The firing sound plays when the component is initialized, not when it is
            // constructed.
            _shootSound.Play();
            base.Initialize();
        }

        public void CheckCollision()
        {
            // The query excludes the shell itself and any GUI screen. It is lazy and only
            // evaluated by the foreach below.
            IEnumerable<gBaseClass> components = Game.Components.Where(c => IsCollideWithObject(c as gBaseClass) 
                                                                     && !c.Equals(this) 
                                                                     && !(c is GUI.Screen))
                                                    .Select(c => (gBaseClass)c);

            foreach (gBaseClass other in components)
            {
                // Types are matched exactly with GetType, so subclasses of these types reach none
                // of these branches.
                if (other.GetType() == typeof(Rocket))
                {
                    // A rocket at exactly the same position ends the check with no sound and no
                    // explosion.
                    if (other.SprPosition == this.SprPosition)
                        break;
                    _blockSound.Play();
                    if (Exploded != null)
                        Exploded(this, new EventArgs());
                    // The other shell explodes too, so that its tank may fire again.
                    (other as Rocket).Exploded(other, new EventArgs());
                    break;
                }
                if (other.GetType() == typeof(Wall))
                {
                    _eraseSound.Play();
                    if (Exploded != null)
                        Exploded(this, new EventArgs());
                    // A wall is removed whole on any hit, super or not.
                    other.Dispose();
                    break;
                }
                if (other.GetType() == typeof(Stone))
                {
                    // Only a super shell erases stone. A normal shell just plays the block sound,
                    // and both kinds explode.
                    if (_isSuper)
                    {
                        _eraseSound.Play();
                        other.Dispose();
                    }
                    else
                        _blockSound.Play();

                    if (Exploded != null)
                        Exploded(this, new EventArgs());
                    break;
                }
                if (other.GetType() == typeof(Base))
                {
                    _eraseSound.Play();
                    if (Exploded != null)
                        Exploded(this, new EventArgs());
                    other.Kill();
                    break;
                }
                if (other.GetType() == typeof(Enemy) && _shooter.GetType() == typeof(Me))
                {
                    other.Kill();
                    if (Exploded != null)
                        Exploded(this, new EventArgs());
                    break;
                }
                if (other.GetType() == typeof(Me) && _shooter.GetType() == typeof(Enemy))
                {
                    Me me = other as Me;
                    // A player with _isGod set survives, but the shell still explodes.
                    if (!me._isGod)
                        me.Kill();
                    if (Exploded != null)
                        Exploded(this, new EventArgs());
                    break;
                }
                // Every branch ends here, so only the first colliding component is handled. Ice,
                // water, or a same-side tank met first end the loop, and the shell flies on.
                break;
            }

            // Checked even after a collision above, so Exploded can be raised twice in one update
            // when both happen.
            if (CheckBounds())
            {
                _blockSound.Play();
                if (Exploded != null)
                    Exploded(this, new EventArgs());
            }
        }

        private void Move()
        {
            switch (_dir)
            {
                case Direction.Up:
                    MoveUp(_speed);
                    _sprite.PlayAnimation(_moveUp);
                    break;
                case Direction.Down:
                    MoveDown(_speed);
                    _sprite.PlayAnimation(_moveDown);
                    break;
                case Direction.Left:
                    MoveLeft(_speed);
                    _sprite.PlayAnimation(_moveLeft);
                    break;
                case Direction.Right:
                    MoveRight(_speed);
                    _sprite.PlayAnimation(_moveRight);
                    break;
            }
        }

        public override void Update(GameTime gameTime)
        {
            // Moving before the check makes collisions test the new position for this frame.
            Move();
            CheckCollision();
            base.Update(gameTime);
        }
    }
}
