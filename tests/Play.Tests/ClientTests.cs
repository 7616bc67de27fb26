using Play;
using Xunit;

// Client builds its address from hidden strings (scheme and ':'); with the stand-in the URL is
// relative and WebSocketSharp refuses it in Client's constructor, before the connect timer starts,
// so neither the message path nor the timeout can run here. What the client side of the API does:
[Collection("state")]
public class ClientTests
{
    [Theory]
    [InlineData(200, "{\"success\":true,\"games\":[1,2]}", true)]
    [InlineData(200, "{\"success\":false,\"err\":\"no\"}", false)]
    [InlineData(500, "", false)]
    public void Games_Initialize_keeps_the_API_data_only_when_the_API_answers(int status, string body, bool kept)
    {
        using var api = new LoopbackHttp((request, _) => (status, System.Text.Encoding.UTF8.GetBytes(body)));
        Config.Data["api_url"] = api.Url;
        try
        {
            Games.Initialize();

            Assert.Equal(new[] { "GET /api/data" }, api.Requests);
            Assert.Equal(kept, Games.bGotAPI);
            Assert.Equal(kept ? body : string.Empty, quameLia.APIData);
        }
        finally
        {
            Config.Data.Remove("api_url");
            Games.bGotAPI = false;
            quameLia.APIData = string.Empty;
        }
    }
}
