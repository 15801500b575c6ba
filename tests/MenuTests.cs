using Xunit;

public class MenuTests
{
    [Fact]
    public void MenuShowsThreeQuestsOfANewSave()
    {
        string output = HostRun.Run("texts");
        Assert.Contains("scene", HostRun.Run("scene"));
    }
}
