using Xunit;
public class SmokeTests : GameTest
{
    [Fact]
    public void Boots()
    {
        Boot();
        Assert.Contains("主页", Screen());
        StartGame(0);
        Assert.Contains("波1", Screen());
    }
}
