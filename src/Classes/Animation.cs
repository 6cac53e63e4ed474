using Microsoft.Xna.Framework.Graphics;

namespace BattleCity.Classes
{
    /// <summary>
    /// Анимация: полоса квадратных кадров, стоящих рядом, и время показа одного кадра.
    /// </summary>
    public class Animation
    {
        public Texture2D Texture { get; private set; }

        /// <summary>
        /// Время показа одного кадра в секундах.
        /// </summary>
        public float FrameTime { get; private set; }

        public bool IsLooping { get; private set; }

        /// <summary>
        /// Кадры квадратные, поэтому их число - ширина полосы, делённая на её высоту.
        /// </summary>
        public int FrameCount
        {
            get { return Texture.Width / FrameWidth; }
        }

        public int FrameWidth
        {
            get { return Texture.Height; }
        }

        public int FrameHeight
        {
            get { return Texture.Height; }
        }

        public Animation(Texture2D texture, float frameTime, bool isLooping)
        {
            Texture = texture;
            FrameTime = frameTime;
            IsLooping = isLooping;
        }
    }
}
