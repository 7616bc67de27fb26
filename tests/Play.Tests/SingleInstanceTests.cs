using Xunit;

public class SingleInstanceTests
{
    [Fact]
    public async Task ASecondStartHandsItsArgumentsToTheFirst()
    {
        // A random name keeps parallel runs and leftover instances from meeting.
        string name = "pt" + Guid.NewGuid().ToString("N").Substring(0, 8);
        var received = new TaskCompletionSource<IList<string>>();
        try
        {
            Assert.True(SingleInstance.Initialize(name, new[] { "play.exe" }, args => received.TrySetResult(args)));

            // The second start returns false and forwards its arguments; its own callback throws,
            // so it must never run.
            Assert.False(SingleInstance.Initialize(name, new[] { "play.exe", "PlayGame=5" }, args => throw new InvalidOperationException()));

            Assert.Equal(new[] { "play.exe", "PlayGame=5" }, await received.Task.WaitAsync(TimeSpan.FromSeconds(10)));
        }
        finally
        {
            // Frees the name so later tests can be first again.
            SingleInstance.Release();
        }
    }

    [Fact]
    public void AfterReleaseTheNextStartIsTheFirst()
    {
        string name = "pt" + Guid.NewGuid().ToString("N").Substring(0, 8);
        try
        {
            Assert.True(SingleInstance.Initialize(name, new[] { "play.exe" }, args => { }));
            SingleInstance.Release();

            // Release must free the name fully, or this start would be taken for a second one.
            Assert.True(SingleInstance.Initialize(name, new[] { "play.exe" }, args => { }));
        }
        finally
        {
            SingleInstance.Release();
        }
    }
}
