// Pause menu, equipment sample.
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class MenuTests : World
{
    /// <summary>
    /// Name of the UI object the EventSystem has selected.
    /// </summary>
    private static string Selected { get { return EventSystem.current.currentSelectedGameObject.name; } }
    /// <summary>
    /// The pause menu held by the Dont_Scene component on the object tagged Canvas.
    /// </summary>
    private static GameObject Menu { get { return GameObject.FindGameObjectWithTag("Canvas").GetComponent<Dont_Scene>().menu; } }

    [Fact]
    public void MenuOpensOnGameBackAndGameBackResumes()
    {
        StartStage();
        // Opening the menu stops control and the player's animator, and selects GameBack first.
        // Down moves to StageSelect.
        Run("press Menu");
        Assert.True(Menu.activeSelf);
        Assert.False(ControlOn);
        Assert.False(Me.GetComponent<Animator>().enabled);
        Assert.Equal("GameBack", Selected);
        Run("press Down");
        Assert.Equal("StageSelect", Selected);
        // Back on GameBack, Submit closes the menu and restores control and animation.
        Run("press Up", "press Submit");
        Assert.False(Menu.activeSelf);
        Assert.True(ControlOn);
        Assert.True(Me.GetComponent<Animator>().enabled);
    }

    [Fact]
    public void StageSelectLeavesTheStageAndANewOneCanStart()
    {
        StartStage();
        // Passing a day first makes the reset of time to 0 visible after leaving.
        Run("press Action", "wait 2");
        Assert.Equal(1, StaticBeen.GetTime());
        // The second menu item leaves for StageSelect. It removes the player, the HUD canvas and
        // the System object and raises the start switch.
        Run("press Menu", "press Down", "press Submit", "wait 0.1");
        Assert.Equal("StageSelect", Scene);
        Assert.Null(GameObject.FindGameObjectWithTag("Player"));
        Assert.Null(GameObject.FindGameObjectWithTag("Canvas"));
        Assert.Null(GameObject.Find("System"));
        Assert.True(StaticBeen.GetStartSw());
        Assert.Equal(0, StaticBeen.GetTime());
        // Choosing the stage again, passing the opening and closing the intro lines returns
        // control with 8 days left and no guide.
        Run("press Submit", "wait 3", "press Submit", "wait 1.5", "press Submit", "wait 0.3", "press Submit", "wait 0.1", "press Submit", "wait 0.5");
        Assert.True(ControlOn);
        Assert.Equal("残り8日", HudText("day"));
    }

    [Fact]
    public void TodayBackRestoresTheRumoursHeldOnEnteringTheArea()
    {
        StartStage();
        var taro = System.person.First(p => p.status.name == "たろう");
        var hanako = System.person.First(p => p.status.name == "はなこ");
        // State set before the Town load is what gets restored: rumour 1 at level 2 for one
        // person, nothing for the other.
        hanako.status.uwasa = Game.Rumours[1];
        hanako.status.uwasaLv = 2;
        Load(Game.TownScene);
        // These changes happen after entering Town, so the third menu item undoes them.
        taro.status.uwasa = Game.Rumours[0];
        taro.status.uwasaLv = 1;
        hanako.status.uwasa = null;
        hanako.status.uwasaLv = 0;
        Run("press Menu", "press Down", "press Down", "press Submit", "wait 0.1");
        Assert.Null(taro.status.uwasa);
        Assert.Equal(0, taro.status.uwasaLv);
        Assert.Equal(Game.Rumours[1], hanako.status.uwasa);
        Assert.Equal(2, hanako.status.uwasaLv);
    }

    private static string[] Parts(string bone)
    {
        // Lists the names of the parts attached under one bone of the Knight model.
        var t = GameObject.Find("Knight").transform.FindChild(bone);
        return t.Cast<Transform>().Select(c => c.name).ToArray();
    }

    [Fact]
    public void SampleButtonsCycleThePartsAndKeysDriveTheModel()
    {
        Load(Game.TitleScene);
        // Down then Submit on the title opens the Sample scene. Each button click attaches the
        // next part for its slot.
        Run("press Down", "press Submit", "wait 0.1");
        Assert.Equal("Sample", Scene);
        Run("click Weapon");
        Assert.Equal(new[] { "Axe(Clone)" }, Parts("Weapon_Bone"));
        Run("click Shield");
        Assert.Equal(new[] { "IronShield(Clone)" }, Parts("Shield_Bone"));
        var knight = GameObject.Find("Knight");
        var animator = knight.GetComponent<Animator>();
        // Keypad 1, 6 and 7 set Attack, dead and walk2. A second Keypad 7 turns walk2 off.
        Run("press Keypad1", "press Keypad6", "press Keypad7");
        Assert.True(animator.GetBool("Attack"));
        Assert.True(animator.GetBool("dead"));
        Assert.True(animator.GetBool("walk2"));
        Run("press Keypad7");
        Assert.False(animator.GetBool("walk2"));
        // Holding W for 2 s sets WalkSpped to 0.1 and moves the knight to z between 5 and 12.
        // Holding D for 1 s turns it to a 60-degree heading, measured by Atan2 of forward x over
        // forward z.
        Run("hold W 2");
        Assert.Equal(0.1f, animator.GetFloat("WalkSpped"), 4);
        Assert.InRange(knight.transform.position.z, 5f, 12f);
        Run("hold D 1");
        Assert.Equal(60 * Mathf.Deg2Rad, (float)global::System.Math.Atan2(knight.transform.forward.x, knight.transform.forward.z), 2);
    }

    [Fact]
    public void CyclingWrapsAndRemovesTheOldParts()
    {
        Load(Game.SampleScene);
        // Three weapon clicks come round to the sword again, leaving a single copy at the bone's
        // origin.
        Run("click Weapon", "click Weapon", "click Weapon");
        Assert.Equal(new[] { "Sword(Clone)" }, Parts("Weapon_Bone"));
        Assert.Equal(Vector3.zero, GameObject.Find("Sword(Clone)").transform.localPosition);
        // Each armor click replaces all five pieces together: the first gives the gold set, the
        // next the iron set.
        Run("click Armor");
        var bones = new[] { "Head_Bone", "Shoulder_L", "Shoulder_R", "Leg_L", "Leg_R" };
        Assert.Equal(new[] { "GoldHelm(Clone)", "GoldShoulderL(Clone)", "GoldShoulderR(Clone)", "GoldLegL(Clone)", "GoldLegR(Clone)" },
            bones.Select(b => Parts(b).Single()));
        Run("click Armor");
        Assert.Equal(new[] { "IronHelm(Clone)", "IronShoulderL(Clone)", "IronShoulderR(Clone)", "IronLegL(Clone)", "IronLegR(Clone)" },
            bones.Select(b => Parts(b).Single()));
    }
}
