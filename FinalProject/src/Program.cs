using System;

namespace FinalProject
{
	public static class Program
	{
		private static string gameQuality = "High";
		private static PenguinGame app;
		
		[STAThread]
		public static void Main(string[] args)
		{
			// The game is disposed when Run returns.
			using (PenguinGame game = Start(args))
				game.Run();
		}
		
		//reads the quality from the command line (e.g. Low) and creates the game, once
		public static PenguinGame Start(string[] args)
		{
			gameQuality = args.Length > 0 ? args[0] : "High";
			// Only the first call creates the game. Later calls return the same game with the new
			// quality.
			if (app == null)
				app = new PenguinGame();
			return app;
		}
		
		public static PenguinGame getApp() {
			return app;
		}
		
		public static string getGameQuality() {
			return gameQuality;
		}
	}
}
