// Title menu, stage select, stage start, speech window.
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class StartTests : World
{
    /// <summary>
    /// Name of the UI object the EventSystem has selected.
    /// </summary>
    private static string Selected { get { return EventSystem.current.currentSelectedGameObject.name; } }

    [Fact]
    public void TitleMenuMovesAlongTheGroupAndSubmitLoadsTheScene()
    {
        Load(Game.TitleScene);
        // Start is selected first and Down reaches Sample. Submit on Start loads StageSelect
        // within 0.1 s.
        Assert.Equal("Start", Selected);
        Run("press Down");
        Assert.Equal("Sample", Selected);
        Run("press Up", "press Submit", "wait 0.1");
        Assert.Equal("StageSelect", Scene);
    }

    [Fact]
    public void NavigationLinksFollowTheGroupAndItsEndsStopUnlessWrap()
    {
        Load(Game.TitleScene);
        // The Menu group's buttons in hierarchy order. Links run down from the first to the second
        // and stop at both ends, so a second Down stays on Sample.
        var buttons = GameObject.Find("Menu").GetComponentsInChildren<Selectable>();
        Assert.Equal(buttons[1], buttons[0].navigation.selectOnDown);
        Assert.Null(buttons[0].navigation.selectOnUp);
        Assert.Null(buttons[1].navigation.selectOnDown);
        Assert.Null(buttons[0].navigation.selectOnLeft);
        Run("press Down", "press Down");
        Assert.Equal("Sample", Selected);

        // A two-button row built at run time with wrap on gets its links after a short wait. Each
        // end leads to the other in both directions, and vertical links stay empty.
        var row = new GameObject("Row");
        row.AddComponent<HorizontalLayoutGroup>();
        row.AddComponent<HorizontalOrVerticalNavigationGroup>().wrap = true;
        var left = new GameObject("Left").AddComponent<Button>();
        var right = new GameObject("Right").AddComponent<Button>();
        left.transform.SetParent(row.transform);
        right.transform.SetParent(row.transform);
        Run("wait 0.1");
        Assert.Equal(right, left.navigation.selectOnRight);
        Assert.Equal(right, left.navigation.selectOnLeft);
        Assert.Equal(left, right.navigation.selectOnRight);
        Assert.Null(left.navigation.selectOnUp);
    }

    [Fact]
    public void StageSelectFadesInTheOpeningAndAnyKeyLoadsTheStartScene()
    {
        Load(Game.StageSelectScene);
        // Submit starts the opening. After 3 s the opening image and the panel are fully opaque
        // and the any-key label shows.
        Run("press Submit", "wait 3");
        var canvas = GameObject.Find("StageSelect").transform;
        Assert.True(canvas.FindChild("Any").GetComponent<Text>().enabled);
        Assert.Equal(1f, canvas.FindChild("Op").FindChild("Image").GetComponent<Image>().color.a);
        Assert.Equal(1f, canvas.FindChild("Panel").GetComponent<Image>().color.a);
        // The scene list matches the game's areas and has two stored positions. Space then loads
        // Town.
        Assert.Equal(Game.Areas, StaticBeen.GetSceneList());
        Assert.Equal(2, StaticBeen.GetScenePosList().Length);
        Assert.Equal("StageSelect", Scene);
        Run("press Space", "wait 0.5");
        Assert.Equal("Town", Scene);
    }

    [Fact]
    public void StageStartShowsTheHudThenOpeningIntroGuideAndGivesControl()
    {
        Load(Game.StageSelectScene);
        Run("press Submit", "wait 3", "press Submit", "wait 0.3");
        // Once the stage loads, the HUD shows 4 of 4 HP, 8 days and 3 moves while control is still
        // held back.
        Assert.Equal("4", HudText("Hp"));
        Assert.Equal("4", HudText("HpMax"));
        Assert.Equal(4f, Hud<Slider>("Slider").value);
        Assert.Equal("残り8日", HudText("day"));
        Assert.Equal("残り3回", HudText("count"));
        Assert.False(ControlOn);
        // The any-key label appears after 1.5 s, and Submit starts the intro lines.
        Run("wait 1.5");
        Assert.True(Hud<Text>("Any").enabled);
        Run("press Submit", "wait 0.3");
        Assert.Equal(Game.Intro[0], HudText("SpeakPanel/Text"));
        // Two Submits finish the intro and show the guide, which a Submit closes after 1 s. The
        // panel then fades to clear and the start switch drops.
        Run("press Submit", "wait 0.1", "press Submit", "wait 0.3");
        Assert.True(Hud<Image>("Guid").enabled);
        Assert.False(ControlOn);
        Run("wait 1", "press Submit", "wait 0.3");
        Assert.False(Hud<Image>("Guid").enabled);
        Assert.True(ControlOn);
        Assert.Equal(0f, Hud<Image>("Panel").color.a);
        Assert.False(StaticBeen.GetStartSw());

        // a player already in the scene is the one the stage takes
        NewWorld(1);
        // A player placed before StartStage is kept as the only Player object.
        var there = Object.Instantiate(Game.PlayerPrefab);
        StartStage();
        Assert.Same(there, Assert.Single(GameObject.FindGameObjectsWithTag("Player")));
        Assert.True(ControlOn);
        Assert.False(StaticBeen.GetStartSw());
    }

    [Fact]
    public void ScheduleGivesEachPersonADailyPlaceWithinLimitsAndTheWrestlerAPeopledArea()
    {
        // Twenty seeds vary the random schedule, and every day from 0 to endTime is checked.
        for (int seed = 1; seed <= 20; seed++)
        {
            NewWorld(seed);
            Load(Game.StageSelectScene);
            Run("press Submit", "wait 3", "press Submit", "wait 0.3");
            var player = System;
            for (int day = 0; day <= player.endTime; day++)
            {
                foreach (var area in Game.Areas)
                    Assert.True(player.person.Count(p => p.status.scene[day].scene == area) <= player.maxLimit);
                string usyaArea = player.usya[0].status.scene[day].scene;
                Assert.True(player.person.Count(p => p.status.scene[day].scene == usyaArea) >= player.securityNumber);
            }
            // Each schedule has one entry per day, endTime + 1 in all.
            Assert.All(player.person, p => Assert.Equal(player.endTime + 1, p.status.scene.Count));
            Assert.Equal(player.endTime + 1, player.usya[0].status.scene.Count);
        }
    }

    [Fact]
    public void GuideIsShownTheFirstTimeOnly()
    {
        StartStage();
        // The first stage start sets the guide flag. Going through the whole start again then
        // skips the guide and hands control straight back.
        Assert.True(StaticBeen.GetOne());
        Run("press Menu", "press Down", "press Submit", "wait 0.5");
        Assert.Equal("StageSelect", Scene);
        Run("press Submit", "wait 3", "press Submit", "wait 1.5", "press Submit", "wait 0.3",
            "press Submit", "wait 0.1", "press Submit", "wait 0.3");
        Assert.False(Hud<Image>("Guid").enabled);
        Assert.True(ControlOn);
    }

    [Fact]
    public void SpeechWindowShowsLinesOneAtATimeAndCloses()
    {
        Load(Game.StageSelectScene);
        // Intro lines show one per Submit under the player's name, with the speak switch on.
        Run("press Submit", "wait 3", "press Submit", "wait 1.5", "press Submit", "wait 0.3");
        Assert.True(StaticBeen.GetSpeakSw());
        Assert.Equal(Game.Intro[0], HudText("SpeakPanel/Text"));
        Assert.Equal("プレイヤー", HudText("SpeakPanel/Name"));
        Run("press Submit", "wait 0.1");
        Assert.Equal(Game.Intro[1], HudText("SpeakPanel/Text"));
        Assert.True(StaticBeen.GetSpeakSw());
        // The last Submit closes the window, turning off the switch, both texts, the name panel,
        // the panel and the TextController.
        Run("press Submit", "wait 0.3");
        Assert.False(StaticBeen.GetSpeakSw());
        Assert.False(Hud<Text>("SpeakPanel/Text").enabled);
        Assert.False(Hud<Text>("SpeakPanel/Name").enabled);
        Assert.False(Hud<Image>("SpeakPanel/NamePanel").enabled);
        Assert.False(Hud<Image>("SpeakPanel").enabled);
        Assert.False(Hud<TextController>("SpeakPanel/TextController").enabled);
    }
}
