/*
 * Common base for objects on the 416 × 416 playfield: it holds sprite, position, size and draw
 * depth, moves objects, clamps them to the field and tests collisions against other components.
 * Most constructors take a position in 16-pixel tiles and store it in pixels. The bonus
 * constructor picks a random pixel position instead, and the screen constructor sets up a GUI page
 * that Draw skips. Collision checks walk Game.Components and compare exact runtime types. Each
 * object's _sprRectangle size drives both its overlap tests and its clamping in Check.
 */
using System;
using BattleCity.Classes;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace BattleCity.GameObjects
{
    public class gBaseClass : DrawableGameComponent
    {
        /// <summary>
        /// Overlaps of up to this many pixels on the other object's side are not counted as
        /// collisions.
        /// </summary>
        private const float FreeCollisionMargin = 2.0f;

        private Texture2D _sprTexture;

        private Rectangle _sprRectangle;
        /// <summary>
        /// The playfield; Check and CheckBounds keep sprites inside its 416 × 416 area.
        /// </summary>
        private Rectangle _scrBounds;

        private float _depth;
        private bool _isScreen;
        /// <summary>
        /// True when the object draws through an AnimationPlayer rather than a plain texture.
        /// </summary>
        private bool isAnim = false;

        protected AnimationPlayer _sprite;

        /// <summary>
        /// Top-left corner in pixels; a public field, so callers can change X and Y in place.
        /// </summary>
        public Vector2 SprPosition;

        protected float _speed;

        public bool IsAlive { get; protected set; }
        
        public gBaseClass(Game game, Texture2D sprTexture, Vector2 sprPosition, Rectangle sprRectangle, float depth) : base(game)
        {
            _depth = depth;
            
            _sprTexture = sprTexture;
            // Tile to pixel: tile (3, 5) becomes (48, 80).
            SprPosition = sprPosition * 16;
            _sprRectangle = sprRectangle;

            _scrBounds = new Rectangle(0, 0, 416, 416);
        }

        public gBaseClass(Game game, Texture2D sprTexture, Rectangle sprRectangle, float depth) : base(game)
        {
            _depth = depth;

            _sprTexture = sprTexture;
            _sprRectangle = sprRectangle;

            // Rolls new positions until the bonus overlaps no Stone, Water or Base already in
            // Game.Components. _sprRectangle is set above because the overlap test reads its size.
            do
            {
                GetRandomPositionForBonus();
            } while (IsCollideWithNotBreakableObject());

            _scrBounds = new Rectangle(0, 0, 416, 416);
        }

        public gBaseClass(Game game, ref Texture2D sprTexture, Vector2 sprPosition, Rectangle sprRectangle, float depth)
            : base(game)
        {
            _depth = depth;

            _sprTexture = sprTexture;
            SprPosition = sprPosition * 16;
            _sprRectangle = sprRectangle;

            _scrBounds = new Rectangle(0, 0, 416, 416);
        }
        
        public gBaseClass(Game game, ref AnimationPlayer spr, Vector2 sprPosition, Rectangle sprRectangle, float depth) : base(game)
        {
            _depth = depth;

            _sprite = spr;
            SprPosition = sprPosition * 16;
            _sprRectangle = sprRectangle;

            _scrBounds = new Rectangle(0, 0, 416, 416);
            isAnim = true;
        }

        public gBaseClass(Game game, ref AnimationPlayer spr, Rectangle sprRectangle, float depth) : base(game)
        {
            _depth = depth;

            _sprite = spr;
            _sprRectangle = sprRectangle;

            _scrBounds = new Rectangle(0, 0, 416, 416);
            isAnim = true;
        }

        public gBaseClass(Game game, bool scr) : base(game)
        {
            _isScreen = scr;
            _sprRectangle = new Rectangle(0, 0, 480, 416);
            _scrBounds = new Rectangle(0, 0, 416, 416);

            _depth = 1.0f;
        }

        private void GetRandomPositionForBonus()
        {
            Random _rand = new Random();

            // Next excludes its upper bound, so each coordinate is 0 to 383.
            SprPosition = new Vector2(_rand.Next(0, 384), _rand.Next(0, 384));
        }

        public override void Initialize()
        {
            base.Initialize();
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
        }

        public override void Draw(GameTime gameTime)
        {
            SpriteBatch sprBatch = Game.Services.GetService(typeof (SpriteBatch)) as SpriteBatch;
            // Screens draw nothing here; other objects draw either their texture or their
            // animation's current frame at _depth.
            if (!_isScreen)
            {
                if (!isAnim)
                {
                    sprBatch.Draw(_sprTexture, SprPosition, null, Color.White, 0, new Vector2(0, 0), 1f,
                                  SpriteEffects.None, _depth);
                }
                else
                {
                    _sprite.Draw(gameTime, sprBatch, SprPosition, SpriteEffects.None, _depth);
                }
            }
            base.Draw(gameTime);
        }

        /// <summary>
        /// Edge overlap test shrunk by FreeCollisionMargin on the other object's side. An Enemy
        /// whose _iter is 305 or less is ignored, which lets it spawn without blocking or being
        /// blocked.
        /// </summary>
        public bool IsCollideWithObject(gBaseClass spr)
        {
            if (spr.GetType() == typeof(Enemy) && (spr as Enemy)._iter <= 305)
            {
                return false;
            }

            // Example with 16-wide sprites at the same Y: this at X = 0 and the other at X = 14
            // gives 16 > 16, which is false, so a 2-pixel overlap passes. With the other at X = 13
            // it gives 16 > 15, and they collide.
            return (SprPosition.X + _sprRectangle.Width > spr.SprPosition.X + FreeCollisionMargin) &&
                   (SprPosition.X < spr.SprPosition.X + spr._sprRectangle.Width - FreeCollisionMargin) &&
                   (SprPosition.Y + _sprRectangle.Height > spr.SprPosition.Y + FreeCollisionMargin) &&
                   (SprPosition.Y < spr.SprPosition.Y + spr._sprRectangle.Height - FreeCollisionMargin);
        }

        public void MoveUp(float speed)
        {
           SprPosition.Y -= speed;
        }

        public void MoveDown(float speed)
        {
            SprPosition.Y += speed;
        }

        public void MoveLeft(float speed)
        {
            SprPosition.X -= speed;
        }

        public void MoveRight(float speed)
        {
            SprPosition.X += speed;
        }

        public bool IsCollideWithWall()
        {
            // Every entry in Game.Components must be a gBaseClass, or the foreach cast throws
            // InvalidCastException. Types are matched exactly, so subclasses of the listed types
            // are not tested.
            foreach (gBaseClass component in Game.Components)
            {
                if (component.GetType() == typeof(Wall) || component.GetType() == typeof(Stone) ||
                    component.GetType() == typeof(Water) || component.GetType() == typeof(Base) ||
                    component.GetType() == typeof(Enemy))
                {
                    if (IsCollideWithObject(component))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Only Stone, Water and Base count here, so a bonus placed with this test may land on a
        /// Wall or an Enemy.
        /// </summary>
        public bool IsCollideWithNotBreakableObject()
        {
            foreach (gBaseClass component in Game.Components)
            {
                if (component.GetType() == typeof (Stone) ||
                    component.GetType() == typeof (Water) || component.GetType() == typeof (Base))
                {
                    if (IsCollideWithObject(component))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Like IsCollideWithWall() but also tests Me, and skips the object passed in so it is
        /// never reported as hitting itself.
        /// </summary>
        public bool IsCollideWithWall(gBaseClass enemy)
        {
            foreach (gBaseClass component in Game.Components)
            {
                if (component.GetType() == typeof(Wall) || component.GetType() == typeof(Stone) ||
                    component.GetType() == typeof(Water) || component.GetType() == typeof(Base) ||
                    component.GetType() == typeof(Enemy) || component.GetType() == typeof(Me))
                {
                    if (component != enemy)
                    if (IsCollideWithObject(component))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public void Check()
        {
            if (SprPosition.X < _scrBounds.Left)
            {
                SprPosition.X = _scrBounds.Left;
            }
            // Example: for a 32-wide sprite the largest X is 416 − 32 = 384, and any X beyond is
            // set back to 384.
            if (SprPosition.X > _scrBounds.Width - _sprRectangle.Width)
            {
                SprPosition.X = _scrBounds.Width - _sprRectangle.Width;
            }
            if (SprPosition.Y < _scrBounds.Top)
            {
                SprPosition.Y = _scrBounds.Top;
            }
            if (SprPosition.Y > _scrBounds.Height - _sprRectangle.Height)
            {
                SprPosition.Y = _scrBounds.Height - _sprRectangle.Height;
            }
        }

        /// <summary>
        /// Reports the same out-of-field cases that Check corrects, without moving the sprite.
        /// </summary>
        public bool CheckBounds()
        {
            return (SprPosition.X < _scrBounds.Left || SprPosition.X > _scrBounds.Width - _sprRectangle.Width ||
                    SprPosition.Y < _scrBounds.Top || SprPosition.Y > _scrBounds.Height - _sprRectangle.Height);
        }

        /// <summary>
        /// Only marks the object; subclasses such as Base react to IsAlive in their own Update.
        /// </summary>
        public void Kill()
        {
            IsAlive = false;
        }

        /// <summary>
        /// As in XNA 4, a disposed object leaves Game.Components: this is how a shot brick, a
        /// shell, a dead enemy, a taken bonus and a screen are taken off the field.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
                Game.Components.Remove(this);
            base.Dispose(disposing);
        }
    }
}
