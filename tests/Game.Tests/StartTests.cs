// The start: the scene reaches the main menu with the saved level, best score and skins applied.
using Xunit;

namespace Game.Tests
{
	public class StartTests : SceneTest
	{
		[Fact]
		public void TheGameStartsOnTheMainMenu()
		{
			string screen = Game.Screen();

			Assert.True(Scene.MainMenu.gameObject.activeSelf);
			Assert.False(Scene.CoreGameMenu.gameObject.activeSelf);
			Assert.Contains("Level: 1", screen);
			Assert.Contains("BestScore: 0", screen);
			Assert.NotNull(Scene.Core.CurrentCanon);
			Assert.Equal(Scene.App.CurrentCanonSkin.prefab.name, Scene.Core.CurrentCanon.name.Replace("(Clone)", ""));
			Assert.NotNull(Scene.Ambiance.LastAmbiance);
			NoExceptionLogged();
		}
	}
}
