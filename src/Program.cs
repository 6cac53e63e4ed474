namespace BattleCity
{
#if WINDOWS || XBOX || LINUX
	static class Program
	{
		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		static void Main(string[] args)
		{
			using (BattleCityGame game = new BattleCityGame())
			{
				game.Run();
			}
		}
	}
#endif
}
