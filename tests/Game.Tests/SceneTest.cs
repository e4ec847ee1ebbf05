// Test base: a fresh save folder and a freshly built scene for each test, driven as the example's commands drive it.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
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
			// The screens and logs format numbers in the current culture; the tests read them as written in the invariant one.
			CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
			Directory.CreateDirectory(saveDir);
			Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", saveDir);
			Start();
		}

		/// <summary>Builds the scene and lets it settle, on seeded random draws so that every run plays alike.</summary>
		void Start()
		{
			Game = new GameConsole();
			UnityEngine.Random.InitState(1);
			typeof(CoreController).GetField("random", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(Scene.Core, new System.Random(1));
			Game.Wait(0.5f);
		}

		/// <summary>Quits the program and starts it again on the same save folder.</summary>
		protected void Restart()
		{
			Start();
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
