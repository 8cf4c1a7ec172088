using UnityEngine;
using Xunit;

public class SmokeTests
{
	[Fact]
	public void LaunchShowsTheMainMenu()
	{
		using (Game g = new Game())
		{
			Assert.Equal(GameState.START, g.gm.gState);
			Assert.True(g.gm.mainPanel.activeInHierarchy);
			Assert.Equal(0, Debug.errorCount);
		}
	}
}
