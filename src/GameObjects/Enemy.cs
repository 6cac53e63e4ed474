/*
 * Drives one enemy tank. The type byte 1–8 picks the animation set, the score, speed, shot speed
 * and lives, and whether the kill spawns a bonus. Each Update counts frames, and the first 300 are
 * a spawn phase that only plays the empty and portal animations. After that, a living and unfrozen
 * tank first simulates a straight approach to the player. If that path is clear it chases and
 * fires. Otherwise it walks along walls, turning on collisions and when side probes find room. A
 * death lowers Lives and revives the tank until none are left, and then scoring and disposal
 * follow.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using BattleCity.Classes;

namespace BattleCity.GameObjects
{
    public class Enemy : Tank
    {
        /// <summary>
        /// Цель - ссылка на объект игрока.
        /// </summary>
        Me _target;
        /// <summary>
        /// Ссылка на объект базы.
        /// </summary>
        Base _baseObj;

        #region Animation

        /// <summary>
        /// Blank animation, played from construction until the portal phase of Update begins.
        /// </summary>
        Animation _empty;

        #region gray
        /// <summary>
        /// Gray variants are loaded only for type 4. MoveAnimation uses them while Lives is 4 or 2.
        /// </summary>
        Animation _moveUpAnimationG;
        Animation _moveDownAnimationG;
        Animation _moveLeftAnimationG;
        Animation _moveRightAnimationG;

        Animation _idleUpG;
        Animation _idleDownG;
        Animation _idleLeftG;
        Animation _idleRightG;
        #endregion

        #region yellow

        /// <summary>
        /// Yellow variants are loaded only for type 4. MoveAnimation uses them while Lives is 3.
        /// </summary>
        Animation _moveUpAnimationY;
        Animation _moveDownAnimationY;
        Animation _moveLeftAnimationY;
        Animation _moveRightAnimationY;

        Animation _idleUpY;
        Animation _idleDownY;
        Animation _idleLeftY;
        Animation _idleRightY;
        #endregion

        #endregion

        /// <summary>
        /// Направление движения.
        /// </summary>
        Vector2 _direct;

        /// <summary>
        /// Очки, которые дает уничтожение врага..
        /// </summary>
        public Int16 ScoresGive { get; private set; }

        /// <summary>
        /// По умолчанию танк двигается к базе.
        /// </summary>
        int WhereToMove = 1;

        /// <summary>
        /// Reset to true at the start of each wall-walk frame and cleared by whichever turn fires
        /// first, so a frame makes at most one turn.
        /// </summary>
        bool _canTurn = true;
        // Колличество шагов, которые можно сделать в свободном направлении
        int FreeMoveCount = 150;

        /// <summary>
        /// Armed by a wall or bounds hit, or by a FreeMoveCount refill. While it is set, the four
        /// side probes in Update may try a turn, and a successful probe turn disarms it.
        /// </summary>
        bool _isProbeArmed;

        /// <summary>
        /// Frames since creation, incremented once per Update. Values up to 300 mark the spawn
        /// phase.
        /// </summary>
        public int _iter;

        // Рандом
        Random _rnd = new Random();

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="game">Ссылка на игру.</param>
        /// <param name="spr">Анимация</param>
        /// <param name="sprPosition">Позиция танка на очку спавна.</param>
        /// <param name="_animList">Список анимаций.</param>
        /// <param name="eType">Тип врага.</param>
        /// <param name="killSound">Звук смерти.</param>
        /// <param name="player">Ссылка на объект игрока.</param>
        /// <param name="baza">Ссылка на объект базы.</param>
        public Enemy(BattleCityGame game, ref AnimationPlayer spr, Vector2 sprPosition,
            Dictionary<string, Animation>[] _animList, byte eType, SoundEffect killSound, Me player, Base baza)
            : base(game, ref spr, sprPosition)
        {
            // _type must be set before LoadAnimation, which tests it for 4 and uses it as a
            // 1-based index. Type 1 reads _animList[0], and the array needs at least _type
            // entries.
            _type = eType;
            _dieSound = killSound;

            LoadAnimation(_animList[_type - 1]);
            // The tank stays invisible until Update switches to the portal animation.
            _sprite.PlayAnimation(_empty);

            // For types outside 1–8 the switch assigns nothing, so score, speed, shot speed and
            // lives keep their prior values.
            SetEnemyProperties();
            IsAlive = true;

            _target = player;
            _baseObj = baza;
            _isMultiShoot = false;
        }

        /// <summary>
        /// Тип танка.
        /// </summary>
        private byte _type;

        /// <summary>
        /// Загрузка анимаций.
        /// </summary>
        /// <param name="animList">Список анимаций</param>
        protected override void LoadAnimation(Dictionary<string, Animation> animList)
        {
            // Every type's dictionary needs the "empty" key. Type 4 also needs the sixteen gray
            // and yellow keys, and the dictionary indexer throws KeyNotFoundException for any
            // missing one.
            _empty = animList["empty"];

            if (_type == 4)
            {
                #region gray
                _moveUpAnimationG = animList["moveUpG"];
                _moveDownAnimationG = animList["moveDownG"];
                _moveLeftAnimationG = animList["moveLeftG"];
                _moveRightAnimationG = animList["moveRightG"];

                _idleUpG = animList["idleUpG"];
                _idleDownG = animList["idleDownG"];
                _idleLeftG = animList["idleLeftG"];
                _idleRightG = animList["idleRightG"];
                #endregion

                #region yellow
                _moveUpAnimationY = animList["moveUpY"];
                _moveDownAnimationY = animList["moveDownY"];
                _moveLeftAnimationY = animList["moveLeftY"];
                _moveRightAnimationY = animList["moveRightY"];

                _idleUpY = animList["idleUpY"];
                _idleDownY = animList["idleDownY"];
                _idleLeftY = animList["idleLeftY"];
                _idleRightY = animList["idleRightY"];
                #endregion
            }

            // The base class receives the same dictionary, and the plain move animations used in
            // SeekAndDestroy and MoveAnimation come from there.
            base.LoadAnimation(animList);
        }

        /// <summary>
        /// Установка характеристик врага.
        /// </summary>
        private void SetEnemyProperties()
        {
            // Types 5–8 copy the stats of types 1–4 and also set _isBonusly, so a kill also calls
            // AddBonuses. Type 2 is faster (6 instead of 4), type 3 shoots at 16 instead of 8, and
            // type 4 takes four hits.
            switch (_type)
            {
                case 1:
                    ScoresGive = 100;
                    _speed = 4;
                    ShootSpeed = 8;
                    Lives = 1;
                    break;

                case 2:
                    ScoresGive = 200;
                    _speed = 6;
                    ShootSpeed = 8;
                    Lives = 1;
                    break;

                case 3:
                    ScoresGive = 300;
                    _speed = 4;
                    ShootSpeed = 16;
                    Lives = 1;
                    break;

                case 4:
                    ScoresGive = 400;
                    _speed = 4;
                    ShootSpeed = 8;
                    Lives = 4;
                    break;

                case 5:
                    ScoresGive = 100;
                    _speed = 4;
                    ShootSpeed = 8;
                    Lives = 1;
                    _isBonusly = true;
                    break;

                case 6:
                    ScoresGive = 200;
                    _speed = 6;
                    ShootSpeed = 8;
                    Lives = 1;
                    _isBonusly = true;
                    break;

                case 7:
                    ScoresGive = 300;
                    _speed = 4;
                    ShootSpeed = 16;
                    Lives = 1;
                    _isBonusly = true;
                    break;

                case 8:
                    ScoresGive = 400;
                    _speed = 4;
                    ShootSpeed = 8;
                    Lives = 4;
                    _isBonusly = true;
                    break;
            }
        }

        /// <summary>
        /// Включение нужной анимации, если уставлен соответствующий флаг.
        /// </summary>
        /// <param name="direction">Значение для режима движения.</param>
        private void MoveAnimation(int direction)
        {
            // Direction codes match WallWalk: 1 left, 2 right, 3 up, 4 down. Types other than 4
            // always use the base animation. Type 4 picks by remaining Lives, for example one hit
            // leaves Lives 3, which plays yellow. A Lives value outside 1–4 starts no new
            // animation.
            switch (direction)
            {
                case 1:
                    if (_type != 4)
                    {
                        _sprite.PlayAnimation(_moveLeftAnimation);
                    }
                    else
                    {
                        switch (Lives)
                        {
                            case 1:
                                _sprite.PlayAnimation(_moveLeftAnimation);
                                break;
                            case 2:
                                _sprite.PlayAnimation(_moveLeftAnimationG);
                                break;
                            case 3:
                                _sprite.PlayAnimation(_moveLeftAnimationY);
                                break;
                            case 4:
                                _sprite.PlayAnimation(_moveLeftAnimationG);
                                break;
                        }
                    }
                    break;

                case 2:
                    if (_type != 4)
                    {
                        _sprite.PlayAnimation(_moveRightAnimation);
                    }
                    else
                    {
                        switch (Lives)
                        {
                            case 1:
                                _sprite.PlayAnimation(_moveRightAnimation);
                                break;
                            case 2:
                                _sprite.PlayAnimation(_moveRightAnimationG);
                                break;
                            case 3:
                                _sprite.PlayAnimation(_moveRightAnimationY);
                                break;
                            case 4:
                                _sprite.PlayAnimation(_moveRightAnimationG);
                                break;
                        }
                    }
                    break;

                case 3:
                    if (_type != 4)
                    {
                        _sprite.PlayAnimation(_moveUpAnimation);
                    }
                    else
                    {
                        switch (Lives)
                        {
                            case 1:
                                _sprite.PlayAnimation(_moveUpAnimation);
                                break;
                            case 2:
                                _sprite.PlayAnimation(_moveUpAnimationG);
                                break;
                            case 3:
                                _sprite.PlayAnimation(_moveUpAnimationY);
                                break;
                            case 4:
                                _sprite.PlayAnimation(_moveUpAnimationG);
                                break;
                        }
                    }
                    break;

                case 4:
                    if (_type != 4)
                    {
                        _sprite.PlayAnimation(_moveDownAnimation);
                    }
                    else
                    {
                        switch (Lives)
                        {
                            case 1:
                                _sprite.PlayAnimation(_moveDownAnimation);
                                break;
                            case 2:
                                _sprite.PlayAnimation(_moveDownAnimationG);
                                break;
                            case 3:
                                _sprite.PlayAnimation(_moveDownAnimationY);
                                break;
                            case 4:
                                _sprite.PlayAnimation(_moveDownAnimationG);
                                break;
                        }
                    }
                    break;

            }
        }

        /// <summary>
        /// Начальная инициализация по спецификации
        /// архитектуры XNA.
        /// </summary>
        public override void Initialize()
        {
            // The base initialization runs after the portal animation is selected.
            _sprite.PlayAnimation(_portal);

            base.Initialize();
        }

        /// <summary>
        /// Симуляция движения, для проверки коллизии.
        /// </summary>
        /// <param name="testPosition">Координаты цели, для проверки коллизии с
        /// целью. Передавать   new Vector2(-1, -1) если проверка на коллизию,
        /// вместо определенных координат.</param>
        /// <returns></returns>
        bool SimulateMove(Vector2 testPosition)
        {
            // The method has two modes, and their results mean opposite things. With (-1, -1) it
            // returns true when the path to the player is clear. With a real point it returns true
            // when the path is blocked. Both modes move the real SprPosition and restore it before
            // returning.
            bool isDone = false;
            Vector2 _direction;

            Vector2 startPosition = SprPosition;

            // Флаг перемещения в строну игрока.
            bool flag = false;

            // Если не переданы конкретные координаты,
            // то проверяем с целью.
            if (testPosition == new Vector2(-1, -1))
            {
                // Player mode steps _speed on each axis toward the player every pass. A wall hit
                // means blocked (false), and touching the player means clear (true). Both checks
                // run in the same pass, so if both hit at once, the later assignment wins and the
                // result is true.
                while (isDone == false)
                {
                    _direction = SprPosition - _target.SprPosition;

                    if (_direction.X > 0)
                    {
                        MoveLeft(_speed);
                    }
                    else if (_direction.X < 0)
                    {
                        MoveRight(_speed);
                    }

                    if (_direction.Y > 0)
                    {
                        MoveUp(_speed);
                    }
                    else if (_direction.Y < 0)
                    {
                        MoveDown(_speed);
                    }

                    // Если есть коллизия со стеной, то выходим.
                    if (IsCollideWithWall(this) == true)
                    {
                        isDone = true;// Выходим
                        flag = false;// Путь к цели закрыт
                    }

                    if (IsCollideWithObject(_target) == true)
                    {
                        isDone = true;// Выходим
                        flag = true;// Путь к цели свободен
                    }

                }
            }
            else
            {
                // Each pass moves 1/90 of the remaining distance on each axis, so the gap shrinks
                // geometrically. A point 8 px away gives a first step of about 0.089 and needs
                // roughly 390 passes to fall under 0.1.
                while (isDone == false)
                {
                    _direction = SprPosition - testPosition;

                    if (_direction.X > 0)
                    {
                        MoveLeft(Math.Abs(_direction.X / 90));
                    }
                    else if (_direction.X < 0)
                    {
                        MoveRight(Math.Abs(_direction.X / 90));
                    }

                    if (_direction.Y > 0)
                    {
                        MoveUp(Math.Abs(_direction.Y / 90));
                    }
                    else if (_direction.Y < 0)
                    {
                        MoveDown(Math.Abs(_direction.Y / 90));
                    }

                    // A wall or out-of-bounds position counts as blocked (true). Arriving within
                    // 0.1 px on both axes counts as reachable (false). The arrival test uses the
                    // distance measured before this pass's move.
                    if (IsCollideWithWall(this) == true)
                    {
                        isDone = true;
                        flag = true;
                    }

                    if (CheckBounds() == true)
                    {
                        isDone = true;
                        flag = true;
                    }

                    if ((Math.Abs(_direction.X) < 0.1) && (Math.Abs(_direction.Y) < 0.1))
                    {
                        isDone = true;
                        flag = false;
                    }
                }
            }

            // Restoring the start position makes the probe invisible to the rest of the game. Only
            // the returned flag survives.
            SprPosition = startPosition;

            return flag;
        }

        /// <summary>
        /// Проверка расстояния атаки.
        /// </summary>
        /// <param name="direction">Вектор движения.</param>
        /// <returns>True если цель входит в зону атаки.</returns>
        bool CheckAttackDistanceLength(Vector2 direction)
        {
            // The target counts as in range when it lies within 160 px (20 * 8) along one axis and
            // within 23 px on the other. An offset of (100, 10) is in range, and (100, 30) is not.
            return ( ( (Math.Abs(direction.X) <= 20 * 8) && (Math.Abs(direction.Y) <= 23) )
                || ( (Math.Abs(direction.Y) <= (20 * 8)) && (Math.Abs(direction.X) <= 23) ) );
        }

        /// <summary>
        /// Преследование цели.
        /// </summary>
        void SeekAndDestroy()
        {

            // The offset is self minus player, so a positive X means the player is to the left.
            // All four axis blocks can run in one frame, which moves the tank diagonally. The last
            // block that runs sets _dir and the animation, so the vertical ones win.
            _direct = SprPosition - _target.SprPosition;

            if (_direct.X > 0)
            {
                _dir = Direction.Left;
                MoveLeft(_speed);
                _sprite.PlayAnimation(_moveLeftAnimation);
                // A shot fires when the player is in range or the base check succeeds, but only
                // while no shot of this tank is in flight. These moves always play the plain base
                // animations, never the gray or yellow ones.
                if ((CheckAttackDistanceLength(_direct) || ScanLandForBase()) && (_isShootNow == false))
                {
                    Shoot();
                }
                // After each move the tank backs off in steps of _speed / 40 until it no longer
                // overlaps a wall.
                while (IsCollideWithWall(this) == true)
                {
                    MoveRight(_speed / 40);
                }
            }

            if (_direct.X < 0)
            {
                _dir = Direction.Right;
                MoveRight(_speed);
                _sprite.PlayAnimation(_moveRightAnimation);
                if ((CheckAttackDistanceLength(_direct) || ScanLandForBase()) && (_isShootNow == false))
                {
                    Shoot();
                }
                while (IsCollideWithWall(this) == true)
                {
                    MoveLeft(_speed / 40);
                }
            }

            if (_direct.Y > 0)
            {
                _dir = Direction.Up;
                MoveUp(_speed);
                _sprite.PlayAnimation(_moveUpAnimation);
                if ((CheckAttackDistanceLength(_direct) || ScanLandForBase()) && (_isShootNow == false))
                {
                    Shoot();
                }
                while (IsCollideWithWall(this) == true)
                {
                    MoveDown(_speed / 40);
                }
            }

            if (_direct.Y < 0)
            {
                _dir = Direction.Down;
                MoveDown(_speed);
                _sprite.PlayAnimation(_moveDownAnimation);
                if ((CheckAttackDistanceLength(_direct) || ScanLandForBase()) && (_isShootNow == false))
                {
                    Shoot();
                }
                while (IsCollideWithWall(this) == true)
                {
                    MoveUp(_speed / 40);
                }
            }

        }
        
        /// <summary>
        /// Сканирование области вкруг базы.
        /// </summary>
        /// <returns></returns>
        bool ScanLandForBase()
        {
            // The check succeeds only within 48 px along one axis and 16 px on the other of the
            // base. Even then, it passes only on half the rolls, because Next(0, 100) must return
            // 50–99 to pass.
            Vector2 _direction = SprPosition - _baseObj.SprPosition;
            Random _rand = new Random();
            return ( ( (Math.Abs(_direction.X) <= 48) && 
                        (Math.Abs(_direction.Y) <= 16) ) 
                || ( (Math.Abs(_direction.Y) <= 48) 
                    && (Math.Abs(_direction.X) <= 16) ) ) && 
                    !(_rand.Next(0, 100) < 50);
        }

        /// <summary>
        /// Блуждание вдоль стен при невозможности преследовать цель.
        /// </summary>
        /// <param name="direct">Направление
        /// 1 - Влево
        /// 2 - Вправо
        /// 3 - Вверх
        /// 4 - Вниз</param>
        void WallWalk(int direct)
        {
            // Direction codes 1–4 move by _speed in one direction and play the matching animation
            // through MoveAnimation. Any other code leaves the tank in place.
            if (direct == 1)
            {
                _dir = Direction.Left;
                MoveLeft(_speed);
                MoveAnimation(direct);
                return;
            }

            if (direct == 2)
            {
                _dir = Direction.Right;
                MoveRight(_speed);
                MoveAnimation(direct);
                return;
            }

            if (direct == 3)
            {
                _dir = Direction.Up;
                MoveUp(_speed);
                MoveAnimation(direct);
                return;
            }

            if (direct == 4)
            {
                _dir = Direction.Down;
                MoveDown(_speed);
                MoveAnimation(direct);
                return;
            }
        }



        /// <summary>
        /// Шмерть.
        /// </summary>
        private void Die(GameTime time)
        {
            // Each call uses one life. A type-4 tank with Lives 4 survives three hits, and IsAlive
            // is set back to true after each one.
            Lives--;

            if (Lives == 0)
            {
                // When the last life is gone, the player scores, the bonus spawns for bonus types,
                // and the death time is stored for the one-second disposal delay in Update.
                _target.Score += ScoresGive;
                if (_isBonusly)
                {
                    ((BattleCityGame)Game).newGame.AddBonuses();
                }
                _dieTime = time.TotalGameTime.TotalSeconds;
                _sprite.PlayAnimation(_destroy);
                _dieSound.Play();
                ((BattleCityGame)Game).newGame.numberOfEnemies--;
                ((BattleCityGame)Game).newGame.destroyedEnemies++;
                ((BattleCityGame)Game).newGame.DestroyedEnemiesList.Add(_type);
                // The index is taken after destroyedEnemies has already been incremented. The
                // first kill removes tankList[19] and the twentieth removes tankList[0].
                Game.Components.Remove(((BattleCityGame)Game).newGame.tankList[20 - ((BattleCityGame)Game).newGame.destroyedEnemies]);
            }
            else
                IsAlive = true;
        }

        /// <summary>
        /// Флаг, который отвечает за уничтожения элемента
        /// </summary>
        bool _desFlag = false;

        /// <summary>
        /// Флаг, что бонусный враг.
        /// </summary>
        bool _isBonusly = false;

        /// <summary>
        /// While set, Update skips all movement and AI, but it still calls Check and still counts
        /// down FreeMoveCount.
        /// </summary>
        bool _isFreezed = false;
        /// <summary>
        /// Метод заморозки врага.
        /// </summary>
        public void Freeze()
        {
            _isFreezed = true;
        }

        /// <summary>
        /// Метод "разморозки" врага.
        /// </summary>
        public void UnFreeze()
        {
            _isFreezed = false;
        }

        /// <summary>
        /// LifeTime - количество времени, которое враг "живёт"
        /// необходимо для отображения портала, что враг пришёл на поле
        /// </summary>
        public double _lifeTime = 0;

        /// <summary>
        /// Переопределённый метод Update.
        /// </summary>
        /// <param name="gameTime">GameTime</param>
        public override void Update(GameTime gameTime)
        {

            // Time and frame counters advance every frame, including while frozen or dead.
            _lifeTime += gameTime.ElapsedGameTime.TotalSeconds;

            _iter++;

            #region Поведение танка при появлении
            
            // During the first 300 frames the tank shows the blank animation up to the
            // Constants.Enemy.Specific.Portal frame count and the portal after that. It neither
            // moves nor fights in this phase.
            if (_iter <= 300)
            {
                if (_iter <= (byte)Constants.Enemy.Specific.Portal)
                {
                    _sprite.PlayAnimation(_empty);
                }
                else
                {
                    _sprite.PlayAnimation(_portal);
                }
            }
            #endregion

            else
            {
                if (IsAlive)
                {
                    if (_isFreezed == false)
                    {
                        // Chasing needs both a clear simulated path to the player and a living
                        // player. Otherwise the tank falls back to wall walking.
                        if ((SimulateMove(new Vector2(-1, -1)) == true) && 
                            _target.IsAlive)
                        {
                            SeekAndDestroy();
                        }
                        else
                        {
                            // Осуществляет периодическую смену направления
                            // движения.
                            #region WhereToMove

                            WallWalk(WhereToMove);

                            // _canTurn allows at most one direction change per frame. Without it, 1
                            // would go to 3, then 2, then 4, and back to 1 in a single pass.
                            _canTurn = true;

                            // The wall check runs after this frame's WallWalk move. A hit turns
                            // the tank clockwise: left to up, up to right, right to down, down to
                            // left. Only the first matching branch fires, because each branch
                            // clears _canTurn.
                            if (IsCollideWithWall(this) || CheckBounds())
                            {
                                _isProbeArmed = true;
                                if (WhereToMove == 1 && _canTurn == true)
                                {
                                    WhereToMove = 3;
                                    _canTurn = false;
                                }
                                if (WhereToMove == 2 && _canTurn == true)
                                {
                                    WhereToMove = 4;
                                    _canTurn = false;
                                }
                                if (WhereToMove == 3 && _canTurn == true)
                                {
                                    WhereToMove = 2;
                                    _canTurn = false;
                                }
                                if (WhereToMove == 4 && _canTurn == true)
                                {
                                    WhereToMove = 1;
                                    _canTurn = false;
                                }

                            }

                            // FreeMoveCount starts at 150 and drops once per living frame. When it
                            // falls below zero it is refilled with a random 20–99 (the upper bound
                            // of Next is exclusive), and the probes are armed.
                            if (FreeMoveCount < 0)
                            {
                                FreeMoveCount = _rnd.Next(20, 100);
                                _isProbeArmed = true;
                            }

                            // The four probes turn the tank counter-clockwise when an 8 px move to
                            // that side is reachable, which means SimulateMove returns false. The
                            // turns go right to up, up to left, left to down and down to right.
                            // They are skipped in any frame where a wall turn already fired.
                            if (_canTurn == true && _isProbeArmed == true)
                            {
                                if (WhereToMove == 2)
                                {
                                    if (!SimulateMove(new Vector2(SprPosition.X,
                                        SprPosition.Y - 8)))
                                    {
                                        WhereToMove = 3;
                                        // Clearing _isProbeArmed disarms the probes until the next wall
                                        // hit or budget reset.
                                        _isProbeArmed = false;
                                        _canTurn = false;
                                    }
                                }

                            }

                            if (_canTurn == true && _isProbeArmed == true)
                            {
                                if (WhereToMove == 3)
                                {
                                    if (!SimulateMove(new Vector2(
                                        SprPosition.X - 8,
                                        SprPosition.Y)))
                                    {
                                        WhereToMove = 1;
                                        _isProbeArmed = false;
                                        _canTurn = false;
                                    }
                                }
                            }

                            if (_canTurn == true && _isProbeArmed == true)
                            {
                                if (WhereToMove == 1)
                                {
                                    if (!SimulateMove(new Vector2(
                                        SprPosition.X,
                                        SprPosition.Y + 8)))
                                    {
                                        WhereToMove = 4;
                                        _isProbeArmed = false;
                                        _canTurn = false;
                                    }
                                }
                            }

                            if (_canTurn == true && _isProbeArmed == true)
                            {
                                if (WhereToMove == 4)
                                {
                                    if (!SimulateMove(new Vector2(
                                        SprPosition.X + 8,
                                        SprPosition.Y)))
                                    {
                                        WhereToMove = 2;
                                        _isProbeArmed = false;
                                        _canTurn = false;
                                    }
                                }
                            }

                            #endregion
                        }
                    }

                    // These run for every living tank past the spawn phase, frozen or not.
                    Check();
                    FreeMoveCount--;
                }
            }

            // _desFlag makes Die run once per hit. A revived tank leaves the flag false, so the
            // next hit is processed again. At zero lives the flag becomes true, so the score and
            // counters are not applied twice.
            if (!IsAlive && !_desFlag)
            {
                Die(gameTime);
                _desFlag = !IsAlive;
            }
            if (!IsAlive)
            {
                // The destroy animation gets one second of game time before the component is
                // disposed.
                if ((gameTime.TotalGameTime.TotalSeconds - _dieTime) >= 1)
                {
                    this.Dispose();
                }
            }

            // The base update runs every frame, after the enemy logic.
            base.Update(gameTime);
        }
    }
}
