using System.Text;
using Play;
using Xunit;

public class ExtraDataTests
{
    // 32 bytes of HWID, then their Adler-32 (0x82560805, from zlib) little-endian, as the stamp is laid out.
    private static byte[] Stamp(byte firstChecksumByte)
    {
        byte[] buf = new byte[36];
        Encoding.ASCII.GetBytes("0123456789abcdef0123456789ABCDEF").CopyTo(buf, 0);
        new byte[] { firstChecksumByte, 0x08, 0x56, 0x82 }.CopyTo(buf, 32);
        return buf;
    }

    [Theory]
    [InlineData(0x05, true)]
    [InlineData(0x06, false)]
    public void StampedDataPassesTheStartCheckOnlyWithItsChecksum(byte firstChecksumByte, bool passes)
    {
        byte[] buf = Stamp(firstChecksumByte);

        Assert.True(ExtraDataReader.TryParseHeader(buf, out string hwid, out uint checksum));

        Assert.Equal("0123456789abcdef0123456789ABCDEF", hwid);
        // The checksum covers the first 32 bytes only, never the four that hold it.
        Assert.Equal(0x82560805u, ExtraDataReader.ComputeAdler32(buf, 32));
        Assert.Equal(passes, ExtraDataReader.ComputeAdler32(buf, 32) == checksum);
    }

    [Fact]
    public void TheUnstampedProgramFailsTheStartCheck()
    {
        byte[] buf = new byte[36];
        // Reads the last 36 bytes of the program file, as the next assert checks.
        ExtraDataReader.GetExtraData(buf, buf.Length);

        byte[] file = File.ReadAllBytes(typeof(ExtraDataReader).Assembly.Location);
        Assert.Equal(file.Skip(file.Length - 36), buf);
        ExtraDataReader.TryParseHeader(buf, out _, out uint checksum);
        // Without a stamp those trailing bytes never carry a matching checksum.
        Assert.NotEqual(checksum, ExtraDataReader.ComputeAdler32(buf, 32));
    }
}

[Collection("state")]
public class StartArgumentTests
{
    // The argument prefixes are hidden strings: the stand-in gives their ids.
    [Theory]
    [InlineData(1857400455, " 7 ", 7, 0)]
    [InlineData(1857400458, "9", 0, 9)]
    [InlineData(1857400455, "0", 0, 0)]
    [InlineData(1857400458, "x", 0, 0)]
    public void TheStartArgumentSetsTheGameToShowOrRun(int prefix, string value, int starting, int run)
    {
        try
        {
            quameLia.ReadArguments(new[] { "play.exe", StringTable.Get(prefix) + value });

            Assert.Equal(starting, quameLia.StartingGame);
            Assert.Equal(run, quameLia.RunGame);
        }
        finally
        {
            quameLia.StartingGame = 0;
            quameLia.RunGame = 0;
        }
    }

    [Fact]
    public void AfterAnUpdateToThisVersionTheOldFileIsDeleted()
    {
        string old = Path.Combine(TestSupport.Root, "old-play.exe");
        File.WriteAllText(old, "x");

        // An argument naming this version, followed by the old file's path, deletes that file.
        quameLia.ReadArguments(new[] { "play.exe", StringTable.Get(1857335327) + Config.ClientVersion, old });

        Assert.False(File.Exists(old));
    }
}

[Collection("state")]
public class HubAndLaunchTests
{
    /// <summary>
    /// Folder at position 5, play file at 13, arguments at 14, and "1" at 15 for enabled.
    /// </summary>
    private static void Register(int id)
    {
        Games.AddGame(id, "", "", "", "", "folder" + id, "short", "name", "", "", "", "", "1", "bin/game.exe", "-x 1", "1", "0", "0");
    }

    private static void Reset()
    {
        // -1 is the value the rows use when no game is installing.
        quameLia.SetInstalling(-1);
        quameLia.State = quameLia.States.LOGIN;
        Config.Data.Remove("game_path_7_installedpath");
        Games._games.Clear();
        Games.GameStates.Clear();
        Games.nFirstGame = 0;
    }

    /// <summary>
    /// An unlisted game gets no button, an uninstalled one Install, one being installed Pause, and
    /// one waiting while another installs none. An installed game shows Play in state 2 but no
    /// button in state 3.
    /// </summary>
    [Theory]
    [InlineData(false, false, -1, 2, MainButton.None)]
    [InlineData(true, false, -1, 2, MainButton.Install)]
    [InlineData(true, false, 7, 2, MainButton.Pause)]
    [InlineData(true, false, 8, 2, MainButton.None)]
    [InlineData(true, true, -1, 2, MainButton.Play)]
    [InlineData(true, true, -1, 3, MainButton.None)]
    public void TheMainButtonInstallsPausesOrPlaysTheGame(bool registered, bool installed, int installing, int state, int action)
    {
        try
        {
            if (registered)
                Register(7);
            Register(8);
            if (installed)
                Config.Data["game_path_7_installedpath"] = TestSupport.Root;
            quameLia.SetInstalling(installing);
            quameLia.State = state;

            Assert.Equal(action, MainButton.ActionFor(7));
        }
        finally
        {
            Reset();
        }
    }

    [Fact]
    public void TheHubResumesAnUnfinishedInstallOnlyForAListedGameWithAFolder()
    {
        string key = StringTable.Get(1857335527);
        try
        {
            // With no saved setting there is nothing to resume.
            Assert.False(quameLia.ResumeInstallationIfAny());

            // A listed game without an install folder keeps the setting; one no longer listed drops it.
            Register(7);
            Config.Set(key, "7");
            Assert.False(quameLia.ResumeInstallationIfAny());
            Assert.True(Config.IsSet(key));
            Config.Set(key, "9");
            Assert.False(quameLia.ResumeInstallationIfAny());
            Assert.False(Config.IsSet(key));
        }
        finally
        {
            Reset();
        }
    }

    [Fact]
    public void TheHubInstallsWhereSearchGameLooksAndTheLaunchStartsThePlayFile()
    {
        try
        {
            Register(7);
            // The install folder is the root directory, then a fixed subfolder, then the game's
            // folder.
            Assert.Equal(Path.Combine(Utility.GetRootDirectory(), "PlayNCTW", "folder7"), MainButton.InstallFolder(7));

            Config.Data["game_path_7_installedpath"] = TestSupport.Root;
            var start = GameStart.For(7);

            // The play file resolves against the installed path, and it runs from its own folder.
            Assert.Equal(Path.Combine(TestSupport.Root, "bin", "game.exe"), start.FileName);
            Assert.Equal(Path.Combine(TestSupport.Root, "bin"), start.WorkingDirectory);
            Assert.Equal("-x 1", start.Arguments);
        }
        finally
        {
            Reset();
        }
    }
}
