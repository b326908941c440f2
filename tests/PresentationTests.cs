/*
 * Checks what the player sees and the menus around the duel: camera tracking and its zones, nation
 * kits and flags, sprite compositing and animation, extruded sprite meshes, nation lookups, menu
 * navigation, nation selection, the dialog and wait spinner, the pause menu and the intro. A few
 * tests load a scene; most build only the objects they need inside Host.Build with the DuelScene
 * helpers. They then advance time with Host.Step or Host.Run and read the resulting state. Tap,
 * Frames and Ticks are the shared helpers for key taps, throwaway sprite frames and fixed
 * animation steps.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using InControl;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class PresentationTests : GameTest
{
    /// <summary>
    /// Holds the key for exactly one frame and steps one more after the release, so code reacting
    /// to the press or the release has run before the caller asserts.
    /// </summary>
    static void Tap(KeyCode key)
    {
        Host.Press(key);
        Host.Step(Program.FrameTime);
        Host.Release(key);
        Host.Step(Program.FrameTime);
    }

    /// <summary>
    /// Makes count 2x2 sprites cut at x from tex, or each from its own new 4x4 texture if tex is
    /// null. Frames are named name plus index, so Frames("bite_", 3) gives bite_0, bite_1 and
    /// bite_2.
    /// </summary>
    static Sprite[] Frames(string name, int count, Texture2D tex = null, float x = 0f)
    {
        return Enumerable.Range(0, count).Select(i => Sprite.Create(tex ?? new Texture2D(4, 4), new Rect(x, 0, 2, 2), Vector2.zero)).Select((f, i) => { f.name = name + i; return f; }).ToArray();
    }

    /// <summary>
    /// Each step is a hair over 0.1 s. In the animator test below, each tick moves the shown frame
    /// on by exactly one.
    /// </summary>
    static void Ticks(int count)
    {
        for (int i = 0; i < count; i++)
        {
            Host.Step(0.1001f);
        }
    }

    /// <summary>
    /// The player is placed at x 12, near the right edge. The camera centre stops at the clamp
    /// worked out below and keeps z -10, its resting distance.
    /// </summary>
    [Fact]
    public void CameraFollowsThePlayerInsideTheLevelEdgesZoomsOutTowardALooseBallAndAZoneOverridesIt()
    {
        Load("Soccer Duel");
        CameraTracker tracker = Find<CameraTracker>();
        Transform cam = tracker.transform, p1 = GameObject.Find("Player1").transform;
        SoccerBall ball = Find<SoccerBall>();
        Rigidbody2D ballBody = ball.GetComponent<Rigidbody2D>();
        p1.position = new Vector3(12f, 0.6f, 0f);
        Host.Run(3f);
        // half the view is 10 * tan(30°) * 16/9 = 10.26 wide: its centre stops at 15.5 - 10.26
        Assert.InRange(cam.position.x, 5.1f, 5.25f);
        Assert.Equal(-10f, cam.position.z, 2);

        // A loose ball far off at -10 makes the camera back off past z -15. Once the ball sits by
        // the player and he takes it, the camera returns to z -10.
        ball.transform.position = new Vector3(-10f, 0.3f, 0f);
        ballBody.velocity = Vector2.zero;
        Host.Run(2f);
        Assert.True(cam.position.z < -15f);
        ball.transform.position = new Vector3(12.6f, 0.6f, 0f);
        ballBody.velocity = Vector2.zero;
        Host.Run(3f);
        Assert.Same(p1, ball.Possessor.transform);
        Assert.Equal(-10f, cam.position.z, 1);

        // Builds a trigger zone centred at x, sized by its x scale. The player at 12 is inside the
        // zone at 12 of width 4; at x 6 he is only inside the wide one at 8 of width 12.
        System.Func<float, float, KeepInView> makeZone = (x, width) =>
        {
            KeepInView made = null;
            Host.Build(() =>
            {
                GameObject go = DuelScene.Make("Zone", null, x, 1f);
                go.transform.localScale = new Vector3(width, 2f, 1f);
                go.AddComponent<BoxCollider2D>().isTrigger = true;
                made = go.AddComponent<KeepInView>();
            });
            return made;
        };
        // With the player inside, the zone becomes tracker.Override and the camera centres on it
        // at x 12.
        KeepInView zone = makeZone(12f, 4f);
        Host.Run(3f);
        Assert.Same(zone, tracker.Override);
        Assert.InRange(cam.position.x, 11.9f, 12.1f);

        // the zone entered last keeps the camera when the player leaves the first one but stays in it
        KeepInView wide = makeZone(8f, 12f);
        Host.Run(0.1f);
        p1.position = new Vector3(6f, 0.6f, 0f);
        Host.Run(0.1f);
        Assert.Same(wide, tracker.Override);

        // At x 0 the player is outside both zones, so the override clears and the camera follows
        // him again.
        p1.position = new Vector3(0f, 0.6f, 0f);
        Host.Run(3f);
        Assert.Null(tracker.Override);
        Assert.InRange(cam.position.x, -1f, 1f);
    }

    [Fact]
    public void DuelPlayerCompositesItsNationKitFromTheResourcesTexturesAndFlagsFindTheirSprites()
    {
        Load("Soccer Duel");
        AIPlayer p2 = Find<AIPlayer>();
        Host.Run(0.2f);
        Sprite shown = p2.GetComponent<SpriteRenderer>().sprite;
        Assert.Equal("ITA", p2.Nation);
        Assert.StartsWith("Comp_Italy_", shown.name);
        // the placeholder outfit is all white, the first kit colour: Italy's blue shorts
        Assert.All(shown.texture.GetPixels(), c => Assert.Equal(Color.blue, c));

        // Nation accepts a full name and stores the three-letter code. The walk kit texture is
        // rebuilt as Comp_Germany.
        p2.Nation = "Germany";
        Assert.Equal("DEU", p2.Nation);
        Texture2D kit = p2.GetComponent<SimpleSpriteAnimator>().animations["walk"][0].texture;
        Assert.Equal("Comp_Germany", kit.name);
        Assert.Equal(Color.white, kit.GetPixels()[0]);
        // Neither the two-letter "IT" nor the unknown "Narnia" moves Nation off ITA.
        p2.Nation = "IT";
        p2.Nation = "Narnia";
        Assert.Equal("ITA", p2.Nation);

        // Only FlagITA is assigned, so after SetFlag("WAL") the renderer still shows the Italian
        // flag.
        Flags flags = null;
        Host.Build(() =>
        {
            GameObject go = DuelScene.Make("Flag");
            go.AddComponent<SpriteRenderer>();
            flags = go.AddComponent<Flags>();
            flags.FlagITA = Resources.Load<Sprite>("Flags/Flag_ITA");
        });
        flags.SetFlag("ITA");
        flags.SetFlag("WAL");
        Assert.Equal("Flag_ITA", flags.GetComponent<SpriteRenderer>().sprite.name);
    }

    [Fact]
    public void CompositorRecoloursKitPixelsLaysSkinOverTheOutfitAndCopiesTheHeadUprightOrTurned()
    {
        Color a = new Color32(200, 100, 0, 255), b = new Color32(0, 100, 200, 255);
        Texture2D outfit = new Texture2D(10, 10), skin = new Texture2D(10, 10), head = new Texture2D(2, 1);
        head.SetPixels(new[] { a, b });
        Color[] px = new Color[100];
        new[] { Color.white, new Color(1f, 1f, 0f), Color.red, Color.green, Color.cyan, Color.white }.CopyTo(px, 0);
        px[59] = Color.magenta;
        px[86] = Color.blue;
        outfit.SetPixels(px);
        px = new Color[100];
        px[5] = Color.black;
        skin.SetPixels(px);
        Color[] kit = Enumerable.Range(0, 10).Select(i => (Color)new Color32((byte)(i * 20), 0, 0, 255)).ToArray();
        Dictionary<string, Sprite[]> sprites = new Dictionary<string, Sprite[]> { { "run", new[] { Sprite.Create(outfit, new Rect(0, 0, 5, 5), new Vector2(0.2f, 0.6f), 10f) } } };

        // The run sprite uses a 5x5 rect with pivot (0.2, 0.6) at 10 pixels per unit. The
        // composite replaces it in the dictionary.
        SpriteCompositor.CompositePlayer(sprites, outfit, kit, 1, skin, head, "ITA");
        Sprite s = sprites["run"][0];
        Color[] res = s.texture.GetPixels();
        // colour set 1: the five marker colours take kit colours 5 to 9
        Assert.Equal(kit.Skip(5), res.Take(5));
        // The sixth marker is white like the first, but the black skin pixel at index 5 is laid
        // over it.
        Assert.Equal(Color.black, res[5]);
        // magenta at (9, 5): the head 7 pixels to its left; blue at (6, 8): turned, 7 below
        Assert.Equal(new[] { a, b }, new[] { res[52], res[53] });
        Assert.Equal(new[] { a, b }, new[] { res[26], res[16] });
        Assert.Equal("Comp_Italy_run0", s.name);
        // The pivot is kept in pixels of the 5x5 rect: 0.2 * 5 = 1 and 0.6 * 5 = 3.
        Assert.Equal(new[] { 1f, 3f, 10f }, new[] { s.pivot.x, s.pivot.y, s.pixelsPerUnit });
    }

    [Fact]
    public void SpriteAnimatorPlaysOnceThenReturnsPausesAtTheEndRefreshesAndSwapsSprites()
    {
        SimpleSpriteAnimator anim = null;
        Host.Build(() =>
        {
            anim = DuelScene.Animator(DuelScene.Make("Anim"), "idle", "bite");
            anim.animation1_Sprites = Frames("HeadITA_", 1);
            anim.animation2_Sprites = Frames("bite_", 3);
        });
        SpriteRenderer rend = anim.GetComponent<SpriteRenderer>();
        // During PlayOnce both bite and idle count as playing. One tick shows bite_1, and two more
        // run past bite_2 back to idle.
        anim.PlayOnce("bite");
        Assert.True(anim.Playing("bite") && anim.Playing("idle"));
        Ticks(1);
        Assert.Equal("bite_1", rend.sprite.name);
        Ticks(2);
        Assert.Equal("HeadITA_0", rend.sprite.name);
        Assert.False(anim.Playing("bite"));

        // Play with true stops on the last frame: four ticks leave bite_2 shown and the animator
        // paused.
        anim.Play("bite", true);
        Ticks(4);
        Assert.True(anim.Paused);
        Assert.Equal("bite_2", rend.sprite.name);

        // Replacing the frames and calling Refresh unpauses and restarts the animation, so one
        // tick shows new_1.
        anim.animations["bite"] = Frames("new_", 3);
        anim.Refresh();
        Assert.False(anim.Paused);
        Ticks(1);
        Assert.Equal("new_1", rend.sprite.name);

        // The swap renames HeadITA_0 to HeadFRA, and a second ITA to FRA swap returns false.
        Assert.True(anim.SwapSprites("ITA", "FRA"));
        Assert.Equal("HeadFRA", anim.animations["idle"][0].name);
        Assert.False(anim.SwapSprites("ITA", "FRA"));
    }

    [Fact]
    public void VixifyExtrudesEachAnimationSpriteToAMeshAndShowsTheOnePlaying()
    {
        Texture2D tex = new Texture2D(4, 2);
        Color32[] px = new Color32[8];
        px[0] = px[2] = px[3] = px[6] = px[7] = new Color32(9, 9, 9, 255);
        tex.SetPixels32(px);
        SimpleSpriteAnimator anim = null;
        Vixify topless = null;
        Host.Build(() =>
        {
            GameObject go = DuelScene.Make("Brick");
            anim = DuelScene.Animator(go, "idle", "hit");
            anim.animation1_Sprites = Frames("dot", 1, tex);
            anim.animation2_Sprites = Frames("block", 1, tex, 2f);
            go.AddComponent<Vixify>();
            // the top texture asked for with no top sprite: the sides keep the sprite's colours
            GameObject plain = DuelScene.Make("Plain");
            plain.AddComponent<SpriteRenderer>().sprite = Frames("dot", 1, tex)[0];
            topless = plain.AddComponent<Vixify>();
            topless.UseTopTexture = true;
            topless.TopSprites = new Sprite[0];
        });
        // The mesh objects are read back as the children of the animator's object.
        Host.Step(0.11f);
        List<MeshFilter> frames = anim.transform.Cast<Transform>().Select(t => t.GetComponent<MeshFilter>()).ToList();
        // one pixel has four sides, a 2x2 block eight; each side is a quad from z 0 to the depth 1
        MeshFilter dot = frames.Single(f => f.mesh.vertices.Length == 16);
        MeshFilter block = frames.Single(f => f.mesh.vertices.Length == 32);
        Assert.Equal(48, block.mesh.triangles.Length);
        // The counts follow from the sides: 16 vertices for four quads, 32 for eight, and eight
        // quads of two triangles give 48 indices. The vertex colours copy the texture's red of 9.
        Assert.Equal(1f, dot.mesh.vertices.Max(v => v.z));
        Assert.All(block.mesh.colors32, c => Assert.Equal(9, c.r));
        // Only the mesh of the playing animation is active. The topless copy still carries the
        // dot's 16 vertex colours.
        Assert.True(dot.gameObject.activeSelf && !block.gameObject.activeSelf);
        Assert.Equal(16, topless.VixObject.GetComponent<MeshFilter>().mesh.colors32.Length);

        // After Play("hit") and one step, the block's mesh is shown instead.
        anim.Play("hit");
        Host.Step(0.1f);
        Assert.True(block.gameObject.activeSelf && !dot.gameObject.activeSelf);
    }

    [Fact]
    public void NationLookupsGoBothWaysFallBackForUnknownCodesAndHexKitColoursRead()
    {
        Host.Build(DuelScene.BuildStorage);
        Assert.All(Global.NationCodes, c => Assert.NotNull(Nations.NameFromID(c)));
        Assert.Equal("Italy", Nations.NameFromID("ITA"));
        Assert.Equal("ITA", Nations.IDFromName("Italy"));
        Assert.Equal("ITA", Nations.IDFromTLD("IT"));
        Assert.Equal("IT", Nations.TLDFromID("ITA"));
        Assert.Equal("ITA", Nations.IDFromUN(380));
        Assert.Equal(3, Nations.SkinFromID("ITA"));
        // England has no two-letter code or UN number; a nation without a kit wears white and black
        Assert.Null(Nations.TLDFromID("ENG"));
        Assert.Equal(0, Nations.UNFromID("ENG"));
        Assert.Equal(new[] { Color.white, Color.black }, Nations.ColorsFromID("AFG").Distinct());
        // Codes match exactly: lowercase "ita" has no name, and the unknown XXX has no colours but
        // gets outfit 1.
        Assert.Null(Nations.NameFromID("ita"));
        Assert.Null(Nations.ColorsFromID("XXX"));
        Assert.Equal(1, Nations.OutfitFromID("XXX"));

        // Croatia's flag colours are read from "115DB1"
        Assert.Equal(new Color32(0x11, 0x5D, 0xB1, 255), (Color32)Nations.ColorsFromID("HRV")[5]);
        // FromHex reads an eight-digit value with alpha and a trailing semicolon. The three-digit
        // form and null both give magenta.
        Assert.Equal(new Color32(255, 0, 0, 0x80), (Color32)ColorUtil.FromHex("#ff000080;"));
        Assert.Equal(Color.magenta, ColorUtil.FromHex("#abc"));
        Assert.Equal(Color.magenta, ColorUtil.FromHex(null));
    }

    [Fact]
    public void MenusGoForwardAndBackByBreadcrumbsClearAndQuitOnAnEmptyTrail()
    {
        GameObject[] menus = null;
        // Writes one digit per menu in Main, Options, Play order, 1 if active, so "100" is the
        // main menu alone.
        System.Func<string> shown = () => string.Concat(menus.Select(m => m.activeSelf ? 1 : 0));
        Host.Build(() =>
        {
            DuelScene.BuildStorage();
            GameObject canvas = DuelScene.Make("Canvas");
            DuelScene.Make("EventSystem").AddComponent<UnityEngine.EventSystems.EventSystem>();
            menus = new[] { "MainMenu", "OptionsMenu", "PlayMenu" }.Select(n => DuelScene.Make(n, canvas)).ToArray();
            DuelScene.Make("Play", menus[2]).AddComponent<FirstButton>();
            GameObject camera = DuelScene.Make("Main Camera", null, 0f, 0f, "MainCamera");
            camera.transform.position = new Vector3(0f, 0f, -10f);
            MenuTransitions t = camera.AddComponent<MenuTransitions>();
            t.Menus = menus;
            t.MainCanvas = canvas.AddComponent<RectTransform>();
            t.MainCamera = camera.AddComponent<Camera>();
            MenuLogic logic = camera.AddComponent<MenuLogic>();
            logic.PriceText = DuelScene.UIText("Price", camera);
            logic.PurchaseButton = DuelScene.Make("PurchaseButton", camera);
        });
        Host.Step(Program.FrameTime);
        Assert.Equal("100", shown());

        // The second forward call comes while the first transition runs and is dropped, so
        // OptionsMenu is current. Each transition is given 0.6 s.
        MenuTransitions.DoNavigateForward("OptionsMenu");
        MenuTransitions.DoNavigateForward("PlayMenu");
        Assert.Equal("OptionsMenu", MenuTransitions.Current);
        Host.Run(0.6f);
        Assert.Equal("010", shown());
        MenuTransitions.DoNavigateForward("PlayMenu");
        Host.Run(0.6f);
        Assert.Equal("001", shown());
        // Arriving on PlayMenu selects its first child, the Play object carrying FirstButton.
        Assert.Same(menus[2].transform.GetChild(0).gameObject, UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject);

        // Escape goes back one breadcrumb, to OptionsMenu.
        Tap(KeyCode.Escape);
        Assert.Equal("OptionsMenu", MenuTransitions.Current);
        // a clear while a transition runs is ignored, as the other moves are
        MenuTransitions.DoClear();
        Assert.Equal("OptionsMenu", MenuTransitions.Current);
        Host.Run(0.6f);
        MenuTransitions.DoClear();
        // Once the transition has ended, a clear goes straight back to MainMenu.
        Assert.Equal("MainMenu", MenuTransitions.Current);
        Host.Run(0.6f);
        Assert.Equal("100", shown());
        // on the first menu a clear leaves it shown
        MenuTransitions.DoClear();
        Host.Run(0.6f);
        Assert.Equal("100", shown());
        // quitting saves the prefs to their file
        Assert.False(System.IO.File.Exists(prefsPath));
        // With the trail empty, DoNavigateBack quits, and the prefs file appears at once.
        MenuTransitions.DoNavigateBack();
        Assert.True(System.IO.File.Exists(prefsPath));
    }

    [Fact]
    public void SelectNationShowsFlagAndAvatarWrapsAroundTheListAndStartsTheMap()
    {
        SelectNation select = null;
        Host.Build(() =>
        {
            DuelScene.BuildStorage();
            HumanPlayer avatar = DuelScene.Player<HumanPlayer>("Avatar", "Player", 1, 0f);
            avatar.IsInMenu = true;
            GameObject canvas = DuelScene.Make("Canvas");
            select = canvas.AddComponent<SelectNation>();
            select.country = DuelScene.UIText("Country", canvas);
            select.FlagImage = DuelScene.Make("Flag", canvas).AddComponent<Image>();
            select.PlayerAvatar = avatar;
        });
        SimpleSpriteAnimator avatarLooks = select.PlayerAvatar.GetComponent<SimpleSpriteAnimator>();
        Host.Step(Program.FrameTime);
        Assert.Equal("FRA", select.country.text);
        Assert.Equal("Flag_FRA", select.FlagImage.overrideSprite.name);
        Assert.Equal("Comp_France", avatarLooks.animations["idle"][0].texture.name);

        // From index 0, stepping back wraps to the last entry, WIL, and stepping forward from
        // there wraps to ALB.
        Global.Storage.PlayNation = 0;
        select.ChangeNation(-1);
        Assert.Equal("Flag_WIL", select.FlagImage.overrideSprite.name);
        Assert.Equal("Comp_Will Grigg", avatarLooks.animations["idle"][0].texture.name);
        select.ChangeNation(1);
        Assert.Equal("ALB", select.PlayerAvatar.Nation);
        Assert.Equal("Flag_ALB", select.FlagImage.overrideSprite.name);

        // StartGame switches to the Map scene within one frame.
        select.StartGame();
        Host.Step(Program.FrameTime);
        Assert.Equal("Map", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void UIDialogQueueBringsUpTheResourcesDialogAndShowsMessagesOneAtATime()
    {
        bool? answer = null;
        UIDialog.Queue("Hello", "First");
        UIDialog.Queue("Sure?", "Second", true, ok => answer = ok);
        Host.Step(Program.FrameTime);
        UIDialog dialog = Find<UIDialog>();
        System.Func<string> buttons = () => string.Concat(new[] { dialog.OkButton, dialog.ConfirmButton, dialog.CancelButton }.Select(b => b.gameObject.activeSelf ? 1 : 0));
        Assert.True(dialog.DialogPanel.gameObject.activeSelf);
        Assert.Equal("Hello: First", dialog.Title.text + ": " + dialog.Text.text);
        Assert.Equal("100", buttons());
        // Another frame leaves the first message up: the second waits until the first is
        // confirmed.
        Host.Step(Program.FrameTime);
        Assert.Equal("First", dialog.Text.text);

        // Confirming moves on to the second message, which shows Confirm and Cancel. Answering
        // false passes false to its callback and hides the panel.
        dialog.Confirm(true);
        Host.Step(Program.FrameTime);
        Assert.Equal("Sure?: Second", dialog.Title.text + ": " + dialog.Text.text);
        Assert.Equal("011", buttons());
        dialog.Confirm(false);
        Assert.False(answer.Value || dialog.DialogPanel.gameObject.activeSelf);

        // a scene change destroys the dialog; the next message brings up a new one
        Load("Main Menu");
        UIDialog.Queue("Again", "Third");
        Host.Step(Program.FrameTime);
        Assert.Equal("Third", Find<UIDialog>().Text.text);
    }

    [Fact]
    public void WaitSpinnerShowsOnTheFirstActivityListsEachOnceAndHidesWhenAllEnd()
    {
        WaitSpinner.Start("map", "Loading");
        Host.Step(Program.FrameTime);
        WaitSpinner spinner = Find<WaitSpinner>();
        Assert.True(spinner.SpinnerPanel.gameObject.activeSelf);
        WaitSpinner.Start("save", "Saving");
        // A second Start for map keeps its first text, Loading.
        WaitSpinner.Start("map", "Again");
        Host.Step(Program.FrameTime);
        Assert.Equal("- Loading\n- Saving\n", spinner.activityText.text);

        // Ending map leaves Saving listed, and ending the last activity hides the panel.
        WaitSpinner.End("map");
        Host.Step(Program.FrameTime);
        Assert.True(spinner.SpinnerPanel.gameObject.activeSelf && spinner.activityText.text == "- Saving\n");
        WaitSpinner.End("save");
        Host.Step(Program.FrameTime);
        Assert.False(spinner.SpinnerPanel.gameObject.activeSelf);

        // a scene change destroys the spinner; the next activity brings up a new one
        Load("Main Menu");
        WaitSpinner.Start("duel", "Starting");
        Host.Step(Program.FrameTime);
        Assert.Equal("- Starting\n", Find<WaitSpinner>().activityText.text);
    }

    [Fact]
    public void PauseKeyInTheDuelShowsThePauseMenuSlowsTheMusicAndStopsTime()
    {
        // The duel is started with Space and run for 4 s, so it is in play when Escape is tapped.
        Load("Soccer Duel");
        GameObject menu = null;
        Host.Build(() =>
        {
            PauseMenu pause = DuelScene.Make("PauseMenu").AddComponent<PauseMenu>();
            menu = pause.Menu = DuelScene.Make("Menu", pause.gameObject);
            menu.SetActive(false);
        });
        TouchManager touch = Find<TouchManager>();
        Tap(KeyCode.Space);
        Host.Run(4f);

        // Pausing sets Global.Paused, shows the menu, stops time, drops the music from 0.7 to 0.7
        // * 0.33 and turns off the touch controls. The second Escape restores each.
        Tap(KeyCode.Escape);
        Assert.True(Global.Paused && menu.activeSelf && Time.timeScale == 0f);
        Assert.Equal(0.7f * 0.33f, Global.MusicSource.volume, 4);
        Assert.False(touch.controlsEnabled || touch.enableControlsOnTouch);

        Tap(KeyCode.Escape);
        Assert.False(Global.Paused);
        Assert.False(menu.activeSelf || Time.timeScale == 0f || !touch.enableControlsOnTouch);
        Assert.Equal(0.7f, Global.MusicSource.volume, 4);
    }

    // the intro scene: every part AnimationLogic fades, the sphere light starting dark
    static AnimationLogic Intro()
    {
        // The scene hook builds one object per public AnimationLogic field, named after it. Each
        // field gets that object, its transform, a Standard material, or a new component of the
        // field's type.
        AnimationLogic intro = null;
        Host.BuildScene = name =>
        {
            intro = DuelScene.Make("Intro").AddComponent<AnimationLogic>();
            foreach (FieldInfo f in typeof(AnimationLogic).GetFields())
            {
                GameObject go = DuelScene.Make(f.Name);
                Material m = new Material(Shader.Find("Standard"));
                object part = f.FieldType == typeof(GameObject) ? go : f.FieldType == typeof(Transform) ? go.transform
                    : f.FieldType == typeof(Material) ? m : (object)go.AddComponent(f.FieldType);
                // Mesh renderers share the material made for their object, so colours set through
                // sharedMaterial can be read back.
                if (part is MeshRenderer r)
                {
                    r.sharedMaterial = m;
                }
                f.SetValue(intro, part);
            }
            intro.Background.SetActive(false);
            intro.SphereLight.intensity = 0f;
        };
        // Loading runs the hook, so intro is set by the time it is returned.
        Load("Intro");
        return intro;
    }

    [Fact]
    public void IntroFadesLightsBeamsAndLogoAndLoadsTheMenu4sAfterTheEnd()
    {
        // Enter raises the sphere light from the 0 set in Intro to 0.5 within 0.5 s. 0.25 s after
        // StartSpread, the head's emission red is 3.
        AnimationLogic intro = Intro();
        Assert.Equal(0f, intro.Logo.color.a);
        intro.Enter();
        Host.Run(0.5f);
        Assert.Equal(0.5f, intro.SphereLight.intensity, 2);
        Host.Run(0.5f);
        intro.StartSpread();
        Host.Run(0.25f);
        Assert.Equal(3f, intro.Head.sharedMaterial.GetColor("_EmissionColor").r, 1);

        // One second after Spread, the head is hidden, the hiders are off and the background is
        // on. The beam is fully emissive and opaque, and the moving beam has turned 18 degrees.
        intro.Spread();
        Host.Run(1f);
        Assert.True(!intro.Head.enabled && !intro.Hiders.activeSelf && intro.Background.activeSelf);
        // up to 7.5 at 50/s, then down to 1.5 at 15/s
        Assert.Equal(1.5f, intro.SphereLight.intensity);
        Assert.Equal(1f, intro.BeamALU.material.GetColor("_EmissionColor").r);
        Assert.Equal(1f, intro.BeamALU.material.GetColor("_Color").a);
        Assert.Equal(18f, intro.MovingBeamAR.localEulerAngles.z, 1);

        // By 4.9 s after Finish the logo is fully shown and ManMat faded out, with the scene still
        // Intro. By 5.1 s the Main Menu is loaded.
        intro.Finish();
        Host.Run(4.9f);
        Assert.Equal(1f, intro.Logo.color.a);
        Assert.Equal(0f, intro.ManMat.GetColor("_Color").a);
        Assert.Equal("Intro", SceneManager.GetActiveScene().name);
        Host.Run(0.2f);
        Assert.Equal("Main Menu", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void AKeyPressSkipsTheIntroToTheMenu()
    {
        // A single Space tap loads the Main Menu within the tap's two frames.
        Intro();
        Tap(KeyCode.Space);
        Assert.Equal("Main Menu", SceneManager.GetActiveScene().name);
    }
}
