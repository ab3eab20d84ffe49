/*
 * Drives the game through Game.Start and Game.Play as a player would, then reads the results back
 * with GameObject.Find, component fields and the shared win-conditions asset. Each test calls
 * Game.Start, which makes new assets, clears the quit flag and loads the main menu. EnterLevel
 * then walks the menus into a level. A "rope" line replaces the rope's particles before the frames
 * that follow, so every check sees the flags that the level scripts computed from that shape.
 * Frames runs bare frames where a test needs finer timing than the hundred frames after each Play.
 */
using System.Collections.Generic;
using System.Linq;
using Obi;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Each job run as a player runs it: through the start's scenes and frame loop. The engine
/// stand-in is static, so these run one at a time.
/// </summary>
public class GameTests
{
    /// <summary>
    /// Ten particles one unit apart from x 0 to 9, so the length is 9, equal to the RestLength that
    /// BuildLevel gives, and the end stops short of the end zone, which spans x 12 to 15.
    /// </summary>
    const string Straight = "rope 0,0,0 1,0,0 2,0,0 3,0,0 4,0,0 5,0,0 6,0,0 7,0,0 8,0,0 9,0,0";
    /// <summary>
    /// Spacing 1.5 stretches the length to 13.5, one and a half times the rest length, and puts the
    /// last particle at x 13.5, the centre of the end zone.
    /// </summary>
    const string Won = "rope 0,0,0 1.5,0,0 3,0,0 4.5,0,0 6,0,0 7.5,0,0 9,0,0 10.5,0,0 12,0,0 13.5,0,0";
    /// <summary>
    /// Straight, except that the last segment runs from 8 to 12: four units against one for the
    /// others, for a length of 12.
    /// </summary>
    const string TornAtTheEnd = "rope 0,0,0 1,0,0 2,0,0 3,0,0 4,0,0 5,0,0 6,0,0 7,0,0 8,0,0 12,0,0";
    // Segment 2-3 crosses segment 4-5 at (4, 0, 0), seen from above.
    const string Crossing = "rope 0,0,0 1,0,0 3,0,0 5,0,0 4,0,1 4,0,-1 6,0,-1 8,0,-1 10,0,-1 12,0,-1";
    // The same crossing moved to (1, 0, 0), where its segments touch the safe zone.
    const string CrossingInSafeZone = "rope -3,0,0 -2,0,0 0,0,0 2,0,0 1,0,1 1,0,-1 3,0,-1 5,0,-1 7,0,-1 9,0,-1";

    /// <summary>
    /// Read fresh on each use, because a scene load swaps the scene name and every object.
    /// </summary>
    static string SceneName => SceneManager.GetActiveScene().name;

    static WinConditionsSO Conditions => Game.winConditions;

    /// <summary>
    /// GameObject.Find skips inactive objects, so a hidden indicator or panel counts as not shown.
    /// </summary>
    static bool Shown(string name) => GameObject.Find(name) != null;

