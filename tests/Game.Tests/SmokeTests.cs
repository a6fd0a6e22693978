using Xunit;

public class SmokeTests
{
	[Fact]
	public void MenuShowsItsButtons()
	{
		Launch.Fresh();
		Assert.Contains("button button play", Launch.Run("look"));
	}
}
