using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Play;
using Xunit;

[Collection("state")]
public class NetworkTests : IDisposable
{
    const int Game = 7;
    static string K(int id) => StringTable.ok(id);
    static readonly string CacheFile = Path.Combine(Utility.GetAppDataDirectory(), K(1857399069), K(1857332215), K(1857332197) + Game + K(1857332205));

    public NetworkTests() { Reset(); }

    public void Dispose() { Reset(); }

    static void Reset()
    {
        if (File.Exists(CacheFile)) File.Delete(CacheFile);
        quameLia.Data.Clear();
    }

    // The game's regions as the API lists them: name -> host, weight and a further field.
    static void Regions(params (string name, string host, int weight)[] regions)
    {
        var list = new JObject();
        foreach (var r in regions)
            list[r.name] = new JObject { [K(1857331972)] = r.host, [K(1857331977)] = r.weight, [K(1857400136)] = r.name + "-tag" };
        quameLia.Data[K(1857331990)] = new JObject { [Game.ToString()] = list };
    }

    // The worker's completion comes on a thread-pool thread.
    static Dictionary<string, object> Probe()
    {
        var done = new TaskCompletionSource<Dictionary<string, object>>();
        new Network(Game).Probe(r => done.TrySetResult(r));
        Assert.True(done.Task.Wait(30000), "no callback");
        return done.Task.Result;
    }

    [Fact]
    public void Probe_PicksLowestPingPlusWeight_AndCachesItEncrypted()
    {
        // An empty host never answers, so that region is left out despite its weight of 0.
        Regions(("far", "127.0.0.1", 100), ("near", "127.0.0.1", 5), ("down", "", 0));

        Dictionary<string, object> result = Probe();

        Assert.Equal("near", result[K(1857399127)]);
        Assert.InRange((int)result[K(1857399110)], 5, 7);
        Assert.Equal("near-tag", result[K(1857400136)].ToString());
        Assert.Equal(new[] { "far", "near" }, ((Dictionary<string, int>)result[K(1857333169)]).Keys.OrderBy(k => k));
        var cached = JObject.Parse(Play.Rijndael.DecryptFromC(File.ReadAllText(CacheFile), K(1857332030)));
        Assert.Equal("near", (string)cached[K(1857399127)]);
    }

    [Fact]
    public void Probe_NoRegionAnswers_GivesDefaults()
    {
        Regions(("down", "", 0));

        Dictionary<string, object> result = Probe();

        Assert.False(result.ContainsKey(K(1857399127)));
        Assert.Equal(0, result[K(1857399110)]);
        Assert.Equal(0, ((Dictionary<string, int>)result[K(1857333169)])[K(1857401668)]);
    }

    // A cache between 1 and 1200 seconds old that decrypts with the program's key is used instead of
    // pinging; an old one, one from the future or one under another key is probed afresh.
    [Theory]
    [InlineData(60, true, true)]
    [InlineData(1300, true, false)]
    [InlineData(-600, true, false)]
    [InlineData(60, false, false)]
    public void Probe_ReusesOnlyAYoungReadableCache(int age, bool programKey, bool reused)
    {
        Regions(("fresh", "127.0.0.1", 5));
        string json = JsonConvert.SerializeObject(new Dictionary<string, object>
        {
            [K(1857399127)] = "cached",
            [K(1857399110)] = 9,
            [K(1857333169)] = new Dictionary<string, int> { ["cached"] = 4 },
        });
        Directory.CreateDirectory(Path.GetDirectoryName(CacheFile));
        File.WriteAllText(CacheFile, Play.Rijndael.EncryptForC(json, programKey ? K(1857332030) : "another key"));
        File.SetLastWriteTimeUtc(CacheFile, DateTime.UtcNow.AddSeconds(-age));

        Dictionary<string, object> result = Probe();

        Assert.Equal(reused ? "cached" : "fresh", result[K(1857399127)]);
        Assert.IsType<Dictionary<string, int>>(result[K(1857333169)]);
    }
}
