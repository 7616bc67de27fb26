using System.Text;
using Newtonsoft.Json;
using Play;
using Xunit;

[Collection("state")]
public class LoginTests
{
    // One game row as the answer lists it: Game[0] the id, Game[n] = "g<n>" for n = 1..17, Game[15] enabled.
    private static object[] GameRow(int id)
    {
        object[] row = new object[18];
        row[0] = id;
        for (int n = 1; n < 18; n++)
            row[n] = "g" + n;
        // Column 15 must be "1" for the game to count as enabled. The asserts read the name from
        // column 7, the folder from 5, the play file from 13 and the arguments from 14.
        row[15] = "1";
        return row;
    }

    // The answer's keys are hidden strings: the stand-in gives their ids.
    private static string Answer(string user, string password, Dictionary<string, string> form)
    {
        // Wrong credentials get an answer without user or game data, so nothing may be registered.
        if (form["username"] != user || form["password"] != password)
            return JsonConvert.SerializeObject(new Dictionary<string, object> { { "success", false }, { "err", "wrong" } });
        return JsonConvert.SerializeObject(new Dictionary<string, object>
        {
            { "success", true },
            { StringTable.Get(1857331667), user },
            { StringTable.Get(1857338383), 42 },
            { StringTable.Get(1857399891), "token" },
            { StringTable.Get(1857338417), "nick" },
            { StringTable.Get(1857338404), "avatar" },
            { StringTable.Get(1857402974), new[] { GameRow(7), GameRow(8) } },
        });
    }

    // APIRequest escapes each key and value.
    private static Dictionary<string, string> Form(string body)
    {
        // Only the values are unescaped; the keys are plain words.
        return body.Split('&').Select(p => p.Split('='))
            .ToDictionary(p => p[0], p => Uri.UnescapeDataString(p[1]));
    }

    [Theory]
    [InlineData("pw", true)]
    [InlineData("bad", false)]
    public async Task LoggingInRegistersTheUserAndTheGamesOfTheAnswer(string password, bool logged)
    {
        using var server = new LoopbackHttp((request, body) => (200, Encoding.UTF8.GetBytes(Answer("ann", "pw", Form(body)))));
        Config.Data["api_url"] = server.Url;
        // The callback completes this; WaitAsync throws after 20 seconds if it never runs, which
        // fails the test.
        var done = new TaskCompletionSource();
        try
        {
            LoginRequest.Send("ann", password, () => done.TrySetResult());
            await done.Task.WaitAsync(TimeSpan.FromSeconds(20));

            // The login must take exactly one request.
            Assert.Equal(new[] { "POST /api/login" }, server.Requests);
            Assert.Equal(logged, quameLia.IsLogged());
            Assert.Equal(logged, Games.IsGameByID(7) && Games.IsGameByID(8));
            if (logged)
            {
                // The numeric 42 from the answer must land in MyData unchanged.
                Assert.Equal(42, quameLia.MyData[StringTable.Get(1857402800)]);
                Assert.Equal("g7", Games.GetGameNameByID(7));
                Assert.Equal("g5", Games.GetGameFolderByID(7));
                Assert.Equal("g13", Games.GetPlayFileByID(8));
                Assert.Equal("g14", Games.GetPlayArgumentsByID(8));
                Assert.True(Games.IsGameEnabled(7));
            }
        }
        finally
        {
            // Login fills static state; clearing all of it keeps later tests in the collection
            // from seeing these games.
            Config.Data.Remove("api_url");
            quameLia.MyData.Clear();
            quameLia.Data.Clear();
            Games._games.Clear();
            Games.GameStates.Clear();
            Games.nFirstGame = 0;
        }
    }

    [Fact]
    public async Task AnUnreachableServerStillEndsTheLogin()
    {
        // Nothing listens on a free port, so the request fails, and the callback must still fire.
        Config.Data["api_url"] = "http://127.0.0.1:" + TestSupport.FreePort() + "/";
        var done = new TaskCompletionSource();
        try
        {
            LoginRequest.Send("ann", "pw", () => done.TrySetResult());
            await done.Task.WaitAsync(TimeSpan.FromSeconds(20));

            Assert.False(quameLia.IsLogged());
        }
        finally
        {
            Config.Data.Remove("api_url");
        }
    }
}
