using System;
using Microsoft.Xna.Framework;

namespace BattleCity.GameObjects
{
    /// <summary>
    /// Enum for moving control
    /// </summary>
    public enum Direction
    {
        /// <summary>
        /// Declaration order fixes the values: Up 0, Down 1, Left 2, Right 3.
        /// </summary>
        Up, Down, Left, Right
    }
}
