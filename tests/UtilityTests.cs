/*
 * Checks helper extensions by their outputs: enum parsing and cyclic stepping, time formatting,
 * colour hex and range checks, binary file serialisation, and coroutine and instantiation helpers
 * run frame by frame. The first class needs no running program. The second joins the "program"
 * collection, so its tests do not run in parallel with others in it. Each of its tests starts
 * TestProgram, adds a bare Runner component to host coroutines, and advances time with Host
 * frames.
 */
using System;
using System.Collections;
using System.IO;
using StandIn;
using UnityEngine;
using Xunit;

public class UtilityTests
{
    enum Season { Spring, Summer, Autumn, Winter }

    [Fact]
    public void EnumUtilParsesListsAndWraps()
    {
        // Parsing ignores case here: lower-case "autumn" gives Autumn, and an unknown name throws
        // an ArgumentException or a subtype of it.
        Assert.Equal(Season.Autumn, EnumUtil.ParseEnum<Season>("autumn"));
        Assert.ThrowsAny<ArgumentException>(() => EnumUtil.ParseEnum<Season>("monsoon"));
        Assert.Equal(new[] { Season.Spring, Season.Summer, Season.Autumn, Season.Winter }, EnumUtil.GetValueList<Season>());
        // Change steps through the declared order and wraps at both ends: Winter plus one gives
        // Spring, and Spring minus one gives Winter.
        Assert.Equal(Season.Spring, Season.Winter.Change(1));
        Assert.Equal(Season.Winter, Season.Spring.Change(-1));
        Assert.Equal(Season.Autumn, Season.Summer.Change(1));
    }

    /// <summary>
    /// The columns are seconds, then the expected FormatTimeLeft, FormatTimeLeftShort,
    /// FormatTimeLeftOneUnit and FormatTimer text. For 90000 s only the long form uses days (1d
    /// 1h); the others stop at hours (25h) or minutes (1500:00).
    /// </summary>
    [Theory]
    [InlineData(60, "60 sec", "60s", "60s", "60")]
    [InlineData(61, "1m 1s", "1m1s", "61s", "1:01")]
    [InlineData(125, "2m 5s", "2m5s", "125s", "2:05")]
    [InlineData(181, "3m 1s", "3m1s", "3m", "3:01")]
    [InlineData(3660, "1h 1m", "1h1m", "61m", "61:00")]
    [InlineData(10800, "3h", "3h", "3h", "180:00")]
    [InlineData(90000, "1d 1h", "25h", "25h", "1500:00")]
    public void IntExtFormatsTimes(int seconds, string left, string leftShort, string oneUnit, string timer)
    {
        Assert.Equal(left, seconds.FormatTimeLeft());
        Assert.Equal(leftShort, seconds.FormatTimeLeftShort());
        Assert.Equal(oneUnit, seconds.FormatTimeLeftOneUnit());
        Assert.Equal(timer, seconds.FormatTimer());
    }

    [Fact]
    public void IntExtFullAndSingleUnitForms()
    {
        // The expected strings keep a trailing space after "2 minutes" and read "1 hours 1
        // minutes" for 3660 s, so these literals must change together with FormatTimeFull.
        Assert.Equal("2 minutes ", 120.FormatTimeFull());
        Assert.Equal("1 hours 1 minutes", 3660.FormatTimeFull());
        // Only the largest whole unit is kept, rounded down: 59.9 s gives 59 seconds, 90 s gives
        // the singular 1 minute, and 180000 s (about 2.08 days) gives 2 days.
        Assert.Equal("59 seconds", 59.9.FormatTimeSingle());
        Assert.Equal("1 minute", 90.0.FormatTimeSingle());
        Assert.Equal("2 days", 180000.0.FormatTimeSingle());
    }

    [Fact]
    public void ColorExtHexAndRange()
    {
        // Each channel becomes two hex digits, and alpha is not written: 0.5 gives 7F (127), 1
        // gives FF and 0 gives 00.
        Assert.Equal("7FFF00", new Color(0.5f, 1f, 0f).ToHex());
        // The bounds are per channel and inclusive, since green 0.5 passes between 0.5 and 0.5. In
        // the next check, green 0.7 is above 0.6, so the whole colour fails.
        Assert.True(new Color(0.5f, 0.5f, 0.5f).IsBetween(new Color(0.4f, 0.5f, 0f), new Color(0.6f, 0.5f, 1f)));
        Assert.False(new Color(0.5f, 0.7f, 0.5f).IsBetween(new Color(0.4f, 0.5f, 0f), new Color(0.6f, 0.6f, 1f)));
    }

