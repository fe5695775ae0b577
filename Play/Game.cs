// The start's world: what the Unity editor's scenes, prefabs and assets held, with the least that the scripts
// look up (FindChild, Find, tags) and the inspector values they read. The sprites and sounds are blank placeholders.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Game
{
    /// <summary>
    /// These indices must match the order of the Host.AddScene calls at the end of Build.
    /// LoadScene's argument, the ColDoor sceneId and the Load calls on the title buttons all use
    /// them, so reordering those calls sends each of these to a different scene.
    /// </summary>
    public const int TitleScene = 0, StageSelectScene = 1, TownScene = 2, ParkScene = 3, SampleScene = 4;
    /// <summary>
    /// These names are used three ways: as scene names in Build, as map sprite suffixes in Canvas,
    /// and as LoadStage2's stagesName. Area picks the other area with 1 - index, so there must be
    /// exactly two entries.
    /// </summary>
    public static readonly string[] Areas = { "Town", "Park" };
    public static readonly string[] Intro = { "力士「どすこい山」を噂で倒そう！", "噂を拾って町の人に話し、一日ごとに広めていこう。" };

    /// <summary>
    /// These stay null until Build runs. Area reads Rumours, People and Wrestler when a stage scene
    /// is built, so Build must come before any scene load.
    /// </summary>
    public static Uwasa[] Rumours;
    public static Person[] People;
    public static Usya Wrestler;
    public static GameObject CanvasPrefab, PlayerPrefab, CardPrefab, PersonPrefab, WrestlerPrefab;
    /// <summary>
    /// These are the two spawn-point prefabs, index-aligned with Areas (0 Town, 1 Park).
    /// StageSelect hands them to LoadStage2 as stagesPos, next to stagesName.
    /// </summary>
    private static GameObject[] spawns;

    /// <summary>Registers the scenes in build order, the prefabs and the data; nothing is loaded yet.</summary>
    public static void Build()
    {
        // Reset clears every registered scene, resource and live object first. Without it, a
        // second Build would append a second set of scenes after the first and the index constants
        // would point at the old set.
        Host.Reset();
        // Each clip is stored under "Se/" plus its name, for example Se/hit03.
        foreach (var se in new[] { "hit03", "laser07", "pickup03", "poka03", "poyo", "select01", "select02", "select03", "sh_pickup02" })
            Host.AddResource("Se/" + se, new AudioClip(se));
        // Each Rumour call also registers its asset under "Uwasa/" plus its name. The last two
        // arguments are type and level, so uwasa1 is type 0 level 1 and uwasa3 is type 2 level 3.
        Rumours = new[] {
            Rumour("uwasa1", "力士は八百長をしているらしい", new Color(1, 0, 0), 0, 1),
            Rumour("uwasa2", "力士はちゃんこを盗み食いしたらしい", new Color(0, 1, 0), 1, 2),
            Rumour("uwasa3", "力士の髷はかつららしい", new Color(0, 0, 1), 2, 3) };
        // MakePrefabs must run before People and Wrestler are built, because NewPerson and the
        // wrestler's status copy PersonPrefab and WrestlerPrefab into obj, which would otherwise
        // still be null.
        MakePrefabs();
        // believeLv rises from 1 to 3 across the four people. Each person's params lines become
        // one TextStatus, which is a single conversation.
        People = new[] {
            NewPerson("たろう", false, 1, "やあ、たろうだよ。", "何かおもしろい話はない？"),
            NewPerson("はなこ", true, 1, "はなこです。", "噂話は大好きよ。"),
            NewPerson("じろう", false, 2, "じろうだ。", "簡単な噂には乗らないぞ。"),
            NewPerson("さくら", true, 3, "さくらです。", "よほどの噂でないと信じません。") };
        // A single wrestler asset is created. It starts with hp 4 and is paired with Rumours[1]
        // (uwasa2) at level 1, and Area(0) passes this same asset to Player as a one-element usya
        // array.
        Wrestler = ScriptableObject.CreateInstance<Usya>();
        Wrestler.status = new PersonStatus { name = "どすこい山", obj = WrestlerPrefab, scene = new List<SceneStatus>(),
            texts = new[] { new TextStatus { text = new[] { "ごっつぁんです。", "噂なんかに負けないでごわす。" } } } };
        Wrestler.hp = 4;
        Wrestler.selectEvent = 1;
        Wrestler.uwasa = Rumours[1];
        Wrestler.uwasaLv = 1;

        // Registration order sets the build indices: Title 0, StageSelect 1, Town 2, Park 3,
        // Sample 4. The two lambdas pass a fixed index, so each area scene builds its own door and
        // pickups.
        Host.AddScene("Title", Title);
        Host.AddScene("StageSelect", StageSelect);
        Host.AddScene(Areas[0], () => Area(0));
        Host.AddScene(Areas[1], () => Area(1));
        Host.AddScene("Sample", Sample);
    }

    // ---- data ----

    private static Uwasa Rumour(string name, string text, Color color, int type, int level)
    {
        // The name becomes the asset name, the sprite name and the resource key. PickUp later
        // prints it, for example 噂: uwasa1.
        var u = ScriptableObject.CreateInstance<Uwasa>();
        u.name = name;
        u.status = new UwasaStatus { text = text, image = new Sprite(name), color = color, type = type, level = level };
        Host.AddResource("Uwasa/" + name, u);
        return u;
    }

    /// <summary>
    /// Every person shares PersonPrefab as obj, so MakePrefabs must have run first. The daily scene
    /// list starts empty.
    /// </summary>
    private static Person NewPerson(string name, bool sex, int believeLv, params string[] lines)
    {
        var p = ScriptableObject.CreateInstance<Person>();
        p.name = name;
        p.status = new PersonStatus { name = name, sex = sex, believeLv = believeLv, obj = PersonPrefab,
            scene = new List<SceneStatus>(), texts = new[] { new TextStatus { text = lines } } };
        return p;
    }

    // ---- prefabs ----

    private static void MakePrefabs()
    {
        // Both spawn prefabs hold four Pos children at the same local points. Being built inside
        // Host.Prefab, they are assets that are never started and never part of a scene.
        spawns = new[] {
            Host.Prefab(() => Points("TownPos", new Vector3(-6, 0, 6), new Vector3(-2, 0, 8), new Vector3(3, 0, 8), new Vector3(7, 0, 6))),
            Host.Prefab(() => Points("ParkPos", new Vector3(-6, 0, 6), new Vector3(-2, 0, 8), new Vector3(3, 0, 8), new Vector3(7, 0, 6))) };
        CanvasPrefab = Host.Prefab(Canvas);
        CardPrefab = Host.Prefab(Card);
        // CardPrefab must already exist because UwasaAdd's image field is pointed at it. The
        // Player tag is how SceneMove and Program.Show find the spawned player.
        PlayerPrefab = Host.Prefab(() =>
        {
            var p = Obj("Player");
            p.tag = "Player";
            p.AddComponent<Control>();
            p.AddComponent<CameraPos>();
            Set(p.AddComponent<UwasaAdd>(), "image", CardPrefab);
            p.AddComponent<Rigidbody>();
            p.AddComponent<CapsuleCollider>().radius = 0.5f;
            p.AddComponent<Animator>();
            p.AddComponent<AudioSource>();
            Obj("body", p).AddComponent<SkinnedMeshRenderer>();
            return p;
        });
        PersonPrefab = Host.Prefab(NewPersonObject);
        WrestlerPrefab = Host.Prefab(NewWrestlerObject);
    }

    private static GameObject Points(string name, params Vector3[] points)
    {
        var g = Obj(name);
        foreach (var p in points) Obj("Pos", g, p);
        return g;
    }

    /// <summary>
    /// Builds the stage HUD canvas prefab. Dont_Scene on the root keeps references to the
    /// GameClear, GameOver and Menu children made below, and Instantiate remaps them to the copy's
    /// children.
    /// </summary>
    private static GameObject Canvas()
    {
        var c = Obj("Stage1Canvas");
        c.tag = "Canvas";
        var dont = c.AddComponent<Dont_Scene>();
        Obj("Slider", c).AddComponent<Slider>();
        Label(c, "Hp", "");
        Label(c, "HpMax", "");
        Label(c, "day", "");
        Label(c, "count", "");
        var map = Obj("Map", c);
        // Each area gets a visible map image (map_Town, map_Park) with a hidden UsyaIcon child.
        // The inner Picture returns the Image, so .gameObject is the area's own map object.
        foreach (var area in Areas) Picture(Picture(map, area, true, "map_" + area).gameObject, "UsyaIcon", false, "usya_icon");
        var contents = Obj("Contents", c);
        contents.tag = "Contents";
        contents.AddComponent<VerticalLayoutGroup>();

        var panel = Picture(c, "SpeakPanel", false, "speak_panel").gameObject;
        var text = Label(panel, "Text", "", false);
        // The TextController starts disabled with Intro as its lines, so its Update shows nothing
        // until it is enabled. uiText is written through Set by reflection.
        var controller = Obj("TextController", panel).AddComponent<TextController>();
        controller.enabled = false;
        controller.scenarios = Intro;
        Set(controller, "uiText", text);
        // SpeakDelete shares the same Text and TextController, and also gets a separate hidden
        // Name label and hidden NamePanel.
        var speak = panel.AddComponent<SpeakDelete>();
        speak.text = text;
        speak.textC = controller;
        speak.name = Label(panel, "Name", "", false);
        speak.namePanel = Picture(panel, "NamePanel", false, "name_panel");

        // Of the opening, guide, key-hint and ending elements, only Op starts enabled.
        Picture(c, "Op", true, "opening");
        Picture(c, "Guid", false, "guide");
        Label(c, "Any", "Press any key", false);
        Label(c, "Skip", "Any key: skip", false);
        Picture(Picture(c, "End", false, "end_banner").gameObject, "Image", false, "end_image");
        var end = Picture(c, "GameEnd", false, "game_end").gameObject;
        Picture(end, "Image", false, "ending");
        Label(end, "Text", "Thank you for playing!", false);

        dont.gameClear = Obj("GameClear", c);
        Label(dont.gameClear, "Title", "STAGE CLEAR");
        var stats = Obj("Stats", dont.gameClear);
        Label(stats, "Lv", "");
        Obj("Slider", stats).AddComponent<Slider>();
        // Each row gets pt and rank labels; Nissu and Uwasa also get a value label named after the
        // lowercased row (nissu, uwasa), while Score gets none. The clear screen then starts
        // inactive.
        foreach (var row in new[] { "Nissu", "Uwasa", "Score" })
        {
            var g = Obj(row, dont.gameClear);
            if (row != "Score") Label(g, row.ToLower(), "");
            Label(g, "pt", "");
            Label(g, "rank", "");
        }
        dont.gameClear.SetActive(false);
        dont.gameOver = Obj("GameOver", c);
        Label(dont.gameOver, "Text", "GAME OVER");
        dont.gameOver.SetActive(false);

        dont.menu = Obj("Menu", c);
        dont.menu.AddComponent<VerticalLayoutGroup>();
        dont.menu.AddComponent<HorizontalOrVerticalNavigationGroup>();
        // The button's own name is also the method name passed with its MenuSelect target, so that
        // MenuSelect must have methods named GameBack, StageSelect and TodayBack.
        foreach (var item in new[] { ("GameBack", "ゲームに戻る"), ("StageSelect", "ステージセレクトへ"), ("TodayBack", "今日をやり直す") })
        {
            var button = NewButton(dont.menu, item.Item1, item.Item2);
            button.onClick.AddPersistentCall(button.gameObject.AddComponent<MenuSelect>(), item.Item1);
        }
        dont.menu.SetActive(false);
        // This black, enabled Panel is added last, so it is the canvas's last child and Unity UI
        // draws it over the earlier siblings.
        Picture(c, "Panel", true, null).color = Color.black;
        return c;
    }

    private static GameObject Card()
    {
        var card = Obj("UwasaCard");
        card.tag = "Uwasa";
        Picture(card, null, true, "card");
        var button = card.AddComponent<Button>();
        var enter = card.AddComponent<UwasaEnter>();
        card.AddComponent<AudioSource>();
        var image = Obj("Image", card);
        var uwasaImage = image.AddComponent<UwasaImage>();
        Label(image, "Lv", "");
        // The card's four persistent calls go in this order. UwasaImage.UwasaPerson receives the
        // card's own UwasaEnter as its argument, and then UwasaEnter runs TimePlus, SpeakTrue and
        // EventDeSelect.
        button.onClick.AddPersistentCall(uwasaImage, "UwasaPerson", enter);
        button.onClick.AddPersistentCall(enter, "TimePlus");
        button.onClick.AddPersistentCall(enter, "SpeakTrue");
        button.onClick.AddPersistentCall(enter, "EventDeSelect");
        return card;
    }

    private static GameObject NewPersonObject()
    {
        var p = Obj("Person");
        p.tag = "Person";
        var nav = p.AddComponent<PersonNav>();
        p.AddComponent<NavMeshAgent>();
        p.AddComponent<AudioSource>();
        nav.animator = p.AddComponent<Animator>();
        nav.head = Obj("head", p, new Vector3(0, 1.5f, 0));
        var sotai = Obj("sotai", p);
        // The UwasaFlow and its 1.5-radius trigger sit on the sotai child, not on the root. Its
        // display fields are filled by reflection through Set.
        var flow = sotai.AddComponent<UwasaFlow>();
        var trigger = sotai.AddComponent<SphereCollider>();
        trigger.isTrigger = true;
        trigger.radius = 1.5f;
        Set(flow, "personName", Mesh3D(sotai, "Name", "", true));
        Set(flow, "sex", Mesh3D(sotai, "Sex", "", true));
        Set(flow, "speak", Indicator(sotai));
        var hukidashi = Obj("hukidashi", p, new Vector3(0, 2.5f, 0));
        hukidashi.AddComponent<hukidashiAngle>();
        var huki = Obj("huki", hukidashi);
        // The huki bubble sprite and its text start hidden. The uwasa sprite and Lv text start
        // enabled but with no sprite and empty text.
        Sprite3D(huki, "huki", false);
        Mesh3D(huki, "Text", "", false);
        var uwasa = Obj("uwasa", hukidashi);
        Set(flow, "uwasaImage", Sprite3D(uwasa, null, true));
        Set(flow, "uwasaLvDisp", Mesh3D(uwasa, "Lv", "", true));
        Set(flow, "particle", Obj("Particle", uwasa).AddComponent<ParticleSystem>());
        return p;
    }

    private static GameObject NewWrestlerObject()
    {
        // Unlike a person, the wrestler keeps its trigger on the root next to UsyaCol, and its
        // Speak indicator is a direct child of the root.
        var u = Obj("Usya");
        u.tag = "Usya";
        var nav = u.AddComponent<UsyaNav>();
        var col = u.AddComponent<UsyaCol>();
        u.AddComponent<NavMeshAgent>();
        u.AddComponent<AudioSource>();
        nav.animator = u.AddComponent<Animator>();
        var trigger = u.AddComponent<SphereCollider>();
        trigger.isTrigger = true;
        trigger.radius = 1.5f;
        nav.head = Obj("head", u, new Vector3(0, 2, 0));
        Mesh3D(Obj("sotai", u), "Name", "力士", true);
        Set(col, "speak", Indicator(u));
        var hud = Obj("Hud", u, new Vector3(0, 3, 0));
        var bubble = Obj("Hukidashi", hud);
        Sprite3D(bubble, "huki", false);
        Mesh3D(bubble, "icon", "", false);
        Mesh3D(hud, "Damage", "", true);
        return u;
    }

    private static GameObject Indicator(GameObject parent)
    {
        // The indicator starts inactive; the component that receives it through speak is left to
        // activate it.
        var speak = Mesh3D(parent, "Speak", "Submit: 話す", true).gameObject;
        speak.SetActive(false);
        return speak;
    }

    // ---- scenes ----

    private static void Title()
    {
        // Every scene builds its own EventSystem. The loader destroys the previous scene's roots
        // first, and the new EventSystem's Awake makes it current once the scene build finishes.
        Obj("EventSystem").AddComponent<EventSystem>();
        var canvas = Obj("Title");
        Label(canvas, "Name", "噂の力士");
        var menu = Obj("Menu", canvas);
        menu.AddComponent<VerticalLayoutGroup>();
        menu.AddComponent<HorizontalOrVerticalNavigationGroup>();
        var start = NewButton(menu, "Start", "ステージセレクト");
        start.gameObject.AddComponent<Initial>();
        // The two LoadScene components receive StageSelectScene (1) and SampleScene (4). Only the
        // Start button also carries Initial.
        start.onClick.AddPersistentCall(start.gameObject.AddComponent<LoadScene>(), "Load", StageSelectScene);
        var sample = NewButton(menu, "Sample", "装備サンプル");
        sample.onClick.AddPersistentCall(sample.gameObject.AddComponent<LoadScene>(), "Load", SampleScene);
    }

    private static void StageSelect()
    {
        Obj("EventSystem").AddComponent<EventSystem>();
        var canvas = Obj("StageSelect");
        var stage = NewButton(canvas, "Stage1", "ステージ1");
        stage.gameObject.AddComponent<Initial>();
        stage.gameObject.AddComponent<AudioSource>();
        // LoadStage2 gets the first area as startScene, and the spawn prefabs and area names as
        // parallel arrays. AddativeLoad runs on click.
        var load = stage.gameObject.AddComponent<LoadStage2>();
        Set(load, "startScene", Areas[0]);
        Set(load, "stagesPos", spawns);
        Set(load, "stagesName", Areas);
        stage.onClick.AddPersistentCall(load, "AddativeLoad");
        Label(canvas, "Any", "Press any key", false);
        // Op, its Image and Panel all start at alpha 0, and Show skips any image whose alpha is 0,
        // so they stay unlisted until something raises their alpha.
        var op = Picture(canvas, "Op", true, null);
        op.color = new Color(0, 0, 0, 0);
        Picture(op.gameObject, "Image", true, "opening").color = new Color(1, 1, 1, 0);
        Picture(canvas, "Panel", true, null).color = new Color(0, 0, 0, 0);
    }

    private static void Area(int index)
    {
        // Only the Town build creates the System object with Player, so Park has no Player of its
        // own. person and usya are given the shared assets themselves, not copies.
        if (index == 0)
        {
            var system = Obj("System");
            var player = system.AddComponent<Player>();
            Set(player, "target", PlayerPrefab);
            Set(player, "canvas", CanvasPrefab);
            player.minLimit = 0;
            player.maxLimit = 3;
            player.limitLv = 3;
            player.limitCount = 3;
            player.securityNumber = 1;
            player.endTime = 8;
            player.person = People;
            player.usya = new[] { Wrestler };
            system.AddComponent<AudioSource>();
        }
        var camera = Obj("Main Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        // The camera is pitched 45 degrees about X.
        camera.transform.rotation = Quaternion.Euler(45, 0, 0);
        Obj("EventSystem").AddComponent<EventSystem>();
        Obj("UpdateScene").AddComponent<UpdateScene>();
        Obj("FlowEvent").AddComponent<FlowEvent>();
        Obj("FadeIn").AddComponent<FadeIn>();

        // Town's door at (12,0,0) leads to ParkScene, and Park's door at (-12,0,-4) leads to
        // TownScene. Both set _Pos to (-8,0,0). Town sets _Out and Park sets a field named x, each
        // to true.
        var door = Obj("Door", null, index == 0 ? new Vector3(12, 0, 0) : new Vector3(-12, 0, -4));
        door.AddComponent<SphereCollider>().radius = 1;
        var colDoor = door.AddComponent<ColDoor>();
        door.AddComponent<SceneMove>();
        Set(colDoor, "sceneId", index == 0 ? ParkScene : TownScene);
        Set(colDoor, index == 0 ? "_Out" : "x", true);
        Set(colDoor, "_Pos", new Vector3(-8, 0, 0));
        // The label names the other area, for example index 0 gives "→ Park".
        Mesh3D(door, null, "→ " + Areas[1 - index], true);

        // Town holds uwasa1 at (0,0,3) and uwasa3 at (-3,0,0). Park holds uwasa2, the same asset
        // the Wrestler is given.
        if (index == 0)
        {
            PickUp(Rumours[0], new Vector3(0, 0, 3));
            PickUp(Rumours[2], new Vector3(-3, 0, 0));
        }
        else PickUp(Rumours[1], new Vector3(0, 0, -3));
    }

    private static void PickUp(Uwasa uwasa, Vector3 pos)
    {
        // This builds a 0.7-radius trigger whose GetUwasa field points at the shared asset itself.
        var g = Obj("GetUwasa", null, pos);
        var trigger = g.AddComponent<SphereCollider>();
        trigger.isTrigger = true;
        trigger.radius = 0.7f;
        Set(g.AddComponent<GetUwasa>(), "uwasa", uwasa);
        Mesh3D(g, null, "噂: " + uwasa.name, true);
    }

    private static void Sample()
    {
        Obj("EventSystem").AddComponent<EventSystem>();
        var model = Obj("Knight");
        Mesh3D(model, null, "Knight", true);
        model.AddComponent<Animator>();
        // Seven bone children fill CharctorObject through CharctorObject7 in this order, and each
        // equipment slot gets a prefab array from Parts. Only three buttons are wired:
        // WeaponButton, ArmorHButton and ShieldButton.
        var s = model.AddComponent<SampleSclipt>();
        s.CharctorObject = Obj("Weapon_Bone", model);
        s.CharctorObject2 = Obj("Shield_Bone", model);
        s.CharctorObject3 = Obj("Head_Bone", model);
        s.CharctorObject4 = Obj("Shoulder_L", model);
        s.CharctorObject5 = Obj("Shoulder_R", model);
        s.CharctorObject6 = Obj("Leg_L", model);
        s.CharctorObject7 = Obj("Leg_R", model);
        s.Weapon = Parts("Sword", "Axe", "Spear");
        s.Shield = Parts("WoodShield", "IronShield");
        s.Armor_H = Parts("IronHelm", "GoldHelm");
        s.Armor_SL = Parts("IronShoulderL", "GoldShoulderL");
        s.Armor_SR = Parts("IronShoulderR", "GoldShoulderR");
        s.Armor_BL = Parts("IronLegL", "GoldLegL");
        s.Armor_BR = Parts("IronLegR", "GoldLegR");
        var ui = Obj("SampleUI");
        NewButton(ui, "Weapon", "武器").onClick.AddPersistentCall(s, "WeaponButton");
        NewButton(ui, "Armor", "防具").onClick.AddPersistentCall(s, "ArmorHButton");
        NewButton(ui, "Shield", "盾").onClick.AddPersistentCall(s, "ShieldButton");
    }

    private static GameObject[] Parts(params string[] names)
    {
        var parts = new GameObject[names.Length];
        for (int i = 0; i < names.Length; i++)
        {
            string name = names[i];
            // Each part is a separate prefab, a root named after its entry and labelled with the
            // same text. name is copied per iteration, so each lambda sees its own entry.
            parts[i] = Host.Prefab(() => { var g = Obj(name); Mesh3D(g, null, name, true); return g; });
        }
        return parts;
    }

    // ---- helpers: what the editor's hierarchy and inspector did ----

    private static GameObject Obj(string name, GameObject parent = null, Vector3 local = default(Vector3))
    {
        var g = new GameObject(name);
        if (parent != null) g.transform.SetParent(parent.transform);
        // localPosition is set after parenting, so local is relative to the parent. With no parent
        // it is the world position.
        g.transform.localPosition = local;
        return g;
    }

    // on a child of that name, or on parent itself when name is null
    private static GameObject On(GameObject parent, string name) { return name == null ? parent : Obj(name, parent); }

    private static Text Label(GameObject parent, string name, string text, bool enabled = true)
    {
        var t = On(parent, name).AddComponent<Text>();
        t.text = text;
        // A disabled label keeps its text, but Show skips it until it is enabled.
        t.enabled = enabled;
        return t;
    }

    private static Image Picture(GameObject parent, string name, bool enabled, string sprite)
    {
        var i = On(parent, name).AddComponent<Image>();
        i.enabled = enabled;
        if (sprite != null) i.sprite = new Sprite(sprite);
        return i;
    }

    private static TextMesh Mesh3D(GameObject parent, string name, string text, bool visible)
    {
        var g = On(parent, name);
        // visible toggles only the MeshRenderer and the TextMesh keeps its text. Show prints a
        // TextMesh only while that renderer is enabled.
        g.AddComponent<MeshRenderer>().enabled = visible;
        var t = g.AddComponent<TextMesh>();
        t.text = text;
        return t;
    }

    private static SpriteRenderer Sprite3D(GameObject g, string sprite, bool enabled)
    {
        var r = g.AddComponent<SpriteRenderer>();
        r.enabled = enabled;
        if (sprite != null) r.sprite = new Sprite(sprite);
        return r;
    }

    private static Button NewButton(GameObject parent, string name, string label)
    {
        var g = Obj(name, parent);
        Picture(g, null, true, "button");
        Label(g, "Text", label);
        // The Button is added after its Image and its Text child. Host.Click finds it by this
        // object's name.
        return g.AddComponent<Button>();
    }

    /// <summary>Sets a serialized field as the inspector does, private ones too.</summary>
    public static T Set<T>(T target, string field, object value)
    {
        // typeof(T) is the static type at the call site, and DeclaredOnly is not set, but private
        // fields of base classes are still not found. A name that is not found gives null and then
        // a NullReferenceException, and a value of the wrong type makes SetValue throw
        // ArgumentException.
        typeof(T).GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
        return target;
    }
}
