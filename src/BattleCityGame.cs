/*
 * Runs a tank game on the XNA Framework game loop. LoadContent loads every texture, sound and
 * animation into lists and dictionaries, then builds the screens and adds them to Components,
 * where base Update and Draw drive them. Control passes between screens only through this class:
 * PLAY on the menu shows cls, whose Hided event shows newGame; newGame's LevelCompleted or
 * GameOver shows hi; hi's TimeExpired leads to gameOver and then back to the menu, to
 * finishScreen, or to a fresh stage of the next level. levelNumber, isGameOver, isPaused and
 * IsInGame are the state these handlers share. NewGameStart must run before hi is built, because
 * hi takes newGame.HiScore.
 */
using System.Collections.Generic;
using System.Linq;
using BattleCity.Classes;
using BattleCity.GameObjects;
using BattleCity.GUI;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace BattleCity
{
    /// <summary>
    ///     Игра "БАТЛ СИТИ" :).
    /// </summary>
    public class BattleCityGame : Game
    {
        public const int InfoPanelSize = 64;
        /// <summary>
        /// Width and height of the back buffer that Initialize requests.
        /// </summary>
        public readonly Point GameScreenSize = new Point(480, 416);
        /// <summary>
        /// A 16 by 16 rectangle anchored at the origin, public and read-only so any component can
        /// use it as a source rectangle.
        /// </summary>
        public readonly Rectangle SpriteRec16 = new Rectangle(0, 0, 16, 16);
        /// <summary>
        /// The 32 by 32 counterpart of SpriteRec16.
        /// </summary>
        public readonly Rectangle SpriteRec32 = new Rectangle(0, 0, 32, 32);
        /// <summary>
        /// Created in the constructor because the graphics device manager must exist before
        /// Initialize applies the back buffer size.
        /// </summary>
        private GraphicsDeviceManager graphics;
        /// <summary>
        /// Created in LoadContent and begun and ended once per frame in Draw, so components draw
        /// into the open batch between those calls.
        /// </summary>
        private SpriteBatch spriteBatch;
        public MenuScreen menu; // Главное меню
        /// <summary>
        /// Replaced by a new GameScreen each time NewGameStart runs after the previous one has been
        /// disposed, so a reference held from an earlier stage points to a disposed screen.
        /// </summary>
        public GameScreen newGame; // Новая игра

        #region Game screens

        /// <summary>
        /// Shown when hi's timer expires after a lost game; its own expiry returns to the menu.
        /// </summary>
        private GameOverScreen gameOver; // Конец игры
        /// <summary>
        /// Rebuilt with every new stage in NewGameStart; its Hided handler is what first shows
        /// newGame.
        /// </summary>
        private ChangeLevelScreen cls; // Смена уровня
        /// <summary>
        /// Built once in LoadContent and re-pointed at each new GameScreen through Watch.
        /// </summary>
        private HiScoreScreen hi; // Доска почета
        /// <summary>
        /// Shown when no level file exists for the incremented levelNumber.
        /// </summary>
        private FinishGameScreen finishScreen; // Конец всей игры

        #endregion

        #region Other

        /// <summary>
        /// Starts at 1 and is only incremented in OnHiScoreTimeExpired; as a byte it wraps to 0
        /// after 255 in the default unchecked context.
        /// </summary>
        private byte levelNumber; // Номер уровня

        #region Content load

        /// <summary>
        /// Holds bonus_1 to bonus_6, so index 0 is bonus_1.
        /// </summary>
        private List<Texture2D> bonusList; // Список с текстурами бонусов
        /// <summary>
        /// Player animations keyed by string; its portal and destroy entries are also placed into
        /// every enemy dictionary.
        /// </summary>
        private Dictionary<string, Animation> animList; // Ассоциативный массив, содержит анимации спрайтов игрока
        private Dictionary<string, SoundEffect> soundList; // Ассоциативный массив, содержит эффекты игрока
        /// <summary>
        /// Index i is loaded from the Enemy/Type_{i+1} folder; only index 3 also carries the keys
        /// ending in G and Y.
        /// </summary>
        private Dictionary<string, Animation>[] enemyAnimList; // Размер массива должен быть равен 8
        /// <summary>
        /// Public, like ShootAnimList, and passed to every GameScreen together with the other
        /// lists.
        /// </summary>
        public Dictionary<string, SoundEffect> ShootSoundList;
        public Dictionary<string, Animation> ShootAnimList;
        /// <summary>
        /// Index 0 is the base animation, index 1 its destruction, by the order of the Adds in
        /// LoadContent.
        /// </summary>
        private List<Animation> baseAnimList;
        /// <summary>
        /// Index order is fixed by the Adds in LoadContent: 0 wall, 1 stone, 2 water, 3 grass, 4
        /// ice.
        /// </summary>
        private List<Texture2D> mapTxt; // Список текстур блоков
        /// <summary>
        /// Index 0 is the hi sound, index 1 the total sound; both go to HiScoreScreen.
        /// </summary>
        private List<SoundEffect> gameSounds; // Список звуков игры
        /// <summary>
        /// Index order: 0 back, 1 tank, 2 live, 3 1p, 4 level; handed to GameScreen.
        /// </summary>
        private List<Texture2D> infoTxt; // GUI в игре
        /// <summary>
        /// Index order: 0 arrow, 1 to 4 the upward idle textures of enemy types 1 to 4, 5 line, 6
        /// backScore.
        /// </summary>
        private List<Texture2D> hiList; // GUI в доске почета

        #endregion

        private Texture2D stageGui; // Текстура с номером уровня для ChangeLevelScreen (нар. "смена уровня")
        /// <summary>
        /// Shared by HiScoreScreen, every ChangeLevelScreen and GameScreen, and the PAUSE text.
        /// </summary>
        private SpriteFont font; // Шрифт игры
        private SoundEffect pauseSound; // Звук паузы
        private SoundEffect gameOverSound; // Звук конца игры
        private SoundEffect introSound; // Звук начала уровня
        /// <summary>
        /// While true, Update skips base.Update, so no component advances, and Draw adds the
        /// blinking PAUSE text; keyboard input is still read so P can clear it.
        /// </summary>
        private bool isPaused; // Флаг указывающий на паузу в игре
        /// <summary>
        /// P's state on the previous frame, so holding P toggles the pause once rather than every
        /// frame.
        /// </summary>
        private bool isPauseKeyDown; // Флаг указывающий нажата ли клавиша P
        /// <summary>
        /// Up's state on the previous frame, so each press moves the menu selection by one item.
        /// </summary>
        private bool isUp; // Для пункта меню, выбира клавиши вверх
        private bool isDown; // Для пункта меню, выбира клавиши вниз
        /// <summary>
        /// Set by OnGameOver and cleared by NewGameStart; OnHiScoreTimeExpired and the PLAY action
        /// branch on it.
        /// </summary>
        private bool isGameOver; // Флаг указывающий на проигрыш игрока
        /// <summary>
        /// Seconds gathered since the PAUSE text last switched between shown and hidden.
        /// </summary>
        private double pauseTime; // Таймер паузы в игре
        /// <summary>
        /// Switches between 0 and 1; the PAUSE text is drawn only on 1.
        /// </summary>
        private double frame; // Фрэйм для моментального появления и исчезновения PAUSE надписи

        #endregion

        #region Параметры игры

        /// <summary>
        /// Set true by NewGameStart and the PLAY action, and false when cls hides; nothing in this
        /// class reads it.
        /// </summary>
        private bool _isStarted; // Начата ли игра

        public bool IsStarted
        {
            get { return _isStarted; }
            set { _isStarted = value; }
        }

        /// <summary>
        /// Only while true does P toggle the pause; set when a stage is shown and cleared on
        /// Escape, level completion and game over.
        /// </summary>
        private bool _isInGame; // Идет ли игра в данный момент

        public bool IsInGame
        {
            get { return _isInGame; }
            set { _isInGame = value; }
        }

        #endregion

        /// <summary>
        /// The level count starts at 1 so the first NewGameStart builds level 1.
        /// </summary>
        public BattleCityGame()
        {
            graphics = new GraphicsDeviceManager(this);
            Content.RootDirectory = "Content";
            levelNumber = 1;
        }

        /// <summary>
        ///     Allows the game to perform any initialization it needs to before starting to run.
        ///     This is where it can query for any required services and load any non-graphic
        ///     related content.  Calling base.Initialize will enumerate through any components
        ///     and initialize them as well.
        /// </summary>
        protected override void Initialize()
        {
            // With a variable time step, Update and Draw run once per frame and ElapsedGameTime
            // carries the real frame length, which the pause timer adds up.
            IsFixedTimeStep = false;
            graphics.PreferredBackBufferWidth = GameScreenSize.X;
            graphics.PreferredBackBufferHeight = GameScreenSize.Y;
            // Applies the preferred size before base.Initialize, which in the XNA Game class calls
            // LoadContent.
            graphics.ApplyChanges();
            base.Initialize();
        }

        /// <summary>
        ///     Сюда все понятно, файлам присваиваются их значения
        ///     LoadContent очевидно по рус. языку означает загрузить содержимое
        ///     в ЭТОМ классе "LoadContent" вызывает методы для создания главного меню(CreateMenuScreen())
        ///     и для начала игрового процесса(NewGameStart())
        /// </summary>
        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(GraphicsDevice);
            // Registers the batch as a game service under the SpriteBatch type.
            Services.AddService(typeof(SpriteBatch), spriteBatch);
            pauseSound = Content.Load<SoundEffect>("Sounds/pause");
            gameOverSound = Content.Load<SoundEffect>("Sounds/gameOver");

            #region hiList

            hiList = new List<Texture2D>();
            hiList.Add(Content.Load<Texture2D>("gui/arrow"));
            hiList.Add(Content.Load<Texture2D>("Enemy/Type_1/enemy_Up"));
            hiList.Add(Content.Load<Texture2D>("Enemy/Type_2/enemy_Up"));
            hiList.Add(Content.Load<Texture2D>("Enemy/Type_3/enemy_Up"));
            hiList.Add(Content.Load<Texture2D>("Enemy/Type_4/enemy_Up"));
            hiList.Add(Content.Load<Texture2D>("gui/line"));
            hiList.Add(Content.Load<Texture2D>("gui/backScore"));
            // Loaded next to the hiList textures; the same font object is passed to every screen
            // that writes text.
            font = Content.Load<SpriteFont>("Press Start K");

            #endregion

            #region infoTxt

            infoTxt = new List<Texture2D>();
            infoTxt.Add(Content.Load<Texture2D>("gui/back"));
            infoTxt.Add(Content.Load<Texture2D>("gui/tank"));
            infoTxt.Add(Content.Load<Texture2D>("gui/live"));
            infoTxt.Add(Content.Load<Texture2D>("gui/1p"));
            infoTxt.Add(Content.Load<Texture2D>("gui/level"));

            #endregion

            #region baseAnim

            baseAnimList = new List<Animation>();
            // The same Animation constructor serves every sprite; move animations here use 0.005f,
            // idle ones 1f, and the two one-time animations pass false as the last argument.
            baseAnimList.Add(new Animation(Content.Load<Texture2D>("base"), 1f, true));
            baseAnimList.Add(new Animation(Content.Load<Texture2D>("destroy_base"), 0.1f, false));

            #endregion

            #region gameSounds List

            gameSounds = new List<SoundEffect>();
            gameSounds.Add(Content.Load<SoundEffect>("Sounds/hi"));
            gameSounds.Add(Content.Load<SoundEffect>("Sounds/total"));

            #endregion

            #region shootAnim

            // String keys: a misspelled key only shows up as a KeyNotFoundException when it is
            // looked up.
            ShootSoundList = new Dictionary<string, SoundEffect>();
            ShootSoundList.Add("blockSound", Content.Load<SoundEffect>("Sounds/block"));
            ShootSoundList.Add("eraseSound", Content.Load<SoundEffect>("Sounds/brickErase"));
            ShootSoundList.Add("shootSound", Content.Load<SoundEffect>("Sounds/shoot"));
            ShootAnimList = new Dictionary<string, Animation>();
            ShootAnimList.Add("moveUp", new Animation(Content.Load<Texture2D>("Shoot/shoot_Up"), 1f, true));
            ShootAnimList.Add("moveDown", new Animation(Content.Load<Texture2D>("Shoot/shoot_Down"), 1f, true));
            ShootAnimList.Add("moveLeft", new Animation(Content.Load<Texture2D>("Shoot/shoot_Left"), 1f, true));
            ShootAnimList.Add("moveRight", new Animation(Content.Load<Texture2D>("Shoot/shoot_Right"), 1f, true));

            #endregion

            #region AnimList load

            // Keys are move, idle and godMode for each of four directions, plus portal and
            // destroy.
            animList = new Dictionary<string, Animation>();
            animList.Add("moveUp", new Animation(Content.Load<Texture2D>("Player/me_moveUp"), 0.005f, true));
            animList.Add("moveDown", new Animation(Content.Load<Texture2D>("Player/me_moveDown"), 0.005f, true));
            animList.Add("moveLeft", new Animation(Content.Load<Texture2D>("Player/me_moveLeft"), 0.005f, true));
            animList.Add("moveRight", new Animation(Content.Load<Texture2D>("Player/me_moveRight"), 0.005f, true));
            animList.Add("idleUp", new Animation(Content.Load<Texture2D>("Player/me_Up"), 1f, true));
            animList.Add("idleDown", new Animation(Content.Load<Texture2D>("Player/me_Down"), 1f, true));
            animList.Add("idleLeft", new Animation(Content.Load<Texture2D>("Player/me_Left"), 1f, true));
            animList.Add("idleRight", new Animation(Content.Load<Texture2D>("Player/me_Right"), 1f, true));
            animList.Add("portal", new Animation(Content.Load<Texture2D>("portal"), 0.1f, true));
            animList.Add("destroy", new Animation(Content.Load<Texture2D>("destroy"), 0.1f, false));
            animList.Add("godModeUp", new Animation(Content.Load<Texture2D>("Player/godMode/me_Up"), 0.08f, true));
            animList.Add("godModeDown", new Animation(Content.Load<Texture2D>("Player/godMode/me_Down"), 0.08f, true));
            animList.Add("godModeLeft", new Animation(Content.Load<Texture2D>("Player/godMode/me_Left"), 0.08f, true));
            animList.Add("godModeRight",
                new Animation(Content.Load<Texture2D>("Player/godMode/me_Right"), 0.08f, true));

            #endregion

            #region Enemy Anim List

            // The array starts with null entries, so each of the eight dictionaries is created
            // before anything is put into it.
            enemyAnimList = new Dictionary<string, Animation>[8];
            for (int i = 0; i < 8; i++)
                enemyAnimList[i] = new Dictionary<string, Animation>();
            // One Animation object is stored under the empty key of all eight enemy types.
            var emptyAnim = new Animation(Content.Load<Texture2D>("empty"), 0.1f, false);

            #region Тип Tank

            // Index 0 reads from the Type_1 folder; each later index is one below its folder
            // number.
            enemyAnimList[0]["moveUp"] =
                new Animation(Content.Load<Texture2D>("Enemy/Type_1/enemy_moveUp"), 0.005f, true);
            enemyAnimList[0]["moveDown"] =
                new Animation(Content.Load<Texture2D>("Enemy/Type_1/enemy_moveDown"), 0.005f, true);
            enemyAnimList[0]["moveLeft"] =
                new Animation(Content.Load<Texture2D>("Enemy/Type_1/enemy_moveLeft"), 0.005f, true);
            enemyAnimList[0]["moveRight"] =
                new Animation(Content.Load<Texture2D>("Enemy/Type_1/enemy_moveRight"), 0.005f, true);
            enemyAnimList[0]["idleUp"] = new Animation(Content.Load<Texture2D>("Enemy/Type_1/enemy_Up"), 1f, true);
            enemyAnimList[0]["idleDown"] = new Animation(Content.Load<Texture2D>("Enemy/Type_1/enemy_Down"), 1f, true);
            enemyAnimList[0]["idleLeft"] = new Animation(Content.Load<Texture2D>("Enemy/Type_1/enemy_Left"), 1f, true);
            enemyAnimList[0]["idleRight"] = new Animation(Content.Load<Texture2D>("Enemy/Type_1/enemy_Right"), 1f, true);
            // Taken from the entries already in animList rather than loaded again, which is why
            // animList is filled first.
            enemyAnimList[0]["portal"] = animList["portal"];
            enemyAnimList[0]["empty"] = emptyAnim;
            enemyAnimList[0]["destroy"] = animList["destroy"];

            #endregion

            #region Тип Light-Gun

            enemyAnimList[1]["moveUp"] =
                new Animation(Content.Load<Texture2D>("Enemy/Type_2/enemy_moveUp"), 0.005f, true);
            enemyAnimList[1]["moveDown"] =
                new Animation(Content.Load<Texture2D>("Enemy/Type_2/enemy_moveDown"), 0.005f, true);
            enemyAnimList[1]["moveLeft"] =
                new Animation(Content.Load<Texture2D>("Enemy/Type_2/enemy_moveLeft"), 0.005f, true);
            enemyAnimList[1]["moveRight"] =
                new Animation(Content.Load<Texture2D>("Enemy/Type_2/enemy_moveRight"), 0.005f, true);
            enemyAnimList[1]["idleUp"] = new Animation(Content.Load<Texture2D>("Enemy/Type_2/enemy_Up"), 1f, true);
            enemyAnimList[1]["idleDown"] = new Animation(Content.Load<Texture2D>("Enemy/Type_2/enemy_Down"), 1f, true);
            enemyAnimList[1]["idleLeft"] = new Animation(Content.Load<Texture2D>("Enemy/Type_2/enemy_Left"), 1f, true);
            enemyAnimList[1]["idleRight"] = new Animation(Content.Load<Texture2D>("Enemy/Type_2/enemy_Right"), 1f, true);
            enemyAnimList[1]["portal"] = animList["portal"];
            enemyAnimList[1]["empty"] = emptyAnim;
            enemyAnimList[1]["destroy"] = animList["destroy"];

            #endregion

            #region Тип Armored

            enemyAnimList[2]["moveUp"] =
                new Animation(Content.Load<Texture2D>("Enemy/Type_3/enemy_moveUp"), 0.005f, true);
            enemyAnimList[2]["moveDown"] =
                new Animation(Content.Load<Texture2D>("Enemy/Type_3/enemy_moveDown"), 0.005f, true);
            enemyAnimList[2]["moveLeft"] =
                new Animation(Content.Load<Texture2D>("Enemy/Type_3/enemy_moveLeft"), 0.005f, true);
            enemyAnimList[2]["moveRight"] =
                new Animation(Content.Load<Texture2D>("Enemy/Type_3/enemy_moveRight"), 0.005f, true);
            enemyAnimList[2]["idleUp"] = new Animation(Content.Load<Texture2D>("Enemy/Type_3/enemy_Up"), 1f, true);
            enemyAnimList[2]["idleDown"] = new Animation(Content.Load<Texture2D>("Enemy/Type_3/enemy_Down"), 1f, true);
            enemyAnimList[2]["idleLeft"] = new Animation(Content.Load<Texture2D>("Enemy/Type_3/enemy_Left"), 1f, true);
            enemyAnimList[2]["idleRight"] = new Animation(Content.Load<Texture2D>("Enemy/Type_3/enemy_Right"), 1f, true);
            enemyAnimList[2]["portal"] = animList["portal"];
            enemyAnimList[2]["empty"] = emptyAnim;
            enemyAnimList[2]["destroy"] = animList["destroy"];

            #endregion

            #region Тип Boss

            enemyAnimList[3]["moveUp"] =
                new Animation(Content.Load<Texture2D>("Enemy/Type_4/enemy_moveUp"), 0.005f, true);
            enemyAnimList[3]["moveDown"] =
                new Animation(Content.Load<Texture2D>("Enemy/Type_4/enemy_moveDown"), 0.005f, true);
            enemyAnimList[3]["moveLeft"] =
                new Animation(Content.Load<Texture2D>("Enemy/Type_4/enemy_moveLeft"), 0.005f, true);
            enemyAnimList[3]["moveRight"] =
                new Animation(Content.Load<Texture2D>("Enemy/Type_4/enemy_moveRight"), 0.005f, true);
            enemyAnimList[3]["idleUp"] = new Animation(Content.Load<Texture2D>("Enemy/Type_4/enemy_Up"), 1f, true);
            enemyAnimList[3]["idleDown"] = new Animation(Content.Load<Texture2D>("Enemy/Type_4/enemy_Down"), 1f, true);
            enemyAnimList[3]["idleLeft"] = new Animation(Content.Load<Texture2D>("Enemy/Type_4/enemy_Left"), 1f, true);
            enemyAnimList[3]["idleRight"] = new Animation(Content.Load<Texture2D>("Enemy/Type_4/enemy_Right"), 1f, true);
            enemyAnimList[3]["portal"] = animList["portal"];
            enemyAnimList[3]["empty"] = emptyAnim;
            enemyAnimList[3]["destroy"] = animList["destroy"];
            // Index 3 alone gets G and Y sets for every move and idle direction, with 0.4f on the
            // move animations.
            enemyAnimList[3]["moveUpG"] =
                new Animation(Content.Load<Texture2D>("Enemy/Type_4/enemy_moveUp_G"), 0.4f, true);
            enemyAnimList[3]["moveDownG"] =
                new Animation(Content.Load<Texture2D>("Enemy/Type_4/enemy_moveDown_G"), 0.4f, true);
            enemyAnimList[3]["moveLeftG"] =
                new Animation(Content.Load<Texture2D>("Enemy/Type_4/enemy_moveLeft_G"), 0.4f, true);
            enemyAnimList[3]["moveRightG"] =
                new Animation(Content.Load<Texture2D>("Enemy/Type_4/enemy_moveRight_G"), 0.4f, true);
            enemyAnimList[3]["idleUpG"] = new Animation(Content.Load<Texture2D>("Enemy/Type_4/enemy_Up_G"), 1f, true);
            enemyAnimList[3]["idleDownG"] =
                new Animation(Content.Load<Texture2D>("Enemy/Type_4/enemy_Down_G"), 1f, true);
            enemyAnimList[3]["idleLeftG"] =
                new Animation(Content.Load<Texture2D>("Enemy/Type_4/enemy_Left_G"), 1f, true);
            enemyAnimList[3]["idleRightG"] =
                new Animation(Content.Load<Texture2D>("Enemy/Type_4/enemy_Right_G"), 1f, true);
            enemyAnimList[3]["moveUpY"] =
                new Animation(Content.Load<Texture2D>("Enemy/Type_4/enemy_moveUp_Y"), 0.4f, true);
            enemyAnimList[3]["moveDownY"] =
                new Animation(Content.Load<Texture2D>("Enemy/Type_4/enemy_moveDown_Y"), 0.4f, true);
            enemyAnimList[3]["moveLeftY"] =
                new Animation(Content.Load<Texture2D>("Enemy/Type_4/enemy_moveLeft_Y"), 0.4f, true);
            enemyAnimList[3]["moveRightY"] =
                new Animation(Content.Load<Texture2D>("Enemy/Type_4/enemy_moveRight_Y"), 0.4f, true);
            enemyAnimList[3]["idleUpY"] = new Animation(Content.Load<Texture2D>("Enemy/Type_4/enemy_Up_Y"), 1f, true);
            enemyAnimList[3]["idleDownY"] =
                new Animation(Content.Load<Texture2D>("Enemy/Type_4/enemy_Down_Y"), 1f, true);
            enemyAnimList[3]["idleLeftY"] =
                new Animation(Content.Load<Texture2D>("Enemy/Type_4/enemy_Left_Y"), 1f, true);
            enemyAnimList[3]["idleRightY"] =
                new Animation(Content.Load<Texture2D>("Enemy/Type_4/enemy_Right_Y"), 1f, true);

            #endregion

            #region Тип Bugatti

            enemyAnimList[4]["moveUp"] =
                new Animation(Content.Load<Texture2D>("Enemy/Type_5/enemy_moveUp"), 0.005f, true);
            enemyAnimList[4]["moveDown"] =
                new Animation(Content.Load<Texture2D>("Enemy/Type_5/enemy_moveDown"), 0.005f, true);
            enemyAnimList[4]["moveLeft"] =
                new Animation(Content.Load<Texture2D>("Enemy/Type_5/enemy_moveLeft"), 0.005f, true);
            enemyAnimList[4]["moveRight"] =
                new Animation(Content.Load<Texture2D>("Enemy/Type_5/enemy_moveRight"), 0.005f, true);
            enemyAnimList[4]["idleUp"] = new Animation(Content.Load<Texture2D>("Enemy/Type_5/enemy_Up"), 1f, true);
            enemyAnimList[4]["idleDown"] = new Animation(Content.Load<Texture2D>("Enemy/Type_5/enemy_Down"), 1f, true);
            enemyAnimList[4]["idleLeft"] = new Animation(Content.Load<Texture2D>("Enemy/Type_5/enemy_Left"), 1f, true);
            enemyAnimList[4]["idleRight"] = new Animation(Content.Load<Texture2D>("Enemy/Type_5/enemy_Right"), 1f, true);
            enemyAnimList[4]["portal"] = animList["portal"];
            enemyAnimList[4]["empty"] = emptyAnim;
            enemyAnimList[4]["destroy"] = animList["destroy"];

            #endregion

            #region Тип Wolfswagen

            enemyAnimList[5]["moveUp"] =
                new Animation(Content.Load<Texture2D>("Enemy/Type_6/enemy_moveUp"), 0.005f, true);
            enemyAnimList[5]["moveDown"] =
                new Animation(Content.Load<Texture2D>("Enemy/Type_6/enemy_moveDown"), 0.005f, true);
            enemyAnimList[5]["moveLeft"] =
                new Animation(Content.Load<Texture2D>("Enemy/Type_6/enemy_moveLeft"), 0.005f, true);
            enemyAnimList[5]["moveRight"] =
                new Animation(Content.Load<Texture2D>("Enemy/Type_6/enemy_moveRight"), 0.005f, true);
            enemyAnimList[5]["idleUp"] = new Animation(Content.Load<Texture2D>("Enemy/Type_6/enemy_Up"), 1f, true);
            enemyAnimList[5]["idleDown"] = new Animation(Content.Load<Texture2D>("Enemy/Type_6/enemy_Down"), 1f, true);
            enemyAnimList[5]["idleLeft"] = new Animation(Content.Load<Texture2D>("Enemy/Type_6/enemy_Left"), 1f, true);
            enemyAnimList[5]["idleRight"] = new Animation(Content.Load<Texture2D>("Enemy/Type_6/enemy_Right"), 1f, true);
            enemyAnimList[5]["portal"] = animList["portal"];
            enemyAnimList[5]["empty"] = emptyAnim;
            enemyAnimList[5]["destroy"] = animList["destroy"];

            #endregion

            #region Тип Arbus

            enemyAnimList[6]["moveUp"] =
                new Animation(Content.Load<Texture2D>("Enemy/Type_7/enemy_moveUp"), 0.005f, true);
            enemyAnimList[6]["moveDown"] =
                new Animation(Content.Load<Texture2D>("Enemy/Type_7/enemy_moveDown"), 0.005f, true);
            enemyAnimList[6]["moveLeft"] =
                new Animation(Content.Load<Texture2D>("Enemy/Type_7/enemy_moveLeft"), 0.005f, true);
            enemyAnimList[6]["moveRight"] =
                new Animation(Content.Load<Texture2D>("Enemy/Type_7/enemy_moveRight"), 0.005f, true);
            enemyAnimList[6]["idleUp"] = new Animation(Content.Load<Texture2D>("Enemy/Type_7/enemy_Up"), 1f, true);
            enemyAnimList[6]["idleDown"] = new Animation(Content.Load<Texture2D>("Enemy/Type_7/enemy_Down"), 1f, true);
            enemyAnimList[6]["idleLeft"] = new Animation(Content.Load<Texture2D>("Enemy/Type_7/enemy_Left"), 1f, true);
            enemyAnimList[6]["idleRight"] = new Animation(Content.Load<Texture2D>("Enemy/Type_7/enemy_Right"), 1f, true);
            enemyAnimList[6]["portal"] = animList["portal"];
            enemyAnimList[6]["empty"] = emptyAnim;
            enemyAnimList[6]["destroy"] = animList["destroy"];

            #endregion

            #region Тип Motors

            enemyAnimList[7]["moveUp"] =
                new Animation(Content.Load<Texture2D>("Enemy/Type_8/enemy_moveUp"), 0.005f, true);
            enemyAnimList[7]["moveDown"] =
                new Animation(Content.Load<Texture2D>("Enemy/Type_8/enemy_moveDown"), 0.005f, true);
            enemyAnimList[7]["moveLeft"] =
                new Animation(Content.Load<Texture2D>("Enemy/Type_8/enemy_moveLeft"), 0.005f, true);
            enemyAnimList[7]["moveRight"] =
                new Animation(Content.Load<Texture2D>("Enemy/Type_8/enemy_moveRight"), 0.005f, true);
            enemyAnimList[7]["idleUp"] = new Animation(Content.Load<Texture2D>("Enemy/Type_8/enemy_Up"), 1f, true);
            enemyAnimList[7]["idleDown"] = new Animation(Content.Load<Texture2D>("Enemy/Type_8/enemy_Down"), 1f, true);
            enemyAnimList[7]["idleLeft"] = new Animation(Content.Load<Texture2D>("Enemy/Type_8/enemy_Left"), 1f, true);
            enemyAnimList[7]["idleRight"] = new Animation(Content.Load<Texture2D>("Enemy/Type_8/enemy_Right"), 1f, true);
            enemyAnimList[7]["portal"] = animList["portal"];
            enemyAnimList[7]["empty"] = emptyAnim;
            enemyAnimList[7]["destroy"] = animList["destroy"];

            #endregion

            #endregion

            #region mapTxt List

            // Block textures for the map, in the order mapTxt's field comment gives.
            mapTxt = new List<Texture2D>();
            mapTxt.Add(Content.Load<Texture2D>("wall"));
            mapTxt.Add(Content.Load<Texture2D>("stone"));
            mapTxt.Add(Content.Load<Texture2D>("water"));
            mapTxt.Add(Content.Load<Texture2D>("grass"));
            mapTxt.Add(Content.Load<Texture2D>("ice"));

            #endregion

            #region soundList

            // The player's sound effects, looked up by these string keys.
            soundList = new Dictionary<string, SoundEffect>();
            soundList.Add("moveSound", Content.Load<SoundEffect>("Sounds/move"));
            soundList.Add("dieSound", Content.Load<SoundEffect>("Sounds/buh"));
            soundList.Add("engineSound", Content.Load<SoundEffect>("Sounds/engine"));
            soundList.Add("bonusSound", Content.Load<SoundEffect>("Sounds/getBonus"));
            soundList.Add("lifeSound", Content.Load<SoundEffect>("Sounds/getLife"));
            soundList.Add("skillSound", Content.Load<SoundEffect>("Sounds/star"));

            #endregion

            #region bonusList

            bonusList = new List<Texture2D>();
            // The loop runs i from 1 to 6, so six textures are added and bonusList[0] is bonus_1.
            for (int i = 1; i <= 6; i++)
                bonusList.Add(Content.Load<Texture2D>("Bonus/bonus_" + i));

            #endregion

            stageGui = Content.Load<Texture2D>("gui/stage");
            introSound = Content.Load<SoundEffect>("Sounds/intro");

            // Builds the level 1 cls and newGame now: hi, created below, needs newGame.HiScore. In
            // this first call hi is still null, so Watch is skipped, and no gBaseClass component
            // is in Components yet, so nothing is disposed.
            NewGameStart();

            #region Game Over Screen

            gameOver = new GameOverScreen(this, Content.Load<Texture2D>("gui/gameover_screen"));
            // When the game over screen's timer expires, the handler returns to the menu.
            gameOver.TimeExpired += OnGameOverTimeExpired;
            Components.Add(gameOver);

            #endregion

            // The menu's PLAY action shows the cls built by NewGameStart above.
            CreateMenuScreen();

            #region Finish Screen

            finishScreen = new FinishGameScreen(this, Content.Load<Texture2D>("gui/finish"));
            Components.Add(finishScreen);

            #endregion

            #region HiScore screen

            // levelNumber and newGame.HiScore are passed when the screen is built; NewGameStart hands
            // every later stage to it through Watch.
            hi = new HiScoreScreen(this, font, hiList, gameSounds, levelNumber, newGame.HiScore);
            hi.TimeExpired += OnHiScoreTimeExpired;
            Components.Add(hi);

            #endregion

            // Of all the screens built here, this method shows only the menu.
            menu.Show();
        }

        protected override void UnloadContent()
        {
            // Releases everything loaded through Content, which is the one loader this class uses.
            Content.Unload();
        }

        /// <summary>
        ///     "NewGameStart" метод в котором создаются "cls"(ChangeLevelScreen) и "newGame"(новая игра)
        /// </summary>
        private void NewGameStart()
        {
            // The objects of the stage that is replaced, and its two screens, leave the field.
            foreach (gBaseClass obj in Components.OfType<gBaseClass>().Where(c => !(c is Screen) || c == cls || c == newGame).ToList())
                obj.Dispose();

            // Built with the current levelNumber. The Hided handler reads the newGame field when
            // it runs, not now, so it shows the GameScreen assigned a few lines below.
            cls = new ChangeLevelScreen(this, stageGui, font, levelNumber);
            cls.Hided += (s, e) =>
            {
                IsStarted = false;
                newGame.Show();
                IsInGame = true;
            };
            Components.Add(cls);

            // Receives the current levelNumber and every shared list and dictionary from
            // LoadContent.
            newGame = new GameScreen(this, levelNumber, bonusList, animList, soundList, enemyAnimList, ShootSoundList,
                ShootAnimList, baseAnimList, mapTxt, introSound, infoTxt, font);
            newGame.LevelCompleted += OnLevelCompleted;
            newGame.GameOver += OnGameOver;
            Components.Add(newGame);
            // hi is null only during the call from LoadContent; every later call points hi at the
            // new GameScreen and level.
            if (hi != null)
                hi.Watch(newGame, levelNumber);
            IsStarted = true;
            // Clearing the flag lets a stage built after a game over run through to hi again
            // without being treated as lost.
            isGameOver = false;
        }

        /// <summary>
        ///     метод "CreateMenuScreen" создает главное меню при  запуске игры.
        /// </summary>
        private void CreateMenuScreen()
        {
            // Two items, PLAY then EXIT; the index the menu moves over follows this order.
            var menuItemsList = new List<MenuItem>(2);
            // Создание опции "PLAY" главного меню и присаивание действия
            System.Action playGame = () =>
            {
                // Example: after Escape on level 3 and PLAY, levelNumber is 3, so a fresh level 3
                // stage is built. After Escape on level 1, levelNumber is 1 and isGameOver false,
                // so the same cls and newGame are shown again.
                menu.Hide();
                // On the first PLAY, cls and newGame from LoadContent are still unused, so they
                // are reused. After a game over or once past the first level, both are built again
                // so the new level number and a new stage reach them.
                if (levelNumber > 1 || isGameOver)
                {
                    NewGameStart();
                }
                // The stage begins with cls; its Hided event later shows newGame and sets
                // IsInGame.
                cls.Show();
                IsStarted = true;
            };

            // создание опции "EXIT" главного меню и присаивание действия
            System.Action exitGame = () => { Exit(); };

            // The vector and the colour are handed to MenuItem as given; the action is what
            // DoItemAction runs for that item.
            menuItemsList.Add(new MenuItem(Content.Load<Texture2D>("gui/1player"), new Vector2(180, 657), Color.White,
                playGame));
            menuItemsList.Add(new MenuItem(Content.Load<Texture2D>("gui/exit"), new Vector2(180, 688), Color.DarkGray,
                exitGame));

            // Built with the player's right-facing texture and the start screen background, then
            // added to Components like every other screen.
            menu = new MenuScreen(this, Content.Load<Texture2D>("Player/me_Right"),
                Content.Load<Texture2D>("gui/startScreen"), menuItemsList);
            Components.Add(menu);
        }

        /// <summary>
        ///     Обработка клавиатуры для управления игрой
        /// </summary>
        private void KeyboardHandle()
        {
            #region Управление менюшкой

            // One keyboard snapshot serves every check this frame.
            KeyboardState ks = Keyboard.GetState();

            //... изменить поле CurrentItem для его выбора
            if (menu.Enabled)
            {
                #region Клавиши меню

                bool up = ks.IsKeyDown(Keys.Up); // Выбор следующего элемента ВВЕРХ
                bool down = ks.IsKeyDown(Keys.Down); // Выбор следующего элемента ВНИЗ

                // Acts only on the frame a key goes down: holding Up for three frames moves the
                // selection once, because isUp is already true on the second and third.
                if (up && !isUp)
                    menu.CurrentItem--;
                if (down && !isDown)
                    menu.CurrentItem++;

                isUp = up;
                isDown = down;

                // Enter is not edge-checked, so DoItemAction runs on each frame Enter is down
                // while menu.Enabled is true.
                if (ks.IsKeyDown(Keys.Enter))
                    menu.DoItemAction();

                #endregion
            }

            if (newGame.Enabled)
            {
                if (ks.IsKeyDown(Keys.Escape))
                {
                    // Escape hides the stage and shows the menu but keeps the stage, so the PLAY
                    // action decides whether to rebuild it.
                    newGame.Hide();
                    menu.Show();
                    IsInGame = false;
                    // P works only in a level, so a pause left on here would stop the menu's screens.
                    isPaused = false;
                }
            }

            #endregion

            #region Пауза

            // The pause toggle is read only while a stage is being played.
            if (IsInGame)
            {
                #region Клавиша паузы

                var pause = ks.IsKeyDown(Keys.P);

                // Toggles only on the frame P goes down, and the pause sound plays on each toggle.
                if (pause && !isPauseKeyDown)
                {
                    pauseSound.Play();
                    isPaused = !isPaused;
                }

                // Stored outside the toggle check so that releasing P is also recorded.
                isPauseKeyDown = pause;

                #endregion
            }

            #endregion
        }

        #region Events

        /// <summary>
        ///     Убираем игровой экран и показываем таблицу очков(hi).
        /// </summary>
        private void OnLevelCompleted(object sender, System.EventArgs e)
        {
            // Clearing IsInGame stops P from pausing while hi is shown.
            IsInGame = false;
            newGame.Hide();
            hi.Show();
        }

        private void OnGameOver(object sender, System.EventArgs e)
        {
            IsInGame = false;
            // Recorded so that hi's expiry goes to the game over screen and the next PLAY builds a
            // new stage.
            isGameOver = true;
            newGame.Hide();
            hi.Show();
        }

        /// <summary>
        ///     Убрать Highscore Screen("hi"); если игрок проиграл - переход на "GameOver screen", если нет то переход к
        ///     следующему уровню
        /// </summary>
        private void OnHiScoreTimeExpired(object sender, System.EventArgs e)
        {
            // Both outcomes of a stage pass through hi; this handler runs when its timer expires.
            hi.Hide();

            if (isGameOver)
            {
                // A lost game leaves levelNumber unchanged, so the next stage starts from the same
                // level.
                gameOver.Show();
                gameOverSound.Play();
            }
            else
            {
                // Example: after level 2 is completed, levelNumber becomes 3 and LevelPath(3) is
                // checked.
                levelNumber++;
                // With no file for the next level the whole game is finished.
                if (!System.IO.File.Exists(GameScreen.LevelPath(levelNumber)))
                {
                    // The return leaves levelNumber one past the last level that has a file.
                    finishScreen.Show();
                    return;
                }
                // The next level's stage is shown at once and its new cls is not shown; IsStarted
                // stays true from NewGameStart, unlike the cls route, which sets it false.
                NewGameStart();
                newGame.Show();
                IsInGame = true;
            }
        }

        private void OnGameOverTimeExpired(object sender, System.EventArgs e)
        {
            // Returning to the menu leaves isGameOver true, so PLAY rebuilds the stage.
            gameOver.Hide();
            menu.Show();
        }

        #endregion

        private void DrawPauseMessage(GameTime time)
        {
            // Runs only from Draw while paused; when the pause ends, pauseTime and frame keep
            // their values, so the blink resumes where it stopped.
            pauseTime += time.ElapsedGameTime.TotalSeconds;

            // The body sets pauseTime to 0, so the loop runs at most once per call and any time
            // past 0.3 is dropped. Example: at 0.016 seconds a frame, the 19th frame reaches 0.304
            // and switches frame.
            while (pauseTime > 0.3f)
            {
                pauseTime = 0f;
                // (0 + 1) % 2 is 1 and (1 + 1) % 2 is 0, so frame alternates between showing and
                // hiding the text.
                frame = (frame + 1) % 2;
            }

            // The text has layer depth 0.55; under BackToFront sorting the depth sets its place
            // among the components' sprites, not the order of the draw calls.
            if (frame == 1)
                spriteBatch.DrawString(font, "PAUSE", new Vector2(170, 210), Color.Red, 0.0f, new Vector2(0, 0), 1,
                    SpriteEffects.None, 0.55f);
        }

        /// <summary>
        ///     Обработка клавиатуры и, если нет паузы, обновление компонентов игры
        /// </summary>
        protected override void Update(GameTime gameTime)
        {
            // Keyboard handling comes before the pause check, so P and Escape still work while
            // components are frozen.
            KeyboardHandle();

            // Если пауза не нажата, то обновляем
            if (!isPaused)
                base.Update(gameTime);
        }

        protected override void Draw(GameTime gameTime)
        {
            graphics.GraphicsDevice.Clear(Color.Black);
            // One Begin and End around base.Draw, so every component must draw through the batch
            // while it is open.
            spriteBatch.Begin(SpriteSortMode.BackToFront, BlendState.AlphaBlend);

            if (isPaused)
                DrawPauseMessage(gameTime);
            base.Draw(gameTime);

            spriteBatch.End();
        }

        protected override void Dispose(bool disposing)
        {
            // NewGameStart disposed earlier stages, so only the current cls and newGame remain to
            // dispose here.
            menu.Dispose();
            newGame.Dispose();
            gameOver.Dispose();
            cls.Dispose();
            hi.Dispose();
            finishScreen.Dispose();
            base.Dispose(disposing);
        }
    }
}
