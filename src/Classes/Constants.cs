namespace BattleCity.Classes
{
    /// <summary>
    /// Постоянные игры.
    /// </summary>
    public static class Constants
    {
        public static class Me
        {
            /// <summary>
            /// Уровни улучшения по числу взятых звёзд (Skill считает звёзды с 0).
            /// </summary>
            public enum Skill : byte
            {
                Speed = 1,
                MultiShoot = 2,
                Super = 3
            }

            public enum Specific : byte
            {
                /// <summary>
                /// Число кадров анимации появления танка игрока.
                /// </summary>
                Portal = 150
            }
        }

        public static class Enemy
        {
            public enum Specific : byte
            {
                /// <summary>
                /// Кадр, с которого враг виден (портал) и может быть уничтожен бонусом.
                /// </summary>
                Portal = 150
            }
        }
    }
}
