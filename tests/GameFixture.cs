using System;
using System.Collections.Generic;
using System.Reflection;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

using FinalProject;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	//the game as Program starts it, stepped one frame at a time
	public class GameFixture : IDisposable
	{
		public PenguinGame Game;
		
		public GameFixture()
		{
			Game = Program.Start(new string[0]);
			Game.RunOneFrame();
		}
		
		public void Step(int frames)
		{
			for (int i = 0; i < frames; i++)
				Game.RunOneFrame();
		}
		
		//holds the keys down (the keyboard state MonoGame reads), none when empty
		public static void Hold(params Keys[] keys)
		{
			List<Keys> down = (List<Keys>)typeof(Keyboard).GetField("_keys", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
			down.Clear();
			down.AddRange(keys);
		}
		
		//a key pressed for one frame and released for one
		public void Tap(Keys key)
		{
			Hold(key);
			Step(1);
			Hold();
			Step(1);
		}
		
		public void Dispose()
		{
			Hold();
			Game.Dispose();
		}
	}
	
	[CollectionDefinition("Game")]
	public class GameCollection : ICollectionFixture<GameFixture>
	{
	}
}
