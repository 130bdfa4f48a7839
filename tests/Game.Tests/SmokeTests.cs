using Xunit;

public class SmokeTests
{
	[Fact]
	public void SingleRunEndsWhenCaught()
	{
		Game g = new Game();
		Assert.Contains("menu MainMenu", g.Screen());
		g.StartSingleRace();
		g.Gallop(3);
		g.Run("wait 40");
		Assert.Contains("menu ", g.Screen());
		System.Console.WriteLine(g.Screen());
	}
}
