// Test base: a fresh save folder and a freshly built scene for each test, driven as the example's commands drive it.
using System;
using System.IO;
using System.Linq;
using Example;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	public abstract class SceneTest : IDisposable
	{
		readonly string saveDir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
		protected GameConsole Game;
		protected GameScene Scene { get { return Game.Scene; } }

		protected SceneTest()
		{
			Directory.CreateDirectory(saveDir);
			Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", saveDir);
			Game = new GameConsole();
			Game.Wait(0.5f);
		}

		/// <summary>Quits the program and starts it again on the same save folder.</summary>
		protected void Restart()
		{
			Game = new GameConsole();
			Game.Wait(0.5f);
		}

		protected bool Logged(string text)
		{
			return Host.Log.Any(l => l.Contains(text));
		}

		protected void NoExceptionLogged()
		{
			Assert.DoesNotContain(Host.Log, l => l.StartsWith("[Exception]") || l.StartsWith("[Error]"));
		}

		public void Dispose()
		{
			Host.Unload();
			Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", null);
			try { Directory.Delete(saveDir, true); } catch (IOException) { }
		}
	}
}
