namespace BattleCity.Classes
{    
    /// <summary>
    /// HiScoreTimeExpiredEventArgs - Класс агрументов события при окончании времени, отводимого на ввод имени
    /// </summary>
    public class HiScoreTimeExpiredEventArgs
    {
        //  Статус игры. Проверяет, нужно ли заканчивать игру или же начать новый этап.
        private bool _isGameOver;

        /// <summary>
        /// Получает или задает значение статуса игры
        /// </summary>
        public bool IsGameOver
        {
            get { return _isGameOver; }
            set { _isGameOver = value; }
        }

        /// <summary>
        /// Конструктор устновки значания статуса игры.
        /// </summary>
        /// <param name="isGameOver"> Входящей параметр - признак окончания игры </param>
        public HiScoreTimeExpiredEventArgs(bool isGameOver)
        {
            _isGameOver = isGameOver;                        
        }
    }
}
