using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace BattleCity.Classes
{
    /// <summary>
    /// Controls playback of an Animation.
    /// </summary>
    public struct AnimationPlayer
    {
        #region Fields

        // The animation being played.
        private Animation animation;

        // The index of the current frame in the animation.
        private int frameIndex;      

        // The amount of time in seconds that the current frame has been shown for.
        private float time;

        #endregion
        #region Properties

        /// <summary>
        /// Gets the current animation.
        /// </summary>
        public Animation Animation
        {
            get { return animation; }
            set { animation = value; }
        }


        /// <summary>
        /// Gets the current frame index.
        /// </summary>
        public int FrameIndex
        {
            get { return frameIndex; }
        }


        /// <summary>
        /// Gets the origin of the current frame in the animation.
        /// </summary>
        public Vector2 Origin
        {
            get
            {
                // The origin is bottom-centre of a frame, but Draw below passes a zero origin and
                // does not use this value.
                return new Vector2(Animation.FrameWidth / 2.0f, Animation.FrameHeight); 
            }
        }

        #endregion

        #region Public Methods


        /// <summary>
        /// Starts playing a new animation.
        /// </summary>
        public void PlayAnimation(Animation animation)
        {
            // If this animation is already running, do not restart it.
            if (Animation == animation)
                return;

            // Start the new animation.
            this.animation = animation;
            this.frameIndex = 0;
            this.time = 0.0f;            
        }

        /// <summary>
        /// Draws the animation.
        /// </summary>        
        public void Draw(GameTime gameTime, SpriteBatch spriteBatch, Vector2 position, SpriteEffects spriteEffects, float depth)
        {
            if (Animation == null)
                throw new NotSupportedException("No animation is currently playing.");

            // Process the frame sequence.
            time += (float)gameTime.ElapsedGameTime.TotalSeconds;
            // A loop rather than an if, so a long frame time still advances several frames and
            // keeps the leftover time.
            while (time > Animation.FrameTime)
            {
                time -= Animation.FrameTime;

                // Advance the frame index; looping or clamping as appropriate.
                if (Animation.IsLooping)
                    frameIndex = (frameIndex + 1) % Animation.FrameCount;
                else
                    frameIndex = Math.Min(frameIndex + 1, Animation.FrameCount - 1);
            }

            // Frames are assumed to be square and laid out side by side, so the frame width equals
            // the texture height; for example, frame 2 of a 32-pixel-high strip starts at x = 64.
            Rectangle source = new Rectangle(FrameIndex * Animation.Texture.Height, 0, Animation.Texture.Height, Animation.Texture.Height);                
            spriteBatch.Draw(Animation.Texture, position, source, Color.White, 0, new Vector2(0, 0),
            1.0f, spriteEffects, depth);
        }

        #endregion
    }
}
