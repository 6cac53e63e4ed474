/*
 * Holds the data for one menu entry: a texture, a position, a tint color and an Action delegate.
 * The constructor fills all four fields, and each property reads or replaces one field with no
 * checks, so a null texture or action is stored as given. The class itself never draws anything or
 * invokes the action.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace BattleCity.Classes
{
    public class MenuItem
    {
        #region [Поля]

        private Texture2D _imageTexture;
        private Vector2 _imageVector;
        private Color _color;
        /// <summary>
        /// The delegate is only stored here; callers decide when to invoke it, and it may be null.
        /// </summary>
        private Action _action;

        #endregion

        #region [Свойства]

        public Texture2D ImageTexture
        {
            get { return this._imageTexture; }
            set { this._imageTexture = value; }
        }
        public Vector2 ImageVector
        {
            get { return this._imageVector; }
            set { this._imageVector = value; }
        }
        public Color Color
        {
            get { return this._color; }
            set { this._color = value; }
        }
        /// <summary>
        /// Действие
        /// </summary>
        public Action Action
        {
            get { return this._action; }
            set { this._action = value; }
        }

        #endregion

        #region [Конструктор]

        public MenuItem(Texture2D texture, Vector2 vector, Color color, Action action)
        {
            this._imageTexture = texture;
            this._imageVector = vector;
            this._color = color;
            this._action = action;
        }

        #endregion
    }
}