    class Score : ISerialisable2
    {
        public string name;
        public int points;

        /// <summary>
        /// The fields are written in the order Deserialise reads them back, so reordering only one
        /// side breaks the round trip.
        /// </summary>
        public void Serialise(BinaryWriter writer)
        {
            writer.Write(name);
            writer.Write(points);
        }

        public void Deserialise(BinaryReader reader)
        {
            name = reader.ReadString();
            points = reader.ReadInt32();
        }
    }

    [Fact]
    public void Serialise2UtilsRoundTripsThroughAFile()
    {
        // A fresh GUID name keeps this run from sharing a file with any other.
        var file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".bin");
        new Score { name = "colony", points = 42 }.WriteSerialisation(file);
        var read = new Score();
        read.ReadSerialisation(file);
        File.Delete(file);

        Assert.Equal("colony", read.name);
        Assert.Equal(42, read.points);
        // After the delete, ReadSerialisation throws FileNotFoundException, so reading does not
        // create the file.
        Assert.Throws<FileNotFoundException>(() => read.ReadSerialisation(file));
    }
}

[Collection("program")]
public class FrameUtilityTests
{
    class Runner : MonoBehaviour
    {
    }

    /// <summary>
    /// Each step yields null and then the count, so for n = 3 the last value yielded, after six
    /// yields, is 3.
    /// </summary>
    static IEnumerator CountTo(int n)
    {
        for (var i = 1; i <= n; i++)
        {
            yield return null;
            yield return i;
        }
    }

    /// <summary>
    /// This fails on its second step, one frame in, so the exception is raised while the coroutine
    /// runs and not when it starts.
    /// </summary>
    static IEnumerator Fail()
    {
        yield return null;
        throw new InvalidOperationException("load failed");
    }

    [Fact]
    public void WaitForRealSecondsEndsWhilePaused()
    {
        TestProgram.Start();
        var runner = new GameObject("runner").AddComponent<Runner>();
        var done = false;
        // With a time scale of zero, only unscaled time can end the wait: after 10 frames it is
        // still waiting, and by 40 it has finished. The scale is reset at the end because Time is
        // shared with later tests.
        Time.timeScale = 0f;
        runner.StartCoroutineAndComplete(CoroutineUtil.WaitForRealSeconds(0.5f), () => done = true);

        Host.RunFrames(10);
        Assert.False(done);
        Host.RunFrames(30);
        Assert.True(done);
        Time.timeScale = 1f;
    }

    [Fact]
    public void CoroutineWithResultKeepsLastValueOrRethrows()
    {
        TestProgram.Start();
        var runner = new GameObject("runner").AddComponent<Runner>();

        var counting = runner.StartCoroutine<int>(CountTo(3));
        var failing = runner.StartCoroutine<int>(Fail());
        Host.RunFrames(10);

        Assert.Equal(3, counting.Value);
        // Reading Value rethrows the coroutine's exception with its message intact.
        Assert.Equal("load failed", Assert.Throws<InvalidOperationException>(() => failing.Value).Message);
    }

    [Fact]
    public void CompletionCallbackNeedsALiveOwner()
    {
        TestProgram.Start();
        var runner = new GameObject("runner").AddComponent<Runner>();
        var completed = false;
        runner.StartCoroutineAndComplete(CountTo(5), () => completed = true);
        Host.Frame();
        // CountTo(5) needs ten steps, so the owner is destroyed while the coroutine is still
        // midway and the callback never fires.
        UnityEngine.Object.Destroy(runner.gameObject);
        Host.RunFrames(10);

        Assert.False(completed);
    }

    [Fact]
    public void CustomInstantiateSetsThePrefabsActiveState()
    {
        TestProgram.Start();
        var prefab = new GameObject("prefab").AddComponent<Runner>();

        // After this call the prefab itself is inactive too, not just the copy.
        var hidden = prefab.CustomInstantiate(prefab, false);
        Assert.False(hidden.gameObject.activeSelf);
        Assert.False(prefab.gameObject.activeSelf);

        // The GameObject overload gives an active copy with no parent, even though the prefab is
        // now inactive.
        var shown = prefab.CustomInstantiate(prefab.gameObject);
        Assert.True(shown.activeSelf);
        Assert.Null(shown.transform.parent);
    }
}
