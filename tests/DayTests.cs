// Pass a day, day cut-scenes, stage clear, game over.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class DayTests : World
{
    /// <summary>
    /// Looks a person up by status name. First throws if no one has that name, so a misspelt name
    /// fails the test at once.
    /// </summary>
    private static Person Named(string name) { return System.person.First(p => p.status.name == name); }
    /// <summary>
    /// The wrestler is the first entry of the usya array here.
    /// </summary>
    private static Usya Wrestler { get { return System.usya[0]; } }

    /// <summary>Where the named people (and the wrestler, with "usya") are today.</summary>
    private static void Place(string area, params string[] names)
    {
        // Writes into today's slot of each schedule. A later SetTime moves that slot, so people
        // must be placed again for the new day.
        int day = StaticBeen.GetTime();
        foreach (var n in names)
            (n == "usya" ? Wrestler.status : Named(n).status).scene[day].scene = area;
    }

    /// <summary>
    /// Sets both rumour and level on each named person. An unknown name throws, as in Named.
    /// </summary>
    private static void Believe(Uwasa uwasa, int lv, params string[] names)
    {
        foreach (var n in names)
        {
            Named(n).status.uwasa = uwasa;
            Named(n).status.uwasaLv = lv;
        }
    }

    /// <summary>Action, then the day's flow until control is back (or the stage has ended).</summary>
    private static void PassDay()
    {
        // Remembers the day before pressing Action so the loop can tell when it has moved on.
        int day = StaticBeen.GetTime();
        Run("press Action");
        // Polls in half-second steps, at most 120 of them (60 seconds of game time). It stops once
        // the stage has ended in StageSelect, or once the day has advanced and control is back. It
        // never fails by itself, so callers assert afterwards.
        for (int i = 0; i < 120 && Scene != "StageSelect" && !(StaticBeen.GetTime() > day && ControlOn); i++) Run("wait 0.5");
    }

    private static void WaitFor(System.Func<bool> condition)
    {
        // Checks every 0.1 seconds for up to 600 steps (60 seconds). The final Assert fails the
        // test if the condition never held.
        for (int i = 0; i < 600 && !condition(); i++) Run("wait 0.1");
        Assert.True(condition());
    }

    /// <summary>A stage in which the wrestler and its people are in Town today, alone.</summary>
    private static void StartQuiet(int hp = 4)
    {
        // HP and selectEvent go onto Game.Wrestler before StartStage so the stage begins with
        // them. The event test later changes selectEvent on the running wrestler.
        Game.Wrestler.hp = hp;
        Game.Wrestler.selectEvent = 0;
        StartStage();
        // Two people share Town with the wrestler and the other two wait in Park, so only the Town
        // pair meet the wrestler.
        Place("Town", "たろう", "じろう", "usya");
        Place("Park", "はなこ", "さくら");
    }

    [Fact]
    public void PassingADayHitsTheWrestlerWithTheMajorityRumour()
    {
        StartQuiet();
        // Both Town people believe rumour 0 at level 1, so it is the majority rumour where the
        // wrestler stands. Picking up rumours 0 and 2 puts one card of each in hand.
        Believe(Game.Rumours[0], 1, "たろう", "じろう");
        PickUp(Game.Rumours[0]);
        PickUp(Game.Rumours[2]);
        Run("press Action");
        WaitFor(() => Hud<Slider>("Slider").value < 4);
        // Levels 1 + 1 make 2 damage, shown over the wrestler and taking HP from 4 to 2.
        Assert.Equal("2", StaticBeen.GetUsya().transform.FindChild("Hud").FindChild("Damage").GetComponent<TextMesh>().text);
        Assert.Equal("2", HudText("Hp"));
        // The rumour-0 card is used by the hit, and only the rumour-2 card stays in hand.
        Assert.Equal(Game.Rumours[2], Assert.Single(Cards).transform.FindChild("Image").GetComponent<UwasaImage>().uwasa);
        WaitFor(() => ControlOn);
        // After the hit the two believers lose their rumour. The day counter reaches 1, the HUD
        // shows 7 days left and the stage stays in Town.
        Assert.Null(Named("たろう").status.uwasa);
        Assert.Null(Named("じろう").status.uwasa);
        Assert.Equal(1, StaticBeen.GetTime());
        Assert.Equal("残り7日", HudText("day"));
        Assert.Equal("Town", Scene);
        Assert.False(StaticBeen.GetDamageSw());
    }

    [Fact]
    public void DamageIsTheSummedLevelOrTheRateFormula()
    {
        // Worked example: levels 2 + 1 sum to 3, so HP 10 falls to 7.
        StartQuiet(10);
        Believe(Game.Rumours[0], 2, "たろう");
        Believe(Game.Rumours[0], 1, "じろう");
        PickUp(Game.Rumours[2]);
        PassDay();
        Assert.Equal(7f, Hud<Slider>("Slider").value);

        // A fresh world and stage for the second case.
        NewWorld(1);
        StartQuiet(10);
        // With rateSw on and rate 0.5, the same believers take HP from 10 to 4. That is a damage
        // of 6 instead of the summed 3.
        System.rateSw = true;
        System.rate = 0.5f;
        Believe(Game.Rumours[0], 2, "たろう");
        Believe(Game.Rumours[0], 1, "じろう");
        PickUp(Game.Rumours[2]);
        PassDay();
        Assert.Equal(4f, Hud<Slider>("Slider").value);
    }

    [Fact]
    public void TheWrestlersOwnRumourDoesNoDamage()
    {
        StartQuiet();
        // Believers of the wrestler's own rumour leave HP at 4.
        Believe(Wrestler.uwasa, 1, "たろう", "じろう");
        PickUp(Game.Rumours[2]);
        PassDay();
        Assert.Equal("4", HudText("Hp"));
    }

    [Fact]
    public void EventsPassTheWrestlersRumourOnlyWhenTheirConditionsHold()
    {
        // Each run starts fresh, sets the event and the day, and returns how many people hold the
        // wrestler's own rumour once a day has passed.
        System.Func<int, int, string[], int> run = (selectEvent, day, women) =>
        {
            NewWorld(1);
            StartQuiet();
            Wrestler.selectEvent = selectEvent;
            System.limitLv = 0;
            System.SetTime(day);
            // Placing again after SetTime is needed because Place writes into the current day's
            // slot.
            Place("Town", "たろう", "じろう", "usya");
            Place("Park", "はなこ", "さくら");
            // The names passed as women join the Town group on top of the usual split.
            Place("Town", women);
            PassDay();
            return System.person.Count(p => p.status.uwasa == Wrestler.uwasa);
        };
        // Event 1 passes the rumour on day 1 but not on day 0. Event 2 needs one of the listed
        // women in Town and gives it to her. Event 4 with both women gives it to two people.
        Assert.Equal(0, run(1, 0, new string[0]));
        Assert.Equal(1, run(1, 1, new string[0]));
        Assert.Equal(0, run(2, 0, new string[0]));
        Assert.Equal(1, run(2, 0, new[] { "はなこ" }));
        Assert.Equal("はなこ", System.person.Single(p => p.status.uwasa == Wrestler.uwasa).status.name);
        Assert.Equal(2, run(4, 0, new[] { "はなこ", "さくら" }));
    }

    /// <summary>A new stage with the named people in Town (believers holding rumour n) and the wrestler in Park; one day passed.</summary>
    private static void DayInTown(int limitLv, int rumour, int lv, string[] believers, params string[] names)
    {
        NewWorld(1);
        StartQuiet();
        System.limitLv = limitLv;
        // The wrestler waits in Park, so no hit happens and only rumour handling among the Town
        // people runs.
        Place("Park", "usya");
        Place("Town", names);
        Believe(Game.Rumours[rumour], lv, believers);
        PassDay();
    }

    [Fact]
    public void PersonDestroyClearsOnlyARumourHeldByOverHalf()
    {
        var pair = new[] { "たろう", "はなこ" };
        // Two of three Town people believe rumour 2, which is over half, so both lose it.
        DayInTown(0, 2, 1, pair, "たろう", "はなこ", "じろう");
        Assert.Null(Named("たろう").status.uwasa);
        Assert.Null(Named("はなこ").status.uwasa);

        // With a fourth person in Town the same two are exactly half, not over it, so the rumour
        // stays.
        DayInTown(0, 2, 1, pair, "たろう", "はなこ", "じろう", "さくら");
        Assert.Equal(Game.Rumours[2], Named("たろう").status.uwasa);
    }

    [Fact]
    public void RumoursSpreadToThoseWhoseBelieveLevelIsWithinTheClampedSum()
    {
        var all = new[] { "たろう", "はなこ", "じろう", "さくら" };
        // With limitLv 3 and a level-1 teller, the second listener takes the rumour at level 1
        // while the third does not.
        DayInTown(3, 2, 1, new[] { "たろう" }, all);
        Assert.Equal(Game.Rumours[2], Named("はなこ").status.uwasa);
        Assert.Equal(1, Named("はなこ").status.uwasaLv);
        Assert.Null(Named("じろう").status.uwasa);

        // With limitLv 2, a level-3 teller's rumour is clamped to 2. The third listener now takes
        // it at level 2, while the fourth still does not.
        DayInTown(2, 2, 3, new[] { "たろう" }, all);
        Assert.Equal(Game.Rumours[2], Named("じろう").status.uwasa);
        Assert.Equal(2, Named("じろう").status.uwasaLv);
        Assert.Null(Named("さくら").status.uwasa);

        // two rumours in the area: each passing keeps its own level for the next listener
        NewWorld(1);
        StartQuiet();
        var goro = ScriptableObject.CreateInstance<Person>();
        // The new person shares the third person's schedule list by reference, so placing either
        // one puts both in the same area on the same day.
        goro.status = new PersonStatus { name = "ごろう", believeLv = 2, obj = Game.PersonPrefab, scene = Named("じろう").status.scene };
        // person is an array, so the extra person is added by building a new array.
        System.person = System.person.Append(goro).ToArray();
        System.limitLv = 3;
        Place("Park", "usya");
        Place("Town", all);
        Believe(Game.Rumours[0], 1, "たろう");
        Believe(Game.Rumours[2], 2, "さくら");
        PassDay();
        // Each listener gets its own teller's rumour. The added person, with believe level 2, ends
        // up holding nothing.
        Assert.Equal(Game.Rumours[0], Named("はなこ").status.uwasa);
        Assert.Equal(Game.Rumours[2], Named("じろう").status.uwasa);
        Assert.Null(goro.status.uwasa);
    }

    [Fact]
    public void CutScenesGatherThePeopleWithBubblesAndAnyKeySkips()
    {
        StartQuiet();
        Place("Park", "usya");
        Place("Town", "たろう", "はなこ");
        Believe(Game.Rumours[2], 1, "たろう");
        Run("press Action");
        // Reads the speech text above the spawned person with the given name.
        System.Func<string, TextMesh> bubble = n => People.First(p => Flow(p).person.status.name == n)
            .transform.FindChild("hukidashi").FindChild("huki").FindChild("Text").GetComponent<TextMesh>();
        // The cut-scene has begun once the flow switch is on, three people are in the scene and
        // the listener shows "?". The Skip label is visible by then.
        WaitFor(() => StaticBeen.GetFlowSw() && People.Length == 3 && bubble("はなこ").text == "?");
        Assert.True(Hud<Text>("Skip").enabled);
        var hanako = People.First(p => Flow(p).person.status.name == "はなこ");
        var start = hanako.transform.position;
        WaitFor(() => bubble("はなこ").text == "･･･");
        // By the time the "･･･" bubble shows, the listener has moved from where it stood.
        Assert.NotEqual(start, hanako.transform.position);
        // Space stops the flow on the same step. Control returns afterwards and the Skip label
        // hides.
        Run("press Space");
        Assert.False(StaticBeen.GetFlowSw());
        WaitFor(() => ControlOn);
        Assert.False(Hud<Text>("Skip").enabled);
    }

    [Fact]
    public void TheWrestlerWalksToItsPeopleBeforeTheHit()
    {
        StartQuiet();
        Believe(Game.Rumours[0], 1, "たろう", "じろう");
        PickUp(Game.Rumours[2]);
        Run("press Action");
        // The wrestler's flow switch and its tagged object mark the start of its walk. Its icon
        // shows "?" before it leaves its starting point.
        WaitFor(() => StaticBeen.GetUsyaFlowSw() && GameObject.FindGameObjectWithTag("Usya") != null);
        var usya = GameObject.FindGameObjectWithTag("Usya");
        var start = usya.transform.position;
        WaitFor(() => usya.transform.FindChild("Hud").FindChild("Hukidashi").FindChild("icon").GetComponent<TextMesh>().text == "?");
        WaitFor(() => usya.transform.position != start);
    }

    /// <summary>Brings the wrestler from 1 HP to 0 with today's time and use count.</summary>
    private static void Defeat(int day, int uses)
    {
        // Starting at 1 HP, the single 2-damage hit from the two Town believers ends the stage.
        StartQuiet(1);
        // Time and use count are set after StartStage. The people are placed again because SetTime
        // moves today's schedule slot.
        System.SetTime(day);
        StaticBeen.SetUwasaUseCount(uses);
        Place("Town", "たろう", "じろう", "usya");
        Place("Park", "はなこ", "さくら");
        Believe(Game.Rumours[0], 1, "たろう", "じろう");
        PickUp(Game.Rumours[2]);
        Run("press Action");
        // The End image appears when HP reaches 0. After 1.2 s a Space press leads on to the
        // results, which are ready once the Any label shows.
        WaitFor(() => Hud<Image>("End").enabled);
        Run("wait 1.2", "press Space", "wait 0.3");
        WaitFor(() => Hud<Text>("Any").enabled);
    }

    /// <summary>
    /// Reads a text under the GameClear HUD by its path, such as Nissu/rank.
    /// </summary>
    private static string Clear(string path) { return Hud<Text>("GameClear/" + path).text; }

    [Fact]
    public void StageClearShowsTheRanksAndGoesBackToTheStageSelect()
    {
        Defeat(0, 1);
        Assert.True(Hud<Text>("GameClear/Title").gameObject.activeInHierarchy);
        // Day 0 shows as 8 days and rank S. One use plus all three ranks at S gives 240 points.
        Assert.Equal("8", Clear("Nissu/nissu"));
        Assert.Equal("S", Clear("Nissu/rank"));
        Assert.Equal("1", Clear("Uwasa/uwasa"));
        Assert.Equal("240pt", Clear("Score/pt"));
        // Clearing this stage sets its cleared flag. Space then returns to StageSelect with time
        // reset to 0 and the HUD canvas gone.
        Assert.True(StaticBeen.GetUsya1());
        Run("press Space", "wait 1");
        Assert.Equal("StageSelect", Scene);
        Assert.True(StaticBeen.GetStartSw());
        Assert.Equal(0, StaticBeen.GetTime());
        Assert.Null(GameObject.FindGameObjectWithTag("Canvas"));
    }

    [Fact]
    public void RanksFollowTheDayAndUseThresholds()
    {
        // Each tuple holds day, use count, days rank, uses rank, score rank and points. Days 0 and
        // 2 give S, then 3 A up to 7 E. Uses 6 give S, 7 A, 14 B, 18 C, 22 D and 23 E. Points fall
        // from 240 to 40 in steps of 40, and the last row mixes S and E into C at 140.
        var cases = new[] { (0, 6, "S", "S", "S", "240pt"), (3, 7, "A", "A", "A", "200pt"), (4, 14, "B", "B", "B", "160pt"),
            (5, 18, "C", "C", "C", "120pt"), (6, 22, "D", "D", "D", "80pt"), (7, 23, "E", "E", "E", "40pt"), (2, 23, "S", "E", "C", "140pt") };
        foreach (var c in cases)
        {
            // Each case needs a fresh world because Defeat starts a new stage.
            NewWorld(1);
            Defeat(c.Item1, c.Item2);
            Assert.Equal(c.Item3, Clear("Nissu/rank"));
            Assert.Equal(c.Item4, Clear("Uwasa/rank"));
            Assert.Equal(c.Item5, Clear("Score/rank"));
            Assert.Equal(c.Item6, Clear("Score/pt"));
        }
    }

    [Fact]
    public void ExperienceLevelsUpAndDoublesTheMaximumUntilItFallsShort()
    {
        // These figures fit a 240-point clear and a first maximum of 100. 60 + 240 = 300; taking
        // off 100 at level 1 and 200 at level 2 leaves 0 at level 3 with a maximum of 400.
        StaticBeen.SetPlayerExp(60);
        Defeat(0, 0);
        Assert.Equal(3, StaticBeen.GetPlayerLv());
        Assert.Equal(0, StaticBeen.GetPlayerExp());
        Assert.Equal(400, StaticBeen.GetPlayerMaxExp());
        Assert.Equal("3", Clear("Stats/Lv"));

        NewWorld(1);
        Defeat(0, 0);
        // Without the preset experience, the same clear leaves level 2 with 140 of 200, as the
        // results slider shows.
        Assert.Equal(2, StaticBeen.GetPlayerLv());
        Assert.Equal(140, StaticBeen.GetPlayerExp());
        Assert.Equal(140f, Hud<Slider>("GameClear/Stats/Slider").value);
        Assert.Equal(200f, Hud<Slider>("GameClear/Stats/Slider").maxValue);
    }

    [Fact]
    public void ClearingAllFiveStagesShowsTheEndingThenTheTitle()
    {
        // With stages two to five marked cleared, clearing this one completes the set.
        StaticBeen.SetUsya2(true);
        StaticBeen.SetUsya3(true);
        StaticBeen.SetUsya4(true);
        StaticBeen.SetUsya5(true);
        Defeat(0, 0);
        Run("press Space");
        // After the results, Space brings up the ending image. The ending text follows another
        // Space press, and 11 seconds later the Title scene loads.
        WaitFor(() => Hud<Image>("GameEnd/Image").enabled);
        Run("wait 1.2", "press Space", "wait 0.3");
        Assert.True(Hud<Text>("GameEnd/Text").enabled);
        Run("wait 11");
        Assert.Equal("Title", Scene);
    }

    [Fact]
    public void PassingTheLastDayIsGameOverAndAnyKeyResets()
    {
        StartQuiet();
        // One day before endTime, so pressing Action passes the last day.
        System.SetTime(System.endTime - 1);
        // A nonzero use count makes its reset to 0 visible after the key press.
        StaticBeen.SetUwasaUseCount(3);
        Run("press Action");
        WaitFor(() => Hud<Text>("Any").enabled);
        Assert.True(Hud<Text>("GameOver/Text").gameObject.activeInHierarchy);
        Run("press Space", "wait 1");
        Assert.Equal("StageSelect", Scene);
        Assert.True(StaticBeen.GetStartSw());
        Assert.Equal(0, StaticBeen.GetTime());
        Assert.Equal(0, StaticBeen.GetUwasaUseCount());
        Assert.Null(GameObject.FindGameObjectWithTag("Player"));
    }

    [Fact]
    public void AHitThatLeavesNoCardIsGameOver()
    {
        StartQuiet();
        Believe(Game.Rumours[0], 1, "たろう", "じろう");
        // Only rumour 0 is in hand, and the hit uses it. No card remains, so the game ends even
        // though HP is still 2.
        PickUp(Game.Rumours[0]);
        Run("press Action");
        WaitFor(() => Hud<Text>("Any").enabled);
        Assert.True(Hud<Text>("GameOver/Text").gameObject.activeInHierarchy);
        Assert.Equal("2", HudText("Hp"));
    }
}
