using Xunit;
using GoogleContactPlugin.GoogleContactImpl;
public class Probe
{
    [Fact]
    public void Runs()
    {
        Assert.True(new GoogleContactImpl().LogOn("a@b", "c"));
    }
}
