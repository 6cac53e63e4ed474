/*
 * Builds a level from a text file on the first Update, then runs it: terrain, the base, the player
 * and twenty enemy icons for the side panel are added to the game's component list. Each later
 * Update may spawn one enemy and checks whether twenty have been destroyed. Draw paints the side
 * panel and, once the base or the player raises GameOver, a scrolling "GAME OVER" banner. The
 * counters numberOfEnemies, spawnedEnemies and destroyedEnemies are public fields; this class only
 * increments the first two and reads the third. Draw does nothing until the first Update has built
 * the level.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using BattleCity.GameObjects;
using BattleCity.Classes;

namespace BattleCity.GUI
{
    public class GameScreen: Screen
    {
        private Rectangle scrBounds;
               
        private Texture2D txtBack;
        private Texture2D txtWall;
        private Texture2D txtStone;
        private Texture2D txtWater;
        private Texture2D txtGrass;
        private Texture2D txtIce;
        private Texture2D txtTankGUI;
        private Texture2D txtLiveGUI;
        private Texture2D txtFirstPlayerGUI;
        private Texture2D txtLevelGUI;
        
        SpriteFont gameFont;
        
        /// <summary>
        /// One string per map row, 26 rows in all, each character a tile code that AddSprites turns
        /// into a component.
        /// </summary>
        private List<string> Level;
        /// <summary>
        /// One byte per character of the last line of the level file; AddEnemies reads it by
        /// spawnedEnemies, so it needs at least 20 entries.
        /// </summary>
        public List<byte> enemyList;
        private byte levelNumber;

        /// <summary>
        /// Makes the intro sound play on the first Update only.
        /// </summary>
        private bool isNewGame;
        /// <summary>
        /// Guards the one-time level build in Update and makes Draw skip frames until that build
        /// has run.
        /// </summary>
        private bool gameNotStarted;
        /// <summary>
        /// Set by OnGameOver from the base or the player; from then on Draw shows the banner.
        /// </summary>
        private bool isGameOver;
        /// <summary>
        /// Pixels the banner rises per Draw, and seconds it must rest before GameOver is raised.
        /// </summary>
        private int gameOverTextSpeed = 2;
        private int gameOverTextDelay = 1;

        public int HiScore
        {
            get;
            set;
        }

        public event EventHandler GameOver;       
        public event EventHandler LevelCompleted;
        
        public List<TankGUI> tankList;
                
        /// <summary>
        /// Spawn tiles on the top row, in tile units, at columns 0, 13 and 24; posNum cycles
        /// through them.
        /// </summary>
        private List<Vector2> enemiesPosition;       
        private List<Texture2D> bonusList;

        private Dictionary<string, Animation> animList;                        
        private Dictionary<string, SoundEffect> soundList;
        private Dictionary<string, Animation>[] enemyAnimList;
        
        public Dictionary<string, SoundEffect> ShootSoundList;
        public Dictionary<string, Animation> ShootAnimList;
        List<Animation> baseAnimList;

        private AnimationPlayer enemySprite;
        private AnimationPlayer baseSprite;
        public AnimationPlayer shootSprite;

        private SoundEffect introSound;

        private string path;
        public Me player;
        public Base baseObj;

        private Rectangle recSprite = new Rectangle(0, 0, 16, 16);
        private Rectangle recSprite32 = new Rectangle(0, 0, 32, 32);

        /// <summary>
        /// Enemies currently counted on the field; AddEnemies spawns freely below 3 and waits at 3.
        /// </summary>
        public byte numberOfEnemies;
        public byte spawnedEnemies;        
        public byte destroyedEnemies;
        /// <summary>
        /// Index of the next spawn point, wrapped back to 0 once it passes 2, so spawns rotate 0,
        /// 1, 2, 0, ...
        /// </summary>
        private byte posNum;

        public List<byte> DestroyedEnemiesList;
        /// <summary>
        /// Number of Update calls since the level was built; AddEnemies uses it to hold back a
        /// fourth enemy.
        /// </summary>
        private int count;

        Vector2 GSplashPos;
        Vector2 OSplashPos;
        /// <summary>
        /// _splashTopPos is the Y at which the banner stops rising; _waitTime is the game time of
        /// its last move.
        /// </summary>
        double _splashTopPos = 0;
        double _waitTime = 0;
        
        /// <summary>
        /// The screen starts hidden and disabled. map must hold wall, stone, water, grass and ice
        /// textures in that order, and iface must hold background, tank icon, life icon, player
        /// label and level icon.
        /// </summary>
        public GameScreen(BattleCityGame _game, byte number, List<Texture2D> bon, Dictionary<string, Animation> me, Dictionary<string, SoundEffect> soundMe, Dictionary<string, Animation>[] enemyAnim, Dictionary<string,SoundEffect> shootSound, Dictionary<string, Animation> shootAnim,List<Animation> baseAnim, List<Texture2D> map, SoundEffect intro, List<Texture2D> iface, SpriteFont font):base(_game)
        {
            this.Visible = false;
            this.Enabled = false;
                       
            _sprBatch = (SpriteBatch)Game.Services.GetService(typeof(SpriteBatch));           
                       
            scrBounds = new Rectangle(0, 0, 416, 416);

            isNewGame = true;
            gameNotStarted = true;
            levelNumber = number;
            
            #region Создание списка enemiesPosition - точек появления врагов на карте

            enemiesPosition = new List<Vector2>(3);
            enemiesPosition.Add( new Vector2(0, 0)); 
            enemiesPosition.Add( new Vector2(13, 0));
            enemiesPosition.Add(new Vector2(24, 0));
            
            #endregion
            
            bonusList = bon;
                        
            animList = me;
            soundList = soundMe;
            enemyAnimList = enemyAnim;
            ShootSoundList = shootSound;
            ShootAnimList = shootAnim;
            baseAnimList = baseAnim;

            txtWall = map[0];
            txtStone = map[1];
            txtWater = map[2];
            txtGrass = map[3];
            txtIce = map[4];
            introSound = intro;

            txtBack = iface[0];
            txtTankGUI = iface[1];
            txtLiveGUI = iface[2];
            txtFirstPlayerGUI = iface[3];
            txtLevelGUI = iface[4];
                                    
            gameFont = font;

            GSplashPos = new Vector2();
            OSplashPos = new Vector2();

            // Centres the text across the play field only; the side panel's width is subtracted.
            GSplashPos.X = OSplashPos.X = (_game.GameScreenSize.X - BattleCityGame.InfoPanelSize - gameFont.MeasureString("GAME").X) / 2;
            // The banner starts just below the screen's bottom edge so that it scrolls up into
            // view.
            GSplashPos.Y = _game.GameScreenSize.Y + 2;
            OSplashPos.Y = GSplashPos.Y + gameFont.MeasureString("GAME").Y + 2;
            // Centres the two-line block vertically: two line heights plus the 2-pixel gap. With a
            // height of 416 and a 20-pixel line, (416 - 40 - 2) / 2 = 187.
            _splashTopPos = (_game.GameScreenSize.Y - gameFont.MeasureString("GAME").Y * 2 - 2) / 2;
            
            DestroyedEnemiesList = new List<byte>();                        
        }

        /// <summary>
        /// The file of the given level, relative to the game's working folder.
        /// </summary>
        public static string LevelPath(byte number)
        {
            // For example, level 3 gives "Content/Levels/3.txt".
            return String.Format("Content/Levels/{0}.txt", number);
        }

        /// <summary>
        /// Reads 26 map rows and then one enemy line. The first row fixes the width, and each of
        /// the next 25 must match it or an exception is thrown. A file that ends early throws
        /// NullReferenceException with the 1-based count of rows read after the first.
        /// </summary>
        private void ConstructLevel()
        {            
            path = LevelPath(levelNumber);

            using (StreamReader sr = new StreamReader(path))
            {
                string line = sr.ReadLine();
                int cols = line.Length;
                Level = new List<string>();
                
                enemyList = new List<byte>(20);

                Level.Add(line);
                //  Считывание выполняется построчно, сначала строки уровня, затем строка с врагами.
                
                for (int i = 0; i < 25; i++)
                {
                    line = sr.ReadLine();                                                     

                    if (line == null)
                    {
                        throw new NullReferenceException(String.Format("Пустая строка ({0}) в файле с уровнем №{1}", i + 1, levelNumber));
                    }

                    if (line.Length != cols)
                    {
                        // Level.Count here is the 0-based index of the rejected row, because it
                        // has not been added yet.
                        throw new Exception(String.Format("The length of line {0} is different from all preceeding lines.", Level.Count));
                    }

                    Level.Add(line);                    
                }

                // Each character must be a single digit: Convert.ToByte("3") gives 3, a letter
                // throws FormatException. If this line is missing, line is null and the foreach
                // throws.
                line = sr.ReadLine();
                byte enemyType;

                foreach (char unit in line)
                {
                    enemyType = Convert.ToByte(unit.ToString());
                    enemyList.Add(enemyType);
                }
            }

        }

        //  Добавление на форму всех объектов на карте.
        private void AddSprites()
        {
            // Scans a fixed 26 by 26 grid, so rows shorter than 26 characters throw
            // IndexOutOfRangeException. If '1' appears more than once, the last in row-then-column
            // order wins; if it is absent, the player starts at (0, 0).
            int playerRow = 0;  //  Переменная для хранения координаты Y, в каждой строке, игрока в файле с уровнем
            int playerCol = 0;  //  Переменная для хранения координаты X, в каждом столбце, игрока в файле с уровнем            

            for (int i = 0; i < 26; i++)
            {
                for (int j = 0; j < 26; j++)
                {            
                    //  Добавление объекта кустов в список игровых компонентов.
                     if (Level[i][j] == 'G')
                            Game.Components.Add(new Grass(Game as BattleCityGame, ref txtGrass, new Vector2(j, i)));

                    //  Поиск на мап базы. Добавление объекта базы в список игровых компонентов.
                     if (Level[i][j] == 'b')
                     { baseObj = new Base(Game as BattleCityGame, ref baseSprite, new Vector2(j, i), baseAnimList, soundList["dieSound"]);
                     // A destroyed base ends the game through the same handler as the player.
                     baseObj.GameOver += new EventHandler(OnGameOver);
                     Game.Components.Add(baseObj);                     
                     }
                     
                    //  Добавление объекта стен в список игровых компонентов                        
                    if (Level[i][j] == '#')
                            Game.Components.Add(new Wall(Game as BattleCityGame, ref txtWall, new Vector2(j, i)));

                    //  Добавление кирпичной стены в сиписок игровых компонентов
                    if (Level[i][j] == '@')
                        Game.Components.Add(new Stone(Game as BattleCityGame, ref txtStone, new Vector2(j, i)));

                    //  Добавление объекта воды в список игровых компонентов
                    if (Level[i][j] == '~')
                                Game.Components.Add(new Water(Game as BattleCityGame, ref txtWater, new Vector2(j, i)));

                    //  Добавление объекта льда в список игровых компонентов
                    if (Level[i][j] == '$')
                        Game.Components.Add(new Ice(Game as BattleCityGame, ref txtIce, new Vector2(j, i)));
                    
                    //  Инициализация значений переменных координат игрока                 
                    if (Level[i][j] == '1')
                    {
                        playerRow = i;
                        playerCol = j;
                    }
                }
            }

            // The player is created after the scan because its start tile is known only then.
            player = new Me(Game as BattleCityGame, ref _sprite, new Vector2(playerCol, playerRow), ref animList, ref soundList);
                       
            // The player's own GameOver also leads to the banner.
            player.GameOver += new EventHandler(OnGameOver);
            Game.Components.Add(player);
        }

        //  Добавление на уровень до 3 вражеских объектов. И до 20 за уровень. 
        private void AddEnemies()
        {

            // Called on every Update and spawns at most one enemy per call, never more than 20 per
            // level, reading enemyList[0] to enemyList[19] in order. Below 3 enemies one spawns at
            // once; at exactly 3 a fourth waits until count reaches 400. For example, the first
            // three Updates place enemies at spawn points 0, 1 and 2.
            if (spawnedEnemies < 20)
            {

                if (numberOfEnemies < 3)
                {
                    byte enemyType = enemyList[spawnedEnemies];

                    if (posNum > 2)
                        posNum = 0;
                    // Each enemy gets the player and base so it can act on them; Content.Load
                    // returns the cached sound after the first load.
                    Game.Components.Add(new Enemy(Game as BattleCityGame, ref enemySprite, enemiesPosition[posNum], enemyAnimList, enemyType, Game.Content.Load<SoundEffect>("Sounds/kill"), player, baseObj));                    
                    posNum++; numberOfEnemies++; spawnedEnemies++;
                    
                }

                else if (numberOfEnemies == 3 && count >= 400)
                {
                    byte enemyType = enemyList[spawnedEnemies];

                    if (posNum > 2)
                        posNum = 0;

                    Game.Components.Add(new Enemy(Game as BattleCityGame, ref enemySprite, enemiesPosition[posNum], enemyAnimList, enemyType, Game.Content.Load<SoundEffect>("Sounds/kill"), player, baseObj));
                    posNum++; numberOfEnemies++; spawnedEnemies++;                    
                }
            }
        }

        //  Метод добавления бонусов на карту
        public void AddBonuses()
        {
            Random random = new Random();
            // Picks one of the six bonus textures; the index is also passed to Bonus as its kind, so
            // bonusList order must match the kinds Bonus expects.
            int index = random.Next(0, 6);
            // The random index also goes to Bonus as its kind, so bonusList order must match the
            // kinds Bonus expects.
            Texture2D txt = bonusList[index];

            Game.Components.Add(new Bonus(Game as BattleCityGame, txt, index));
        }

        //  Метод добавления графического интерфейса
        private void AddGUI()
        {
            // Builds 10 rows of 2 icons, one per enemy of the level, numbered x + 1 + 2y in tile
            // units right of the 26-column map. For example, y = 3, x = 1 gives number 8 at list
            // index 7, which matches the order of adding, so tankList[x + 2*y] is the icon just
            // added.
            tankList = new List<TankGUI>();            

            for (int y = 0; y < 10; y++)
            {
                for (int x = 0; x < 2; x++)
                {
                    tankList.Add(new TankGUI(Game, ref txtTankGUI, new Vector2(26 + x + 1.0625f, 1 + y + 0.0625f), recSprite, (byte)(x + 1 + 2 * y)));
                    Game.Components.Add(tankList[x + 2*y]);
                }
            }            
        }
               
        private void CheckGameState()
        {
            // Twenty is the same total that AddEnemies will spawn in a level.
            if (destroyedEnemies == 20)
                if(LevelCompleted != null)
                           LevelCompleted(this, new EventArgs());
        }

        private void OnGameOver(object sender, EventArgs e)
        {
            // Only sets the flag; the banner itself is drawn and timed in Draw.
            isGameOver = true;            
        }

        /// <summary>
        /// Runs once per Draw after game over. While the top word is at or below _splashTopPos both
        /// words rise by gameOverTextSpeed and _waitTime is reset. Once they stop, GameOver is
        /// raised after more than gameOverTextDelay seconds have passed since the last move.
        /// </summary>
        private void DrawGameOver(SpriteBatch spriteBatch, GameTime gameTime)
        {            
            spriteBatch.DrawString(gameFont, "GAME", GSplashPos, Color.Red, 0, new Vector2(), 1, SpriteEffects.None, 0.55f);
            spriteBatch.DrawString(gameFont, "OVER", OSplashPos, Color.Red, 0, new Vector2(), 1, SpriteEffects.None, 0.55f);

            if (GSplashPos.Y >= _splashTopPos)
            {
                GSplashPos.Y -= gameOverTextSpeed;
                OSplashPos.Y -= gameOverTextSpeed;
                _waitTime = gameTime.TotalGameTime.TotalSeconds;
            }
            else
            {                
                if (GameOver != null)
                    if(gameTime.TotalGameTime.TotalSeconds - _waitTime > gameOverTextDelay)
                        GameOver(this, new EventArgs());                
            }
        }
        
        /// <summary>
        /// Order matters on the first call: ConstructLevel fills Level, which AddSprites reads;
        /// AddSprites creates player and baseObj, which AddEnemies passes to each enemy.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            if (gameNotStarted)
            {
                gameNotStarted = false;
                ConstructLevel();
                AddGUI();
                AddSprites();
            }
            count++;            
            if (isNewGame)
            {
                introSound.Play();
                isNewGame = false;
            }
                        
            AddEnemies();
            CheckGameState();

            base.Update(gameTime);
        }

        /// <summary>
        /// Paints the side panel at layer depth 0.9 over a full-screen background at depth 1.0; the
        /// banner uses 0.55.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // The level and player are built on the first Update; a screen shown during another
            // component's Update is drawn before it, so there is nothing to draw yet.
            if (gameNotStarted)
                return;

            #region Отрисовка графического интерфейса
            
            //  Фон на графическом интерфейсе
            SpriteBatch sprBatch = (SpriteBatch)Game.Services.GetService(typeof(SpriteBatch));          
            sprBatch.Draw(txtBack, new Rectangle(0, 0, 480, 416), null, Color.White, 0, new Vector2(0, 0),
            SpriteEffects.None, 1.0f);

            //  Отрисовка иконки жизней
            sprBatch.Draw(txtLiveGUI, new Rectangle(430, 256, 16, 16), null, Color.White, 0, new Vector2(0, 0),
            SpriteEffects.None, 0.900f);
            
            //  Отрисовка слова "Player" (на английском, без I_P, игрок первый)
            sprBatch.Draw(txtFirstPlayerGUI, new Rectangle(430, 240, 32, 16), null, Color.White, 0, new Vector2(0, 0),
            SpriteEffects.None, 0.900f);                                   
                           
            //  Отрисовка графической иконки номера уровня
            sprBatch.Draw(txtLevelGUI, new Rectangle(428, 336, 32, 32), null, Color.White, 0, new Vector2(0, 0),
            SpriteEffects.None, 0.900f);
            
            //  Запись цифры номера текущего уровня
            sprBatch.DrawString(gameFont, levelNumber.ToString(), new Vector2(444, 368), Color.Black, 0, new Vector2(0, 0), 1, SpriteEffects.None, 0.9f);

            //  Запись цифры количесва жизней (доступен диапазон в два разряда)
            if (player.Lives >= 0 && player.Lives <= 50)
                sprBatch.DrawString(gameFont, player.Lives.ToString(), new Vector2(448, 258), Color.Black, 0, new Vector2(0, 0), 1, SpriteEffects.None, 0.900f);
            else
                sprBatch.DrawString(gameFont, "0", new Vector2(448, 258), Color.Black);

            
            #endregion
                        
            //  Отрисовка экрана окончания игры
            if (isGameOver)
            {
                DrawGameOver(sprBatch, gameTime); 
            }

            // Draws the components held by the base screen after the panel and banner.
            base.Draw(gameTime);
        }

    }
}
