/*
 * Drives the player's tank once per frame from Update. A frame counter first holds it in the spawn
 * animation. After that, each frame sets the idle animation, collects bonuses, applies skill
 * upgrades, reads the keyboard and calls Check. Bonuses start timed effects, and their start times
 * are kept in fields and compared against total game seconds: invulnerability lasts 3 s, while
 * frozen enemies and stone walls last 20 s. A death is handled once through Destroy, a one-second
 * _isDie window follows, and then Reset respawns the tank. Enemies, walls and bonuses are found by
 * scanning Game.Components for exact runtime types.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using BattleCity.Classes;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace BattleCity.GameObjects
{
    public class Me : Tank
    {
        /// <summary>
        /// Происходит когда игрок проиграл
        /// (т.е. проиграл игру, а не действия)
        /// </summary>
        public event EventHandler GameOver;

        #region [Переменные]
        /// <summary>
        /// Set by the first arrow key handled in GetInput and cleared at the end of every Update,
        /// which limits the tank to one move per frame.
        /// </summary>
        private bool _isMoveNow;
        private bool _isDeathHandled;
        /// <summary>
        /// _stoneBase and _freezedEnemies mark that the matching 20-second timer in Update is
        /// running; each is cleared when its effect is undone.
        /// </summary>
        private bool _stoneBase;
        private bool _freezedEnemies;
        /// <summary>
        /// True from Destroy until one second after _dieTime; respawn waits for it to clear.
        /// </summary>
        private bool _isDie;
        /// <summary>
        /// While true, the direction and move animations use the god-mode set; GodModeOn sets it
        /// and Update clears it 3 s later.
        /// </summary>
        public bool _isGod;

        /// <summary>
        /// Counts Update calls since creation and is never reset; it gates the spawn phase and
        /// paces the engine sound.
        /// </summary>
        private int _iter;

        /// <summary>
        /// Start times, in total game seconds, for the stone-base, freeze and god-mode effects;
        /// Update measures elapsed time against them.
        /// </summary>
        private double _stoneBaseTime;
        private double _freezeTime;
        private double _godModeTime;

        private Animation _godModeUp, _godModeDown, _godModeLeft, _godModeRight;

        private List<Wall> _baseWalls;
        private List<Stone> _stoneBaseWalls;
        private List<Stone> _stoneWalls = new List<Stone>(); // Bricks that the stone-base bonus made stone

        private SoundEffect _moveSound;
        private SoundEffect _engineSound;
        private SoundEffect _bonusSound;
        private SoundEffect _lifeSound;
        private SoundEffect _skillSound;

        #endregion

        public int Score { get; set; }
        public byte Skill { get; set; }

        /// <summary>
        /// Starts facing up and alive, with 2 lives, speed 4 and shot speed 8, which is the same
        /// shot speed Reset restores. Both loaders index the dictionaries directly, so a missing
        /// key throws KeyNotFoundException.
        /// </summary>
        public Me(BattleCityGame game, ref AnimationPlayer _spr, Vector2 _sprPosition, ref Dictionary<string, Animation> _animList, ref Dictionary<string, SoundEffect> _soundList)
            : base(game, ref _spr, _sprPosition)
        {
            this._dir = Direction.Up;

            IsAlive = true;

            Lives = 2;
            _speed = 4f;
            ShootSpeed = 8f;

            Score = 0;

            this.LoadAnimation(_animList);
            this.LoadSounds(_soundList);
        }

        /// <summary>
        /// Takes the four god-mode animations, then lets the base load the rest from the same
        /// dictionary.
        /// </summary>
        protected override void LoadAnimation(Dictionary<string, Animation> _animList)
        {
            this._godModeUp = _animList["godModeUp"];
            this._godModeDown = _animList["godModeDown"];
            this._godModeLeft = _animList["godModeLeft"];
            this._godModeRight = _animList["godModeRight"];

            base.LoadAnimation(_animList);
        }

        private void LoadSounds(Dictionary<string, SoundEffect> _soundList)
        {
            this._moveSound = _soundList["moveSound"];
            this._dieSound = _soundList["dieSound"];
            this._engineSound = _soundList["engineSound"];
            this._bonusSound = _soundList["bonusSound"];
            this._lifeSound = _soundList["lifeSound"];
            this._skillSound = _soundList["skillSound"];
        }

        #region [Методы]

        /// <summary>
        /// Starts the spawn animation before base initialization; Update keeps replaying it until
        /// _iter passes the portal count.
        /// </summary>
        public override void Initialize()
        {
            this._sprite.PlayAnimation(this._portal);
            base.Initialize();
        }

        /// <summary>
        /// Scans every component by index and applies each Bonus the tank overlaps; the exact-type
        /// test skips subclasses of Bonus.
        /// </summary>
        private void IsCollideWithBonus(GameTime time)
        {
            for (int i = 0; i < Game.Components.Count; i++)
            {
                if (Game.Components[i].GetType() == typeof(Bonus))
                {
                    Bonus tempBonus = Game.Components[i] as Bonus;
                    if (IsCollideWithObject(tempBonus))
                    {
                        ApplyBonus(tempBonus, tempBonus.Type, time);
                    }
                }
            }
        }

        /// <summary>
        /// Each known type disposes the bonus, plays a sound and applies its effect. A type outside
        /// 1 to 6 matches no case, so the bonus is left in place and nothing happens. Taking a
        /// second freeze or stone-base bonus restarts its 20-second timer.
        /// </summary>
        private void ApplyBonus(Bonus bonus, byte type, GameTime time)
        {
            switch (type)
            {
                #region [1. Дополнительная жизнь]
                case 1:
                    bonus.Dispose();
                    _lifeSound.Play();
                    this.Lives += 1;
                    break;
                #endregion

                #region [2. Заморозка врагов]
                case 2:
                    bonus.Dispose();
                    _bonusSound.Play();
                    FreezeAllEnemies(time);
                    // Set after FreezeAllEnemies has recorded _freezeTime, so the FreezeCheck in
                    // Update measures 20 s from this frame.
                    _freezedEnemies = true;
                    break;
                #endregion

                #region [3. Неуязвимость]
                case 3:
                    bonus.Dispose();
                    _bonusSound.Play();
                    GodModeOn(time);
                    break;
                #endregion

                #region [4. 'Взорвать' всех врагов]
                case 4:
                    bonus.Dispose();
                    _bonusSound.Play();
                    KillAllEnemies();
                    break;
                #endregion

                #region [5. Добавление скилла]
                case 5:
                    bonus.Dispose();
                    _skillSound.Play();
                    // Skill rises by one per bonus; SkillCheck acts only when it equals one of the
                    // skill constants.
                    Skill += 1;
                    break;
                #endregion

                #region [6. Колобахи защитники превращаются в стены с черепами]
                case 6:
                    bonus.Dispose();
                    _bonusSound.Play();
                    StoneBaseBonus(time);
                    _stoneBase = true;
                    break;
                #endregion
            }
        }

        /// <summary>
        /// Kills only enemies whose frame counter has passed their portal stage; enemies still
        /// spawning are left alone.
        /// </summary>
        private void KillAllEnemies()
        {
            for (int i = 0; i < Game.Components.Count; i++)
            {
                if (Game.Components[i].GetType() == typeof(Enemy))
                {
                    Enemy tempEnemy = Game.Components[i] as Enemy;
                    if (tempEnemy._iter >= ((byte)Constants.Enemy.Specific.Portal)) //проверка врагов, в состоянии ли они кандидатуры на убийство
                    {
                        tempEnemy.Kill();
                    }
                }
            }
        }

        /// <summary>
        /// Records the start time first, then freezes every exact-type Enemy present now; enemies
        /// added later are not frozen by this call.
        /// </summary>
        private void FreezeAllEnemies(GameTime time)
        {
            this._freezeTime = time.TotalGameTime.TotalSeconds;
            for (int i = 0; i < Game.Components.Count; i++)
            {
                if (Game.Components[i].GetType() == typeof(Enemy))
                {
                    Enemy tempEnemy = Game.Components[i] as Enemy;
                    tempEnemy.Freeze();
                }
            }
        }

        /// <summary>
        /// Unfreezes every Enemy currently in Game.Components; Update calls it once when the
        /// 20-second window ends.
        /// </summary>
        private void UnFreezeAllEnemies()
        {
            for (int i = 0; i < Game.Components.Count; i++)
            {
                if (Game.Components[i].GetType() == typeof(Enemy))
                {
                    Enemy tempEnemy = Game.Components[i] as Enemy;
                    tempEnemy.UnFreeze();
                }
            }
        }

        /// <summary>
        /// Gathers walls at eight fixed pixel positions into a fresh _baseWalls list, then hands
        /// off to ChangeWallsIntoStone. Positions are compared with exact float equality, so a wall
        /// must sit exactly on one of these coordinates to be listed.
        /// </summary>
        private void StoneBaseBonus(GameTime time)
        {
            _baseWalls = new List<Wall>();
            for (int i = 0; i < Game.Components.Count; i++)
            {
                if (Game.Components[i].GetType() == typeof(Wall))
                {
                    Wall temp = Game.Components[i] as Wall;
                    if (temp.SprPosition.X == 176f && temp.SprPosition.Y == 368f) this._baseWalls.Add(temp);
                    if (temp.SprPosition.X == 176f && temp.SprPosition.Y == 384f) this._baseWalls.Add(temp);
                    if (temp.SprPosition.X == 176f && temp.SprPosition.Y == 400f) this._baseWalls.Add(temp);

                    if (temp.SprPosition.X == 192f && temp.SprPosition.Y == 368f) this._baseWalls.Add(temp);
                    if (temp.SprPosition.X == 208f && temp.SprPosition.Y == 368f) this._baseWalls.Add(temp);
                    if (temp.SprPosition.X == 224f && temp.SprPosition.Y == 368f) this._baseWalls.Add(temp);

                    if (temp.SprPosition.X == 224f && temp.SprPosition.Y == 384f) this._baseWalls.Add(temp);
                    if (temp.SprPosition.X == 224f && temp.SprPosition.Y == 400f) this._baseWalls.Add(temp);
                }
            }

            ChangeWallsIntoStone(time);
        }

        /// <summary>
        /// Runs when the stone-base timer ends: lists Stones at the same eight positions into a
        /// fresh list, then calls ChangeWallsIntoBrick.
        /// </summary>
        private void BrickBase()
        {
            _stoneBaseWalls = new List<Stone>();
            foreach (gBaseClass item in Game.Components)
            {
                if (item.GetType() == typeof(Stone))
                {
                    Stone temp = item as Stone;
                    if (item.SprPosition.X == 176f && item.SprPosition.Y == 368f) this._stoneBaseWalls.Add(temp);
                    if (item.SprPosition.X == 176f && item.SprPosition.Y == 384f) this._stoneBaseWalls.Add(temp);
                    if (item.SprPosition.X == 176f && item.SprPosition.Y == 400f) this._stoneBaseWalls.Add(temp);

                    if (item.SprPosition.X == 192f && item.SprPosition.Y == 368f) this._stoneBaseWalls.Add(temp);
                    if (item.SprPosition.X == 208f && item.SprPosition.Y == 368f) this._stoneBaseWalls.Add(temp);
                    if (item.SprPosition.X == 224f && item.SprPosition.Y == 368f) this._stoneBaseWalls.Add(temp);

                    if (item.SprPosition.X == 224f && item.SprPosition.Y == 384f) this._stoneBaseWalls.Add(temp);
                    if (item.SprPosition.X == 224f && item.SprPosition.Y == 400f) this._stoneBaseWalls.Add(temp);
                }
            }

            ChangeWallsIntoBrick();
        }

        /// <summary>
        /// Records the start time, then replaces each Wall component with a Stone and remembers
        /// that Stone in _stoneWalls for the later reversal. Positions are divided by 16 before
        /// construction, so a wall at (176, 368) is rebuilt from (11, 23).
        /// </summary>
        private void ChangeWallsIntoStone(GameTime time)
        {
            this._stoneBaseTime = time.TotalGameTime.TotalSeconds;
            Texture2D stoneTexture = Game.Content.Load<Texture2D>("stone");
            for (int i = 0; i < Game.Components.Count; i++)
            {
                if (Game.Components[i].GetType() == typeof(Wall))
                {
                    Wall temp = Game.Components[i] as Wall;
                    // Removing shifts the list down and the new Stone is appended at the end, so i
                    // steps back to check the element now at i.
                    Game.Components.Remove(temp);
                    Stone stone = new Stone(Game as BattleCityGame, stoneTexture, new Vector2(temp.SprPosition.X / 16f, temp.SprPosition.Y / 16f));
                    _stoneWalls.Add(stone);
                    Game.Components.Add(stone);
                    i--;
                }
            }
        }

        /// <summary>
        /// Mirror of ChangeWallsIntoStone: every Stone that it made becomes a Wall again at the same
        /// grid cell; the map's own stone stays.
        /// </summary>
        private void ChangeWallsIntoBrick()
        {
            Texture2D wallTexture = Game.Content.Load<Texture2D>("wall");
            for (int i = 0; i < Game.Components.Count; i++)
            {
                if (Game.Components[i].GetType() == typeof(Stone) && _stoneWalls.Contains(Game.Components[i] as Stone))
                {
                    Stone temp = Game.Components[i] as Stone;
                    Game.Components.Remove(temp);
                    Game.Components.Add(new Wall(Game as BattleCityGame, wallTexture, new Vector2(temp.SprPosition.X / 16f, temp.SprPosition.Y / 16f)));
                    i--;
                }
            }
            // Emptied so that a later stone-base bonus starts with only the Stones it creates.
            _stoneWalls.Clear();
        }

        /// <summary>
        /// Keys are tested in the order Up, Down, Left, Right. The first pressed one sets
        /// _isMoveNow, so holding two arrows moves the tank only along the earlier one. Space fires
        /// only while _isShootNow is false.
        /// </summary>
        private void GetInput()
        {
            if (IsAlive)
            {
                var keyboardState = Keyboard.GetState();

                if (keyboardState.IsKeyDown(Keys.Space) && !_isShootNow) Shoot();

                if (keyboardState.IsKeyDown(Keys.Up) && !_isMoveNow)
                {
                    MoveUp(this._speed);
                    this._dir = Direction.Up;
                    _isMoveNow = true;
                    if (this._isGod) this._sprite.PlayAnimation(this._godModeUp);
                    else this._sprite.PlayAnimation(this._moveUpAnimation);
                    _moveSound.Play();

                    // After the full move, the tank backs off in 0.5 steps until the wall
                    // collision clears; undoing an entire 4-unit move takes 8 steps.
                    while (IsCollideWithWall())
                    {
                        MoveDown(0.5f);
                    }
                }
                if (keyboardState.IsKeyDown(Keys.Down) && !_isMoveNow)
                {
                    MoveDown(this._speed);
                    this._dir = Direction.Down;
                    _isMoveNow = true;
                    if (this._isGod) this._sprite.PlayAnimation(this._godModeDown);
                    else this._sprite.PlayAnimation(this._moveDownAnimation);
                    _moveSound.Play();

                    while (IsCollideWithWall())
                    {
                        MoveUp(0.5f);
                    }
                }
                if (keyboardState.IsKeyDown(Keys.Left) && !_isMoveNow)
                {
                    MoveLeft(this._speed);
                    this._dir = Direction.Left;
                    _isMoveNow = true;
                    if (this._isGod) this._sprite.PlayAnimation(this._godModeLeft);
                    else this._sprite.PlayAnimation(this._moveLeftAnimation);
                    _moveSound.Play();

                    while (IsCollideWithWall())
                    {
                        MoveRight(0.5f);
                    }
                }
                if (keyboardState.IsKeyDown(Keys.Right) && !_isMoveNow)
                {
                    MoveRight(this._speed);
                    this._dir = Direction.Right;
                    _isMoveNow = true;
                    if (this._isGod) this._sprite.PlayAnimation(this._godModeRight);
                    else this._sprite.PlayAnimation(this._moveRightAnimation);
                    _moveSound.Play();

                    while (IsCollideWithWall())
                    {
                        MoveLeft(0.5f);
                    }
                }
            }
        }

        /// <summary>
        /// Sets the idle or god-mode animation for the current facing. Update calls this before
        /// GetInput, which replaces it with the move animation when a key moves the tank.
        /// </summary>
        private void DirectionAnimation()
        {
            if (IsAlive)
            {
                switch (_dir)
                {
                    case Direction.Up:
                        {
                            if (this._isGod) this._sprite.PlayAnimation(this._godModeUp);
                            else this._sprite.PlayAnimation(this._idleUp);
                        }
                        break;
                    case Direction.Down:
                        {
                            if (this._isGod) this._sprite.PlayAnimation(this._godModeDown);
                            else this._sprite.PlayAnimation(this._idleDown);
                        }
                        break;
                    case Direction.Left:
                        {
                            if (this._isGod) this._sprite.PlayAnimation(this._godModeLeft);
                            else this._sprite.PlayAnimation(this._idleLeft);
                        }
                        break;
                    case Direction.Right:
                        {
                            if (this._isGod) this._sprite.PlayAnimation(this._godModeRight);
                            else this._sprite.PlayAnimation(this._idleRight);
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Plays the engine sound at volume 0.6, with pitch and pan 0, on every fifth value of
        /// _iter.
        /// </summary>
        private void EngineSoundPlay()
        {
            if (!_isMoveNow && _iter % 5 == 0)
            {
                _engineSound.Play(0.6f, 0f, 0f);
            }
        }

        private void Destroy(GameTime time)
        {
            // GameOver fires only when no lives remain and a handler is attached; Lives is still
            // decremented afterwards, so the byte wraps to 255 and the respawn check in Update
            // (Lives <= 50) stops.
            if (this.Lives == 0 && this.GameOver != null)
            {
                IsAlive = false;
                this.GameOver(this, new EventArgs());

            }
            this.Lives -= 1;
            // _isDie and _dieTime open the one-second window that Update waits out before Reset
            // may run; for example, after a death at 10.0 s there is no respawn before 11.0 s.
            this._isDie = true;
            this._dieTime = time.TotalGameTime.TotalSeconds;
            this._sprite.PlayAnimation(this._destroy);
            this._dieSound.Play();
        }

        /// <summary>
        /// Puts the tank back at (128, 384) with 3 s of invulnerability and drops all skill
        /// upgrades and shot state. Lives and _iter are kept, so the spawn animation does not
        /// replay.
        /// </summary>
        private void Reset(GameTime time)
        {
            IsAlive = true;
            this.SprPosition.X = 128f;
            this.SprPosition.Y = 384f;
            GodModeOn(time);
            _isMoveNow = false;
            _isShootNow = false;
            _isMultiShoot = false;
            _isSuper = false;
            _isDeathHandled = false;
            Skill = 0;
            ShootSpeed = 8f;
        }

        /// <summary>
        /// Repeated calls restart the 3-second window from the current time.
        /// </summary>
        private void GodModeOn(GameTime time)
        {
            this._isGod = true;
            this._godModeTime = time.TotalGameTime.TotalSeconds;
        }

        /// <summary>
        /// Runs every frame. Each case only turns an upgrade on, and none is turned off here, so
        /// earlier upgrades stay after Skill moves past their value until Reset clears them.
        /// </summary>
        private void SkillCheck()
        {
            switch (Skill)
            {
                case (byte)Constants.Me.Skill.Speed:
                    this.ShootSpeed = 16F;
                    break;
                case (byte)Constants.Me.Skill.MultiShoot:
                    this._isMultiShoot = true;
                    break;
                case (byte)Constants.Me.Skill.Super:
                    this._isSuper = true;
                    break;
            }
        }

        #endregion

        #region [Update]

        public override void Update(GameTime gameTime)
        {
            // Incremented before the test, so the portal phase lasts exactly Portal frames and god
            // mode starts on the frame after.
            _iter++;

            if (_iter <= (byte)Constants.Me.Specific.Portal) //проигрываем анимацию появления танка игрока и ничего больше не происходит
            {
                _sprite.PlayAnimation(_portal);
            }
            else
            {
                if (_iter == ((byte)Constants.Me.Specific.Portal + 1))
                {
                    // Spawn protection: starts the 3 s invulnerability on the first frame after
                    // the portal phase.
                    this.GodModeOn(gameTime);
                }
                EngineSoundPlay();
                DirectionAnimation();
                IsCollideWithBonus(gameTime);
                SkillCheck();
                GetInput();
                Check();

                // Cleared after input so that the next frame accepts a move again.
                _isMoveNow = false;

                #region [GodModeCheck]

                // Example: god mode turned on at 12.0 s ends on the first frame at or after 15.0
                // s.
                if (gameTime.TotalGameTime.TotalSeconds - _godModeTime >= 3d && _isGod)
                {
                    this._isGod = false;
                }

                #endregion

                #region [StoneBaseCheck]

                if (gameTime.TotalGameTime.TotalSeconds - _stoneBaseTime >= (20D) && _stoneBase)
                {
                    // The flag is cleared before BrickBase, so the restoration runs only once per
                    // bonus.
                    _stoneBase = false;
                    BrickBase();
                }

                #endregion

                #region [FreezeCheck]

                if (gameTime.TotalGameTime.TotalSeconds - _freezeTime >= (20D) && _freezedEnemies) //заморозка врагов
                {
                    _freezedEnemies = false;
                    UnFreezeAllEnemies();
                }

                #endregion

                // _isDeathHandled makes Destroy run once per death; Reset clears it so the next death
                // is processed again.
                if (!IsAlive && !_isDeathHandled) //проверка флага IsAlive
                {
                    Destroy(gameTime);
                    _isDeathHandled = true;
                }

                #region [RESET]
                // Respawn needs the tank dead and the _isDie window over. This check comes before
                // the _isDie clear below, so respawn happens at least one frame after the window
                // ends.
                if (this.Lives >= 0 && !_isDie && !IsAlive && this.Lives <= 50) //респавн танка
                {
                    Reset(gameTime);
                }
                #endregion

                if (gameTime.TotalGameTime.TotalSeconds - _dieTime >= (1D) && _isDie)
                {
                    _isDie = false;
                }
            }

            // The base update runs every frame, including during the portal phase.
            base.Update(gameTime);
        }
        #endregion
    }
}
