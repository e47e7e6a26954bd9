using Xunit;

public class MenuTests
{
    [Fact]
    public void J1_StartShowsTheMenuAfterSignInIsRefused()
    {
        string output = PlayerRun.Play("show");
        Assert.Contains("== MainMenuScene", output);
        Assert.Contains("Login failed", output);
        Assert.Contains("<ButtonClassic>", output);
        Assert.DoesNotContain("CanvasSignIn", output);
        Assert.DoesNotContain("Exception", output);
    }
}
