/*
 * Drives the example host through typed commands and checks both the scripts' fields and the
 * "name: change" lines the stubs print. Every test class derives from GameTest. Its constructor
 * sends console output to a private buffer and rebuilds the scene with Host.Build, and xUnit makes
 * a new instance per test, so each test starts fresh at 0.02 seconds. Run passes lines to
 * Host.Command, Get looks objects up by name, and Lines and Count search the captured output.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine's state is static: one test at a time, each from a fresh scene.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest
{
    private StringWriter output = new StringWriter();

    protected GameTest()
    {
        // Output is redirected before Build, so the lines printed by Build's first frame are
        // captured too.
        Console.SetOut(output);
        Host.Build();
    }

    protected static void Run(params string[] lines)
    {
        foreach (string line in lines)
        {
            Host.Command(line);
        }
    }

    protected static T Get<T>(string name)
    {
        return GameObject.Find(name).GetComponent<T>();
    }

    protected string[] Lines(string start = "")
    {
        // The buffer ends with a newline, so the split leaves one empty last line. The default
        // empty prefix keeps every line.
        return output.ToString().Split(Environment.NewLine).Where(l => l.StartsWith(start)).ToArray();
    }

    protected int Count(string line)
    {
        // Only whole lines equal to line are counted, so a longer line that starts the same way is
        // not.
        return Lines().Count(l => l == line);
    }
}

public class BookTests : GameTest
{
    private Book book => Book.instance;

    [Fact]
    public void CollectingAPageShowsItsIconLightsTheStarAndRemovesThePage()
    {
        Run("walk seargorge3");
        Assert.Equal(new[] { 3 }, book.foundPages["seargorge"]);
        Assert.Equal(1, Get<CanvasGroup>("seargorgeIcon").alpha);
        Assert.Equal(Color.white, Get<Image>("seargorgeStar").color);
        Assert.Contains("seargorge3: trigger Collect", Lines());
        Assert.Contains("seargorge3: plays collect", Lines());
        // The two waits bracket the page's removal: it is still in the scene 2.9 seconds after the
        // walk and gone by 3.1.
        Run("wait 2.9");
        Assert.NotNull(GameObject.Find("seargorge3"));
        Run("wait 0.2");
        Assert.Null(GameObject.Find("seargorge3"));
    }

    [Fact]
    public void OpeningABookLoadsItsPagesInAscendingOrderAndShowsPageZero()
    {
        // The pages are found 3 then 1 but must load as 1, 3. key 1 opens seargorge, the first
        // book.
        Run("walk seargorge3", "walk seargorge1", "key 1");
        Assert.Equal(new[] { "1", "3" }, book.pages.Select(p => p.name));
        Assert.Equal("1", Get<Image>("ThisPage").sprite.name);
        Assert.Equal("1", Get<Image>("PreviousPage").sprite.name);
        Assert.Equal(Color.clear, Get<Image>("seargorgeStar").color);
        Assert.Equal(0, Get<CanvasGroup>("Icons").alpha);
        Assert.Equal(1, Count("BookShow: BookRaised True"));
    }

    [Fact]
    public void FlippingTurnsPagesButNeverPastEitherEnd()
    {
        // fish has two pages, so the second click 0 must not turn, trigger or play anything.
        Run("walk fish2", "walk fish1", "key 2", "click 0", "click 0");
        Assert.Equal(1, book.page);
        Assert.Equal("2", Get<Image>("ThisPage").sprite.name);
        Assert.Equal("1", Get<Image>("PreviousPage").sprite.name);
        Assert.Equal(Color.clear, Get<Image>("ForwardIcon").color);
        Assert.Equal(1, Count("Book: trigger PageRight"));
        // The same limit holds at the front. pageturn plays once per real turn, so twice in all.
        Run("click 1", "click 1");
        Assert.Equal(0, book.page);
        Assert.Equal(Color.clear, Get<Image>("BackIcon").color);
        Assert.Equal(1, Count("Book: trigger PageLeft"));
        Assert.Equal(2, Count("Book: plays pageturn"));
    }

    [Fact]
    public void QHidesTheBookAndShowsTheIconsAndAHiddenBookDoesNotFlip()
    {
        // The click 0 after q must leave the book on page 0.
        Run("walk seargorge1", "walk seargorge2", "key 1", "key q", "click 0");
        Assert.Equal(1, Count("BookShow: BookRaised False"));
        Assert.Equal(1, Get<CanvasGroup>("Icons").alpha);
        Assert.Equal(0, book.page);
    }

    [Fact]
    public void EscapeQuitsTheGame()
    {
        // Main reads these lines. The escape quits, so the walk never runs and seargorge keeps no
        // pages.
        Console.SetIn(new StringReader("key escape\nwalk seargorge1\n"));
        Host.Main();
        Assert.True(Engine.quit);
        Assert.False(book.HasPages("seargorge"));
    }

    [Fact]
    public void ABookWithNoPageFoundDoesNotOpen()
    {
        // key 1 comes before any page is found. key 2 asks for fish, which still has no page after
        // seargorge1 is found.
        Run("key 1", "walk seargorge1", "key 2");
        Assert.Null(book.bookId);
        Assert.Equal(0, Count("BookShow: BookRaised True"));
    }

    [Fact]
    public void CollectingAPageAgainChangesNothing()
    {
        Run("walk seargorge1", "key 1", "walk seargorge1");
        Assert.Equal(new[] { 1 }, book.foundPages["seargorge"]);
        Assert.Equal(Color.clear, Get<Image>("seargorgeStar").color);
    }
}

public class DialogTests : GameTest
{
    [Fact]
    public void TalkersSpeakEachLineWordByWordWithAClipByItsVowelRuns()
    {
        // wait 9 runs 450 frames, which must cover all three lines and both boxes closing.
        Run("walk Dialog", "wait 9");
        Assert.Equal(new[] { "Box0: Active True", "Box1: Active True" }, Lines("Box").Take(2));
        // Substring(11) strips "Box1: text ", leaving the line as it grows one word at a time.
        Assert.Equal(new[] { "A", "A banana", "A banana for", "A banana for you" }, Lines("Box1: text ").Select(l => l.Substring(11)));
        // Substring(14, 3) keeps the first three letters of each clip name after "Dialog: plays ".
        // The eight clips match the eight words of the three lines.
        Assert.Equal("two two one thr one one one one", string.Join(" ", Lines("Dialog: plays ").Select(l => l.Substring(14, 3))));
        Assert.Equal(new[] { "Box0: Active False", "Box1: Active False" }, Lines("Box").TakeLast(2));
    }

    [Fact]
    public void LongSegmentLinesReplaceSegments()
    {
        // No command has run, so the segments must come from longSegment by the end of Build.
        Dialog.Segment[] segments = Get<Dialog>("Dialog").segments;
        Assert.Equal(new[] { 0, 1, 0 }, segments.Select(s => s.talkerId));
        Assert.Equal("A banana for you", segments[1].text);
    }

    [Fact]
    public void WalkingInWhileItPlaysStartsNothing()
    {
        // The second walk comes one second in, while the first run is still going, so its opening
        // line must appear only once.
        Run("walk Dialog", "wait 1", "walk Dialog", "wait 9");
        Assert.Equal(1, Count("Box0: Active True"));
        Assert.Equal(1, Count("Box0: text Hello"));
    }
}

public class MusicTests : GameTest
{
    [Fact]
    public void TheShuffledTracksPlayInTurnThenInTheSameOrderAgain()
    {
        MusicThinger music = Get<MusicThinger>("Music");
        AudioSource source = Get<AudioSource>("Music");
        // The clip set during Build counts as the first one played.
        List<AudioClip> played = new List<AudioClip> { source.clip };
        float started = Time.time;
        while (played.Count < 7)
        {
            Run("wait 0.02");
            if (source.clip != played.Last())
            {
                // Each switch must come no sooner than the finished clip's length and within 0.03
                // s after it, just over one 0.02 frame.
                Assert.InRange(Time.time - started, played.Last().length, played.Last().length + 0.03f);
                played.Add(source.clip);
                started = Time.time;
            }
        }
        // Seven clips make two rounds of three plus the start of a third, so every round must
        // follow the tracks array in its current order.
        Assert.Equal(music.tracks.Concat(music.tracks).Append(music.tracks[0]), played);
    }

    [Fact]
    public void AnEmptyPlaylistDisablesIt()
    {
        // This object is added after Build, so its Start runs on the first frame of the wait.
        MusicThinger music = new GameObject("Silence").AddComponent<MusicThinger>();
        music.tracks = new AudioClip[0];
        Run("wait 0.1");
        Assert.False(music.enabled);
    }

    [Fact]
    public void ShuffleKeepsEveryElement()
    {
        List<int> list = Enumerable.Range(0, 50).ToList();
        list.Shuffle();
        // Sorting back must give 0 to 49, so the shuffle neither drops nor repeats an element.
        Assert.Equal(Enumerable.Range(0, 50), list.OrderBy(n => n));
    }
}

public class SwapperTests : GameTest
{
    private SpriteRenderer renderer => Get<SpriteRenderer>("Swapper");
    private Sprite[] sprites => Get<SuperSpriteSwapper>("Swapper").sprites;

    [Fact]
    public void SpritesSwapInSequenceFlippedAtEachWrap()
    {
        List<Sprite> shown = new List<Sprite>();
        for (int frame = 0; frame < 600; frame++)
        {
            Run("wait 0.02");
            if (renderer.sprite != shown.LastOrDefault())
            {
                shown.Add(renderer.sprite);
                int i = Array.IndexOf(sprites, renderer.sprite);
                // With three sprites, sprites[(i + 2) % 3] is the one before i, wrapping round:
                // for i = 0 it is sprites[2]. This check needs exactly three files in
                // Resources/Swapper.
                Assert.True(shown.Count == 1 || sprites[(i + 2) % 3] == shown[^2]);
                // flipX must be on after an odd number of showings of sprites[0], so it toggles
                // each time the sequence wraps to the start.
                Assert.Equal(shown.Count(s => s == sprites[0]) % 2 == 1, renderer.flipX);
            }
        }
        // 600 frames are 12 seconds, in which 9 to 16 sprite changes must be seen.
        Assert.InRange(shown.Count, 9, 16);
    }

    [Fact]
    public void RandomModePicksAmongItsSprites()
    {
        Get<SuperSpriteSwapper>("Swapper").swapMode = SuperSpriteSwapper.SwapMode.Random;
        HashSet<Sprite> shown = new HashSet<Sprite>();
        for (int frame = 0; frame < 1000; frame++)
        {
            Run("wait 0.02");
            shown.Add(renderer.sprite);
        }
        // null is dropped, since the renderer can have no sprite before its first swap.
        shown.Remove(null);
        Assert.Subset(new HashSet<Sprite>(sprites), shown);
        Assert.True(shown.Count > 1);
    }
}
