// Walk, change area, pick up a rumour, talk to a person, tell a rumour, talk to the wrestler.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class FieldTests : World
{
    private static GameObject PersonNamed(string name)
    {
        // Finds a spawned person by the name in its Flow component's person data. First throws if
        // that person is not in the current area.
        return People.First(p => Flow(p).person.status.name == name);
    }

    private static void Talk(GameObject target)
    {
        // StandBy puts the player in talking range. Submit then opens the talk, and 0.3 s gives
        // the window time to appear.
        StandBy(target);
        Run("press Submit", "wait 0.3");
    }

    /// <summary>
    /// Picks up the rumour, opens a talk and invokes the matching card's onClick directly, the same
    /// call a click makes.
    /// </summary>
    private static void Tell(Uwasa uwasa, string name)
    {
        PickUp(uwasa);
        Talk(PersonNamed(name));
        var card = Cards.First(c => c.transform.FindChild("Image").GetComponent<UwasaImage>().uwasa == uwasa);
        card.GetComponent<Button>().onClick.Invoke();
        Run("wait 0.2");
    }

    [Fact]
    public void AxesMoveAndTurnThePlayerAndTheCameraFollows()
    {
        StartStage();
        // One second of full right input sets the animator's hol to 1. After release the player
        // rests between x 5 and 8 on z 0, facing +x.
        Run("axis Horizontal 1", "wait 1");
        Assert.Equal(1f, Me.GetComponent<Animator>().GetFloat("hol"));
        Run("axis Horizontal 0", "wait 0.5");
        var pos = Me.transform.position;
        Assert.InRange(pos.x, 5f, 8f);
        Assert.Equal(0f, pos.z, 3);
        Assert.Equal(1f, Me.transform.forward.x, 3);
        // The camera keeps a (20, 25, -20) offset from the player at orthographic size 8, and
        // every bubble stays unrotated in world space.
        Assert.Equal(pos + new Vector3(20, 25, -20), Camera.main.transform.position);
        Assert.Equal(8f, Camera.main.orthographicSize);
        Assert.All(People, p => Assert.Equal(Quaternion.identity, p.transform.FindChild("hukidashi").rotation));
    }

    [Fact]
    public void DoorLoadsTheOtherAreaWithItsPeopleAndMapAndCountsTheMove()
    {
        StartStage();
        // Walking right for 2.2 s reaches the Town door and loads Park.
        Run("axis Horizontal 1", "wait 2.2", "axis Horizontal 0", "wait 0.5");
        Assert.Equal("Park", Scene);
        // One move is counted, leaving 2 of the 3 moves.
        Assert.Equal(1, StaticBeen.GetCount());
        Assert.Equal("残り2回", HudText("count"));
        Assert.True(ControlOn);
        // The current area's map image is opaque and the other is at half alpha. The wrestler icon
        // shows only on its day-0 area.
        Assert.Equal(1f, Hud<Image>("Map/Park").color.a);
        Assert.Equal(0.5f, Hud<Image>("Map/Town").color.a);
        string usyaArea = System.usya[0].status.scene[0].scene;
        Assert.True(Hud<Image>("Map/" + usyaArea + "/UsyaIcon").enabled);
        Assert.False(Hud<Image>("Map/" + Game.Areas.First(a => a != usyaArea) + "/UsyaIcon").enabled);
        // The spawned people are exactly those scheduled for Park on day 0, compared as sorted
        // name lists.
        var expected = System.person.Where(p => p.status.scene[0].scene == "Park").Select(p => p.status.name).OrderBy(n => n);
        Assert.Equal(expected, People.Select(p => Flow(p).person.status.name).OrderBy(n => n));
    }

    [Fact]
    public void DoorModesPlaceThePlayerAndEachMoveCountsOne()
    {
        StartStage();
        // A high limit keeps five moves from passing the day.
        System.limitCount = 99;
        var modes = new[] {
            ("_Out", false, new Vector3(-8, 0, 0)), ("x", false, new Vector3(-12, 0, 0.5f)), ("x", true, new Vector3(445, 0, 35)),
            ("z", false, new Vector3(12, 0, -0.5f)), ("z", true, new Vector3(35, 0, -445)) };
        for (int i = 0; i < modes.Length; i++)
        {
            // Each round starts from the origin and a fresh Town load. It clears _Out, sets one
            // mode flag and the door flag, then puts the player just in front of the door.
            Me.transform.position = Vector3.zero;
            Load(Game.TownScene);
            var door = GameObject.Find("Door").GetComponent<ColDoor>();
            Game.Set(door, "_Out", false);
            Game.Set(door, modes[i].Item1, true);
            Game.Set(door, "door", modes[i].Item2);
            Me.GetComponent<Rigidbody>().velocity = Vector3.zero;
            Me.transform.position = door.transform.position + new Vector3(0, 0, 0.5f);
            Run("wait 0.05");
            // Each mode puts the player at its own fixed spot, and the move count rises by one per
            // round.
            Assert.Equal(modes[i].Item3, Me.transform.position);
            Assert.Equal(i + 1, StaticBeen.GetCount());
        }
    }

    [Fact]
    public void TheMoveLimitPassesTheDay()
    {
        StartStage();
        // With 2 moves already counted, the next door crossing hits the limit. The day passes, the
        // count resets to 0, and the player stays in Park with control.
        StaticBeen.SetCount(2);
        Run("axis Horizontal 1", "wait 2.2", "axis Horizontal 0", "wait 3");
        Assert.Equal(1, StaticBeen.GetTime());
        Assert.Equal(0, StaticBeen.GetCount());
        Assert.Equal("残り7日", HudText("day"));
        Assert.Equal("Park", Scene);
        Assert.True(ControlOn);
    }

    [Fact]
    public void TouchingAPickUpHidesItAndAddsACard()
    {
        StartStage();
        var pickUp = Host.Objects.First(g => g.name == "GetUwasa");
        // Walking up for 0.4 s touches the GetUwasa pick-up. It is hidden and becomes one level-1
        // card for rumour 0 under Contents, tinted half-transparent red.
        Run("axis Vertical 1", "wait 0.4", "axis Vertical 0", "wait 0.2");
        Assert.False(pickUp.activeSelf);
        var card = Assert.Single(Cards);
        Assert.Equal("Contents", card.transform.parent.name);
        Assert.Equal(Game.Rumours[0], card.transform.FindChild("Image").GetComponent<UwasaImage>().uwasa);
        Assert.Equal("1", card.transform.FindChild("Image").FindChild("Lv").GetComponent<Text>().text);
        Assert.Equal(new Color(1, 0, 0, 0.5f), card.GetComponent<Image>().color);
    }

    [Fact]
    public void TalkingShowsTheNameAndLinesZoomsAndAimsTheCards()
    {
        StartStage();
        var taro = PersonNamed("たろう");
        var indicator = taro.transform.FindChild("sotai").FindChild("Speak").gameObject;
        // The speak indicator shows while the player stands by, and hides 0.1 s after the player
        // moves away.
        StandBy(taro);
        Assert.True(indicator.activeSelf);
        Me.transform.position = Vector3.zero;
        Run("wait 0.1");
        Assert.False(indicator.activeSelf);

        PickUp(Game.Rumours[0]);
        Talk(taro);
        Assert.Equal("たろう", HudText("SpeakPanel/Name"));
        Assert.Equal("やあ、たろうだよ。", HudText("SpeakPanel/Text"));
        // Talking zooms the camera to size 5, aims the cards at the person and takes control away.
        // Submit moves on to the next line.
        Assert.Equal(5f, Camera.main.orthographicSize);
        Assert.Equal(Flow(taro).gameObject, Cards[0].GetComponent<UwasaEnter>().target);
        Assert.False(ControlOn);
        Assert.False(Flow(taro).speakSw);
        Run("press Submit", "wait 0.1");
        Assert.Equal("何かおもしろい話はない？", HudText("SpeakPanel/Text"));
    }

    [Fact]
    public void TellingARumourChangesThePersonAndCountsTheUse()
    {
        StartStage();
        Tell(Game.Rumours[0], "たろう");
        var taro = System.person.First(p => p.status.name == "たろう");
        // Taking the rumour sets level 1, and the window shows the player telling the rumour's
        // text.
        Assert.Equal(Game.Rumours[0], taro.status.uwasa);
        Assert.Equal(1, taro.status.uwasaLv);
        Assert.Equal("プレイヤー", HudText("SpeakPanel/Name"));
        Assert.Equal(Game.Rumours[0].status.text, HudText("SpeakPanel/Text"));
        // Closing the window counts one use, zooms back to 8, returns control and shows the level
        // over the person.
        Run("press Submit", "wait 0.3");
        Assert.Equal(1, StaticBeen.GetUwasaUseCount());
        Assert.Equal(8f, Camera.main.orthographicSize);
        Assert.True(ControlOn);
        Assert.False(Hud<Image>("SpeakPanel").enabled);
        Assert.Equal("1", PersonNamed("たろう").transform.FindChild("hukidashi").FindChild("uwasa").FindChild("Lv").GetComponent<TextMesh>().text);
    }

    [Fact]
    public void APersonTakesOnlyARumourAtOrAboveItsBelieveLevel()
    {
        StartStage();
        // This person turns down rumour 0, but the telling still counts as a use.
        Tell(Game.Rumours[0], "じろう");
        Run("press Submit", "wait 0.3");
        Assert.Null(System.person.First(p => p.status.name == "じろう").status.uwasa);
        Assert.Equal(1, StaticBeen.GetUwasaUseCount());
        Run("wait 0.5");
        // The same person takes rumour 2.
        Tell(Game.Rumours[2], "じろう");
        Assert.Equal(Game.Rumours[2], System.person.First(p => p.status.name == "じろう").status.uwasa);
    }

    [Fact]
    public void MajorityMarkShowsOnlyWhenOverHalfBelieveOneRumour()
    {
        StartStage();
        System.Func<string, TextMesh> mark = n => PersonNamed(n).transform.FindChild("hukidashi").FindChild("huki").FindChild("Text").GetComponent<TextMesh>();
        // One believer of rumour 2 is not enough for the "!!" mark. With a second believer, both
        // show it, visible and red.
        Tell(Game.Rumours[2], "たろう");
        Run("press Submit", "wait 0.5");
        Assert.NotEqual("!!", mark("たろう").text);
        Tell(Game.Rumours[2], "じろう");
        Run("press Submit", "wait 0.5");
        foreach (var n in new[] { "たろう", "じろう" })
        {
            Assert.Equal("!!", mark(n).text);
            Assert.Equal(Color.red, mark(n).color);
            Assert.True(mark(n).GetComponent<MeshRenderer>().enabled);
        }
    }

    [Fact]
    public void TalkingToTheWrestlerShowsItsLinesAndGivesControlBack()
    {
        StartStage();
        // Moving the wrestler's day-0 area to Town and reloading Town spawns it here. Two Submits
        // go through its lines and give control back.
        System.usya[0].status.scene[0].scene = "Town";
        Load(Game.TownScene);
        var wrestler = GameObject.FindGameObjectWithTag("Usya");
        Talk(wrestler);
        Assert.Equal("どすこい山", HudText("SpeakPanel/Name"));
        Assert.Equal("ごっつぁんです。", HudText("SpeakPanel/Text"));
        Assert.False(ControlOn);
        Run("press Submit", "wait 0.1", "press Submit", "wait 0.3");
        Assert.True(ControlOn);
        Assert.False(Hud<Text>("SpeakPanel/Text").enabled);
    }
}
