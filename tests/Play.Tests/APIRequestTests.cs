using System.Net;
using System.Text;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Play;
using Xunit;

/// <summary>
/// Tests in this collection run one at a time, since they share static Config and game state.
/// </summary>
[Collection("state")]
public class APIRequestTests : IDisposable
{
    private LoopbackHttp server;

    private void Serve(Func<HttpListenerRequest, string, (int, byte[])> answer)
    {
        // Each test gets its own loopback server, and api_url points every request at it.
        server = new LoopbackHttp(answer);
        Config.Set("api_url", server.Url);
    }

    public void Dispose()
    {
        server?.Dispose();
        // Cleared so that this test's api_url does not reach the next test.
        Config.Data.Clear();
    }

    static (int, byte[]) Answer(string text, int status = 200) => (status, Encoding.UTF8.GetBytes(text));

    // Callback-mode requests complete on a thread-pool thread.
    static (bool, Dictionary<string, object>) Wait(TaskCompletionSource<(bool, Dictionary<string, object>)> done)
    {
        // Ten seconds at most, so a callback that is never raised fails the test instead of
        // hanging it.
        Assert.True(done.Task.Wait(10000), "no callback");
        return done.Task.Result;
    }

    [Fact]
    public void Get_WithCallback_GivesTheParsedAnswer()
    {
        Serve((req, body) => Answer("{\"success\":true,\"path\":\"" + req.HttpMethod + " " + req.Url.AbsolutePath + "\",\"files\":[1,2]}"));
        var done = new TaskCompletionSource<(bool, Dictionary<string, object>)>();

        // With a callback, Fetch returns null at once and the answer comes only through the
        // callback.
        Assert.Null(new APIRequest("api/game/7").Fetch((ok, data) => done.TrySetResult((ok, data))));

        var (success, answer) = Wait(done);
        Assert.True(success);
        Assert.Equal("GET /api/game/7", answer["path"]);
        Assert.Equal(2, ((JArray)answer["files"]).Count);
    }

    // The form is escaped field by field and read as it comes.
    [Fact]
    public void Post_WithCallback_SendsTheFormFields()
    {
        Serve((req, body) =>
        {
            var form = HttpUtility.ParseQueryString(body);
            return Answer(JsonConvert.SerializeObject(new { success = true, method = req.HttpMethod, name = form["name"], note = form["note"] }));
        });
        var done = new TaskCompletionSource<(bool, Dictionary<string, object>)>();

        new APIRequest("api/login").Fetch((ok, data) => done.TrySetResult((ok, data)),
            new Dictionary<string, string> { { "name", "a b&c=d+%" }, { "note", null } });

        var (success, answer) = Wait(done);
        Assert.True(success);
        Assert.Equal("POST", answer["method"]);
        Assert.Equal("a b&c=d+%", answer["name"]);
        Assert.Equal(string.Empty, answer["note"]);
    }

    [Fact]
    public void Get_WithoutCallback_ReturnsTheAnswer()
    {
        Serve((req, body) => Answer("{\"success\":true,\"files\":[{\"path\":\"a\"}]}"));
        var request = new APIRequest("api/game/7");

        Dictionary<string, object> answer = request.Fetch(null, null, null);

        Assert.True(request.Success());
        Assert.Equal("a", (string)((JArray)answer["files"])[0]["path"]);
    }

    // The update check posts without a callback and reads Success(). An answer without "success"
    // cannot be read, so nothing is returned. "Y" is a success, "N" a failure.
    [Theory]
    [InlineData(200, "{\"success\":false,\"err\":\"bad\"}", true, false)]
    [InlineData(200, "{\"success\":false}", true, false)]
    [InlineData(200, "{\"success\":\"N\"}", true, false)]
    [InlineData(200, "{\"success\":\"Y\"}", true, true)]
    [InlineData(200, "{\"err\":\"bad\"}", false, false)]
    [InlineData(200, "<html>down</html>", false, false)]
    [InlineData(500, "{\"success\":true}", false, false)]
    public void Post_WithoutCallback_SuccessFollowsTheAnswer(int status, string text, bool returned, bool success)
    {
        Serve((req, body) => Answer(text, status));
        var request = new APIRequest("update");

        Dictionary<string, object> answer = request.Fetch(null, new Dictionary<string, string> { { "v", "1" } });

        Assert.Equal(success, request.Success());
        // A readable failure still returns the answer. Only a 500, or text that is not JSON with
        // "success", returns null.
        Assert.Equal(returned, answer != null);
    }

    [Fact]
    public void Post_WithoutCallback_EmptyFormIsSent()
    {
        Serve((req, body) => Answer("{\"success\":true,\"method\":\"" + req.HttpMethod + "\"}"));

        Assert.Equal("POST", new APIRequest("update").Fetch(null, new Dictionary<string, string>())["method"]);
    }

    [Theory]
    [InlineData(200, "<html>down</html>", false)]
    [InlineData(500, "{\"success\":true}", false)]
    [InlineData(200, "\uFEFF\u200B{\"success\":true}", true)]
    [InlineData(200, "{\"success\":\"Y\"}", true)]
    public void Get_WithCallback_GivesFalseOnlyForAnUnreadableAnswer(int status, string text, bool expected)
    {
        Serve((req, body) => Answer(text, status));
        var done = new TaskCompletionSource<(bool, Dictionary<string, object>)>();

        new APIRequest("api/game/7").Fetch((ok, data) => done.TrySetResult((ok, data)));

        Assert.Equal(expected, Wait(done).Item1);
    }
}