    static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
        {
            Host.RunFrame(new Dictionary<string, float>());
        }
    }

    /// <summary>
    /// Submit on the highlighted Start button opens level select, each Horizontal=1 moves one item
    /// right, and Submit loads it. Each Play runs two seconds, so every fade ends before the next
    /// input.
    /// </summary>
    static void EnterLevel(int index)
    {
        Game.Start();
        Game.Play("Submit");
        for (int i = 0; i < index; i++)
        {
            Game.Play("Horizontal=1");
        }
        Game.Play("Submit");
        Assert.Equal(Game.levelData.SceneData[index].SceneName, SceneName);
    }

    [Fact]
    public void SceneStartFadesInAndShowsTheLevelMessageForItsTime()
    {
        Game.Start();
        var fader = GameObject.Find("Fader").GetComponent<Image>();
        // The main menu's fader began black and has faded out within the two seconds of Play("")
        // inside Start.
        Assert.InRange(fader.color.a, 0, 0.05f);
        // LoadScene fades out first, so the loop runs frames until the swap and one more so that
        // the new scene's Start runs.
        FadeManager.Instance.LoadScene("Level1");
        while (SceneName != "Level1")
        {
            Frames(1);
        }
        Frames(1);
        fader = GameObject.Find("Fader").GetComponent<Image>();
        Assert.Equal(1, fader.color.a);

        // 30 frames are 0.6 s of game time, past the 0.5 s fade-in.
        Frames(30);
        Assert.InRange(fader.color.a, 0, 0.05f);
        Assert.Equal("Pull the rope taut into the end zone.", GameObject.Find("TextBubbleMessage").GetComponent<Text>().text);
        // Counted from the load, 91 frames are 1.82 s and 106 frames are 2.12 s. Together they
        // bracket the 2 s of the 0.5 s fade-in plus the 1.5 s bubble time.
        Frames(60);
        Assert.True(Shown("Bubble"));
        Frames(15);
        Assert.False(Shown("Bubble"));

        FadeManager.Instance.LoadScene("Level2");
        Game.Play("");
        Assert.Equal("Level2", SceneName);
        // Level2's message is empty, and after a load no bubble is shown.
        Assert.False(Shown("Bubble"));
    }

    [Fact]
    public void SceneChangeFadesOutThenLoadsAndIgnoresASecondCall()
    {
        Game.Start();
        // The second call comes while the first fade-out runs and is dropped.
        FadeManager.Instance.LoadScene("Level1");
        FadeManager.Instance.LoadScene("Level2");
        // 15 frames are 0.3 s, short of the 0.5 s fade-out, so the menu is still loaded and the
        // fader is midway.
        Frames(15);
        Assert.Equal("MainMenu", SceneName);
        Assert.InRange(GameObject.Find("Fader").GetComponent<Image>().color.a, 0.5f, 1);
        // At 0.6 s the fade-out is over and the first requested scene is loaded.
        Frames(15);
        Assert.Equal("Level1", SceneName);
        Game.Play("");
        Assert.Equal("Level1", SceneName);
    }

    [Fact]
    public void MainMenuMovesTheHighlightStartsTheLevelSelectAndQuits()
    {
        Game.Start();
        // Vertical=-1 moves the highlight down from Start to Quit, and Vertical=1 moves it back
        // up.
        Game.Play("Vertical=-1");
        Assert.True(Shown("QuitHighlight"));
        Assert.False(Shown("StartHighlight"));
        Game.Play("Vertical=1");
        Assert.True(Shown("StartHighlight"));
        Assert.False(Shown("QuitHighlight"));

        Game.Play("Submit");
        Assert.False(Shown("MainMenuPanel"));
        Assert.InRange(GameObject.Find("LevelSelectPanel").GetComponent<CanvasGroup>().alpha, 0.9f, 1);

        // A second Start reloads the main menu with the highlight back on Start, so quitting needs
        // the move down first.
        Game.Start();
        Game.Play("Vertical=-1");
        Assert.False(Host.quitRequested);
        Game.Play("Submit");
        Assert.True(Host.quitRequested);
    }

    [Fact]
    public void LevelSelectScrollsOneItemAtATimeBetweenItsEndsAndLoadsTheHighlightedLevel()
    {
        Game.Start();
        Game.Play("Submit");
        // The feeder fills Container with one copy of the item prefab per level, in the order of
        // SceneData.
        var items = GameObject.Find("Container").transform.Cast<Transform>().ToList();
        Assert.Equal(3, items.Count);
        for (int i = 0; i < 3; i++)
        {
            Assert.Same(Game.levelData.SceneData[i].SceneIcon, items[i].Find("Icon").GetComponent<Image>().sprite);
            Assert.Equal(Game.levelData.SceneData[i].SceneVisualName, items[i].Find("Name").GetComponent<Text>().text);
        }
        // An item counts as highlighted when its Highlight child is active in itself.
        int[] Highlighted() => Enumerable.Range(0, 3).Where(i => items[i].Find("Highlight").gameObject.activeSelf).ToArray();
        Assert.Equal(new[] { 0 }, Highlighted());

        // At the first item a left press changes nothing, and item 0 stays at x 0.
        Game.Play("Horizontal=-1");
        Assert.Equal(0, items[0].localPosition.x);
        Game.Play("Horizontal=1");
        Assert.Equal(new[] { 1 }, Highlighted());
        // The selected item is scrolled to x 0, checked to three decimals.
        Assert.Equal(0, items[1].localPosition.x, 3);
        // Two right presses from item 1 stop at the last item, index 2.
        Game.Play("Horizontal=1");
        Game.Play("Horizontal=1");
        Assert.Equal(new[] { 2 }, Highlighted());
        Assert.Equal(0, items[2].localPosition.x, 3);
        Game.Play("Horizontal=-1");
        Assert.Equal(new[] { 1 }, Highlighted());

        Game.Play("Cancel");
        Assert.True(Shown("MainMenuPanel"));
        Assert.False(Shown("LevelSelectPanel"));
        // The first Submit opens level select again. The second loads the item still highlighted,
        // the second level, and records index 1 as the progression.
        Game.Play("Submit");
        Game.Play("Submit");
        Assert.Equal("Level2", SceneName);
        Assert.Equal(1, Game.levelData.CurrentProgressionSceneIndex);
    }

    [Fact]
    public void RopeTensionChecksTearingCrossingAndTensionEveryThreeTenthsOfASecond()
    {
        EnterLevel(0);
        Assert.True(Conditions.isNotIntersecting);
        Assert.False(Conditions.isTensioned);

        // Bends one particle sideways in place, which makes no crossing, so the flag stays set.
        GameObject.Find("Rope").GetComponent<ObiRope>().positions[5] = new Vector3(5, 0, 1);
        Frames(5);
        Assert.True(Conditions.isNotIntersecting);
        Game.Play(Crossing);
        Assert.False(Conditions.isNotIntersecting);
        // The crossing touches the safe zone, and there it is not counted.
        Game.Play(CrossingInSafeZone);
        Assert.True(Conditions.isNotIntersecting);
        Game.Play(Won);
        Assert.True(Conditions.isTensioned);
        Assert.False(Conditions.isTeared);
        Game.Play(TornAtTheEnd);
        Assert.True(Conditions.isTeared);
    }

    [Fact]
    public void RopeTensionOptChecksEverySliceAndMendsItsTearFlag()
    {
        EnterLevel(1);
        Game.Play(Crossing);
        Assert.False(Conditions.isNotIntersecting);
        Game.Play(Won);
        Assert.True(Conditions.isNotIntersecting);
        Assert.True(Conditions.isTensioned);

        // A fresh entry, so the tear flag starts clear.
        EnterLevel(1);
        Game.Play(TornAtTheEnd);
        Assert.True(Conditions.isTeared);
        // A straight rope clears the tear flag again.
        Game.Play(Straight);
        Assert.False(Conditions.isTeared);
    }

    [Fact]
    public void WinningLoadsTheNextLevelOrTheMainMenu()
    {
        EnterLevel(0);
        // Same as Won, but the last particle sits at z 1.5, past the end zone's half-depth of 1,
        // so the rope is tight but outside.
        const string Outside = "rope 0,0,0 1.5,0,0 3,0,0 4.5,0,0 6,0,0 7.5,0,0 9,0,0 10.5,0,0 12,0,0 12,0,1.5";
        Game.Play(Outside);
        Assert.True(Shown("isTight"));
        Assert.False(Shown("inTHeZone"));
        Assert.False(Conditions.isInEndZone);
        Assert.False(Shown("youWin"));
        Game.Play(Won);
        Assert.True(Shown("inTHeZone"));
        Assert.True(Shown("youWin"));
        // Leaving the zone after winning clears isInEndZone again.
        Game.Play(Outside);
        Assert.False(Conditions.isInEndZone);
        // Submit pressed again during the fade does not skip a level.
        var submit = new Dictionary<string, float> { ["Submit"] = 1 };
        // Press, release for one frame, press again: two Submit downs during the fade that moves
        // only one level on.
        Host.RunFrame(submit);
        Frames(1);
        Host.RunFrame(submit);
        Game.Play("");
        Assert.Equal("Level2", SceneName);
        Assert.Equal(1, Game.levelData.CurrentProgressionSceneIndex);

        // Winning the last level returns to the main menu.
        EnterLevel(2);
        Game.Play(Won);
        Game.Play("Submit");
        Assert.Equal("MainMenu", SceneName);

        EnterLevel(0);
        Game.Play(Won);
        // Cancel after a win leaves for the main menu too.
        Game.Play("Cancel");
        Assert.Equal("MainMenu", SceneName);
    }

    [Fact]
    public void TearingLosesAndThenCancelRetriesWhileSubmitOrRestartLeave()
    {
        // After a tear, Submit and Restart each return to the main menu.
        foreach (var button in new[] { "Submit", "Restart" })
        {
            EnterLevel(0);
            Game.Play(TornAtTheEnd);
            Assert.True(Shown("losing"));
            Game.Play(button);
            Assert.Equal("MainMenu", SceneName);
        }

        EnterLevel(0);
        Game.Play(Crossing);
        Assert.True(Shown("overlaping"));
        // Once the rope is torn, the overlap indicator is hidden.
        Game.Play(TornAtTheEnd);
        Assert.False(Shown("overlaping"));
        // After a tear, Cancel retries the same level, which starts with the losing indicator
        // hidden.
        Game.Play("Cancel");
        Assert.Equal("Level1", SceneName);
        Assert.False(Shown("losing"));
    }

    [Fact]
    public void WhilePlayingRestartReloadsTheLevelAndCancelLeaves()
    {
        EnterLevel(0);
        Game.Play(Crossing);
        Game.Play("Restart");
        Assert.Equal("Level1", SceneName);
        // The reload rebuilds the rope straight, so its last particle is back at x 9.
        Assert.Equal(9, GameObject.Find("Rope").GetComponent<ObiRope>().positions[9].x);
        Game.Play("Cancel");
        Assert.Equal("MainMenu", SceneName);
    }

    [Fact]
    public void GrassFloorHasOnePatchPerCellScaledUnderTheGenerator()
    {
        EnterLevel(0);
        var patches = GameObject.Find("Floor").transform.Cast<Transform>().ToList();
        // A 3 by 2 floor gives six cells spaced by _scale 2 and centred on the generator, listed
        // with x varying slowest.
        Assert.Equal(6, patches.Count);
        var cells = from x in new[] { -1, 0, 1 } from z in new[] { -1, 0 } select (x * 2f, z * 2f);
        Assert.Equal(cells, patches.Select(p => (p.localPosition.x, p.localPosition.z)));
        Assert.All(patches, p => Assert.Equal((2f, 2f, 2f), (p.localScale.x, p.localScale.y, p.localScale.z)));
        Assert.All(patches, p => Assert.StartsWith("Grass", p.gameObject.name));
    }
}
