// The game's two scenes, built in code as Unity would load them from the scene files: each object,
// component and inspector field that the scripts are handed or look up by name, with blank
// placeholder art (named textures, clips and animations with lengths, materials).
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using EvroNix;

/// <summary>
/// Neither registry is cleared between loads: art entries are overwritten by name when a scene is
/// rebuilt, and objects loses only destroyed entries, at the start of the next build.
/// </summary>
public static class Scenes
{
    /// <summary>Art by name (textures, clips, materials, shaders), so commands can hand it to scripts.</summary>
    public static readonly Dictionary<string, UnityEngine.Object> art = new Dictionary<string, UnityEngine.Object>();

    /// <summary>Every object the builders made, in creation order (destroyed ones are dropped on the next build).</summary>
    public static readonly List<GameObject> objects = new List<GameObject>();

    /// <summary>
    /// A load command must use one of the two names given here.
    /// </summary>
    public static void Register()
    {
        Host.RegisterScene("PrePostAd", BuildPrePostAd);
        Host.RegisterScene("Salon", BuildSalon);
    }

    // ---------------------------------------------------------------- helpers

    static GameObject Obj(string name, GameObject parent, Vector3 localPos, params Type[] components)
    {
        // The components are attached by the constructor in the order given; the object is
        // parented without keeping its world position, and localPos is then set as an offset from
        // the parent.
        var go = new GameObject(name, components);
        if (parent != null) go.transform.SetParent(parent.transform, false);
        go.transform.localPosition = localPos;
        // Every built object is recorded here, which lets Commands.Find reach it while it is
        // inactive.
        objects.Add(go);
        return go;
    }

    /// <summary>
    /// Obj("X", parent, typeof(A)) binds to this overload, because a Type is not a Vector3.
    /// </summary>
    static GameObject Obj(string name, GameObject parent = null, params Type[] components)
    {
        return Obj(name, parent, Vector3.zero, components);
    }

    static GameObject Ui(string name, GameObject parent, params Type[] components)
    {
        // UI objects get a RectTransform ahead of the listed components.
        var all = new List<Type> { typeof(RectTransform) };
        all.AddRange(components);
        return Obj(name, parent, Vector3.zero, all.ToArray());
    }

    static Texture2D Tex(string name, int w, int h, Color fill)
    {
        // Every pixel is filled with one colour and applied, so a white texture's non-black count
        // equals its width times its height, 4096 for the 64 by 64 face_mask.
        var t = new Texture2D(w, h);
        t.name = name;
        for (int x = 0; x < w; x++)
            for (int y = 0; y < h; y++)
                t.SetPixel(x, y, fill);
        t.Apply();
        // Registered under its name; a later texture with the same name replaces the entry.
        art[name] = t;
        return t;
    }

    static AudioClip Clip(string name, float seconds)
    {
        // The sample count is seconds times 44100, truncated, at 44100 Hz mono, so 0.5 s gives
        // 22050 samples.
        var c = AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);
        art[name] = c;
        return c;
    }

    static Shader Shd(string name)
    {
        var s = Shader.Find(name);
        art[name] = s;
        return s;
    }

    static Material Mat(string name, Color color, string shader = "Standard")
    {
        // The material's name is also its key in art, so when one name is built several times only
        // the last survives there, as with the two 'Pickle' and the four 'Background Default'
        // materials.
        var m = new Material(Shd(shader));
        m.name = name;
        m.color = color;
        art[name] = m;
        return m;
    }

    static MeshRenderer Rend(GameObject go, bool enabled, params Material[] materials)
    {
        var r = go.AddComponent<MeshRenderer>();
        r.materials = materials;
        // A renderer built disabled stays hidden; the accessories and the skirt and leotard use
        // this.
        r.enabled = enabled;
        return r;
    }

    static void Anim(Animation anim, string name, float length)
    {
        // Each clip is empty apart from its name and length, and is added to the Animation under
        // that same name.
        var clip = new AnimationClip();
        clip.name = name;
        clip.length = length;
        anim.AddClip(clip, name);
    }

    static void Box(GameObject go, Vector3 size)
    {
        // The hit area comes from the object's scale, so Box(face, 300 x 300 x 1) gives a 300 by
        // 300 collider.
        go.transform.localScale = size;
        go.AddComponent<BoxCollider>();
    }

    static void Prune()
    {
        // Destroyed objects compare equal to null through UnityEngine.Object and are dropped;
        // objects that survived keep their place ahead of the new ones.
        objects.RemoveAll(o => o == null);
    }

    // ---------------------------------------------------------------- PrePostAd

    static void BuildPrePostAd()
    {
        Prune();
        var cam = Obj("Main Camera", null, new Vector3(0, 0, -10), typeof(Camera));
        // Tagged MainCamera, which is the tag Camera.main looks for.
        cam.tag = "MainCamera";

        var gv = Obj("_KC Global Variable - do not destroy").AddComponent<GlobalVariables>();
        gv.global_postpread = "pread";
        gv.global_app_query = "app_name=salon&own_apps=com.example.x&app_id=com.kauf.salon&app_la=de";
        gv.global_app_name = "salon";
        gv.global_app_build_id = "com.kauf.salon";

        Obj("PreAd", null, typeof(CallJavaBridge));

        // The age gate.
        var canvas = Ui("Canvas", null);
        Ui("Question", canvas, typeof(Text), typeof(AgeText));
        var scrollView = Ui("Scroll View", canvas);
        var content = Ui("Content", scrollView);
        var scrollbar = Ui("Scrollbar", scrollView, typeof(Scrollbar));
        var play = Ui("Play", canvas, typeof(Image), typeof(Button), typeof(PlayButton));
        Ui("Play Label", play, typeof(Text)).GetComponent<Text>().text = "Play";
        var privacy = Ui("Privacy Policy", canvas, typeof(Button), typeof(PrivacyPolicyButton));
        Ui("Privacy Policy Label", privacy, typeof(Text)).GetComponent<Text>().text = "Privacy Policy";

        // The year cell prefab: kept outside the canvas, active as a prefab asset is, so that its
        // copies wake. Each copy is an Image + CellYear with a first child holding the label.
        var cell = Ui("Cell Year", null, typeof(Image), typeof(CellYear));
        // A white cell with a black label, which every copy of the cell takes over.
        cell.GetComponent<Image>().color = Color.white;
        Ui("Cell Year Label", cell, typeof(Text)).GetComponent<Text>().color = Color.black;

        var ageModule = Obj("Age Module", canvas, typeof(AgeModule)).GetComponent<AgeModule>();
        ageModule.content = content.transform;
        ageModule.cellYearPrefab = cell;
        ageModule.playButton = play.GetComponent<Button>();
        // scrollBarPrefab receives the scene's own Scrollbar object, not a separate prefab.
        ageModule.scrollBarPrefab = scrollbar;

        // The splash logo.
        var logo = Obj("Logo", null, typeof(ChangeLogo));
        var pre = Ui("PreLogo", logo, typeof(Image));
        var post = Ui("PostLogo", logo, typeof(Image));
        // Only the pre logo starts visible.
        post.SetActive(false);
        var changeLogo = logo.GetComponent<ChangeLogo>();
        changeLogo.PreLogo = pre;
        changeLogo.PostLogo = post;

        // The device check.
        var check = Obj("Device Check", null, typeof(CheckOptimization)).GetComponent<CheckOptimization>();
        check.ActiveMemoryCheck = true;
        check.preLoadMemoryMB = 2;
        Obj("Optimize Screen Resolution", null, typeof(OptimizeScreen));
        var exploding = Obj("Exploding Object (Mesh Explosion)", null, new Vector3(0, 0, 5));
        exploding.transform.localScale = new Vector3(2, 2, 2);
        Rend(exploding, true, Mat("Exploding Object", Color.white));
        exploding.AddComponent<KCBasicMeshExploder>();
        exploding.AddComponent<KCExplode>();
        var creator = Obj("Draw Call Test", null, typeof(CreateObjects)).GetComponent<CreateObjects>();
        creator.howManyDrawCalls = 10;
        // yourObjects is an empty array rather than null.
        creator.yourObjects = new GameObject[0];

        // Values written once for underground builds.
        var ug = Obj("Underground Settings", null, typeof(undergroundSettings)).GetComponent<undergroundSettings>();
        ug.debugOn = true;
        // Three entries, one per value type: coins as int 500 with addValue set, musicVolume as
        // float 0.25 and playerName as a string, both without addValue.
        ug.playerPrefSettings = new[]
        {
            new undergroundSettings.setPlayerPrefs { name = "coins", usedValue = undergroundSettings.valuetype.Integer, intValue = 500, addValue = true },
            new undergroundSettings.setPlayerPrefs { name = "musicVolume", usedValue = undergroundSettings.valuetype.Float, floatValue = 0.25f, addValue = false },
            new undergroundSettings.setPlayerPrefs { name = "playerName", usedValue = undergroundSettings.valuetype.String, stringValue = "Tester", addValue = false },
        };

        Obj("Partner Logo", null, typeof(wgRemove));
        Obj("Fade", null, typeof(DestroyOnFadeCompletion));

        // Local notifications: the listener renames this object "NativeNotificationAgent".
        var notes = Obj("Notifications", null, typeof(NativeNotificationListener), typeof(qualatraNotification));
        var qn = notes.GetComponent<qualatraNotification>();
        // Two notifications, with timeSeconds 3600 and 86400 (an hour and a day); each carries a
        // coins extra, 50 and 100.
        qn._NotificationManager = new[]
        {
            new qualatraNotification.clsNotificationManager
            {
                id = 1, title = "Your salon misses you", text = "Come back for 50 coins!", smallIcon = "notify_icon",
                enableLight = true, myColor = new Color(1, 0, 1, 1), enableSound = true, enableVibrate = true,
                timeSeconds = 3600, appearTime = qualatraNotification.timetype.Day, showtimes = 0,
                passedValues = new[] { new qualatraNotification.passedValue { key = "coins", value = "50" } },
            },
            new qualatraNotification.clsNotificationManager
            {
                id = 2, title = "New styles", text = "Try the new hairstyles", smallIcon = "notify_icon",
                timeSeconds = 86400, appearTime = qualatraNotification.timetype.Evening, showtimes = 2,
                passedValues = new[] { new qualatraNotification.passedValue { key = "coins", value = "100" } },
            },
        };
        // Five blank server slots, each holding five passed values with empty key and value
        // strings, so no field inside them is null.
        qn._NotificationServer = new qualatraNotification.clsNotificationManager[5];
        for (int i = 0; i < qn._NotificationServer.Length; i++)
        {
            var slot = new qualatraNotification.clsNotificationManager();
            slot.passedValues = new qualatraNotification.passedValue[5];
            for (int j = 0; j < 5; j++)
                slot.passedValues[j] = new qualatraNotification.passedValue { key = string.Empty, value = string.Empty };
            qn._NotificationServer[i] = slot;
        }
        qn.emulatePassedValues = new qualatraNotification.passedValue[0];
        qn.passedValues = new qualatraNotification.passedValue[0];

        // The reward panel.
        var received = Obj("ReceivedNotification", null, typeof(ReceivedNotification));
        var panel = Ui("Panel", received, typeof(Image));
        var message = Ui("Message", panel, typeof(Text));
        Ui("OK Button", panel, typeof(Button));
        // The panel starts hidden; its Message text is the receiver's messageText.
        panel.SetActive(false);
        var rn = received.GetComponent<ReceivedNotification>();
        rn.pannel = panel;
        rn.messageText = message.GetComponent<Text>();
        rn.DebugOn = true;
        // A single mapping from the extra key coins to the preference coins, with addValue set.
        rn.keySaveToPlayerPrefs = new[]
        {
            new ReceivedNotification.keySaveToPlayerPref { key = "coins", saveToPlayerPrefs = "coins", addValue = true, messageText = "You got § coins!" },
        };

        // Banner placement and the ads manager with its adapters.
        var bc = Obj("QualatraBannerController", null, typeof(QualatraBannerController)).GetComponent<QualatraBannerController>();
        // This scene's controller uses Bottom and false; the Salon scene's uses Top and true.
        bc.adPlacement = QualatraBannerController.myPlacement.Bottom;
        bc.DeactivateOnFamilyApp = false;
        var ads = Obj("QualatraAdsManager", null, typeof(QualatraAdsManager));
        Obj("Windows Phone Adapter", ads, typeof(QualatraWindowsPhoneAdapter));
        Obj("Adx Adapter", ads, typeof(QualatraAdxAdapter));
        Obj("AdMob Adapter", ads, typeof(QualatraAdMobAndroidIOSAdapter));
        Obj("House Ad", ads, typeof(QualatraHouseAd));
        // Only the Banner child is offset, 330 below its parent's origin.
        Obj("Banner", ads, new Vector3(0, -330, 0), typeof(QualatraBanner));
    }

    // ---------------------------------------------------------------- Salon

    /// <summary>Names in the UI sprite collection: every name MenuManager asks for.</summary>
    static string[] SpriteNames()
    {
        var names = new List<string>();
        // Steps -1 to 6 with options 0 to 4 give 8 x 5 = 40 names, steps 0 to 5 with twelve
        // sub-options give 6 x 5 x 12 = 360, and five button names follow, 405 in all; list order
        // sets the ids, so step_-1_option_0 is id 0.
        for (int s = -1; s <= 6; s++)
            for (int n = 0; n < 5; n++)
                names.Add("step_" + s + "_option_" + n);
        for (int s = 0; s <= 5; s++)
            for (int n = 0; n < 5; n++)
                for (int x = 0; x < 12; x++)
                    names.Add("step_" + s + "_option_" + n + "_subOption_" + x);
        names.Add("button_record_gruen");
        names.Add("button_remove");
        names.Add("button_back");
        names.Add("button_next");
        names.Add("photo_hint");
        return names.ToArray();
    }

    static tk2dSprite Sprite(GameObject go, string[] names, string current)
    {
        var s = go.AddComponent<tk2dSprite>();
        s.spriteNames = names;
        // The id is the name's index in the list, or -1 when the name is missing, which Print then
        // shows as '(id -1)'.
        s.spriteId = Array.IndexOf(names, current);
        return s;
    }

    static void BuildSalon()
    {
        Prune();
        var white = Color.white;

        // Placeholder art.
        var brush = Tex("brush", 16, 16, white);
        var remove = Tex("remove", 16, 16, white);
        var mask = Tex("face_mask", 64, 64, white);
        var face1 = Tex("face_1", 8, 8, white);
        Tex("face_2", 8, 8, white);
        var iris = Tex("iris_brown", 8, 8, white);
        Tex("iris_blue", 8, 8, white);
        var skin = Tex("skin_light", 8, 8, white);
        Tex("skin_tan", 8, 8, white);
        var bodyTex = Tex("body_base", 8, 8, white);
        Tex("base_peach", 8, 8, white);
        var hairTex = Tex("hair_brown", 8, 8, white);
        Tex("hair_blonde", 8, 8, white);
        Tex("hair_red", 8, 8, white);
        foreach (var n in new[] { "shirt_white", "shirt_stripes", "pants_jeans", "skirt_pink", "leotard_blue", "tiara_gold", "tiara_silver", "tiara_normal", "crown_normal" })
            Tex(n, 8, 8, white);
        var maskShader = Shd("Custom/FaceMask");
        var makeUpShader = Shd("Custom/FaceMakeUp");
        var photoShot = Clip("photo_shot", 0.5f);
        var sounds = new AudioClip[25];
        // Lengths cycle through 1, 1.25 and 1.5 seconds, so voice_4 lasts 1.25 s and voice_5 lasts
        // 1.5 s.
        for (int i = 0; i < sounds.Length; i++)
            sounds[i] = Clip("voice_" + i, 1f + (i % 3) * 0.25f);

        // The 3D scene: camera, character, face collider, grains, pickles.
        var cam = Obj("Main Camera", null, new Vector3(0, 0, -500), typeof(Camera));
        cam.tag = "MainCamera";

        var character = Obj("Character");
        // Index order matters below: 1 is hair and 3 is iris, both handed to the menu, and 4 uses
        // the face-mask shader.
        var materials = new[]
        {
            Mat("Body", white), Mat("Hair", white), Mat("Skin", white), Mat("Iris", white),
            Mat("Face", white, "Custom/FaceMask"), Mat("Ears and Nose", white), Mat("Lips", new Color(0.9f, 0.6f, 0.6f, 1)),
            Mat("Teeth", white), Mat("Base", new Color(1f, 0.85f, 0.75f, 1)),
        };
        materials[0].SetTexture("_MainTex", bodyTex);
        materials[1].SetTexture("_MainTex", hairTex);
        materials[2].SetTexture("_MainTex", skin);
        materials[3].SetTexture("_MainTex", iris);
        // The face material takes its texture under _FaceMap plus two floats, which Print lists
        // after _Color, sorted by key.
        materials[4].SetTexture("_FaceMap", face1);
        materials[4].SetFloat("_Metallic", 0.1f);
        materials[4].SetFloat("_Roughness", 0.6f);
        materials[5].SetTexture("_MainTex", skin);
        var characterRenderer = Rend(character, true, materials);
        var anim = character.AddComponent<Animation>();
        Anim(anim, "Hello", 2.5f);
        Anim(anim, "Idle Long", 8f);
        // Talk stands for a looping lip-sync clip: long enough to cover the longest recording.
        Anim(anim, "Talk", 10f);
        Anim(anim, "Kiss", 1.5f);
        Anim(anim, "Cool", 1.5f);
        Anim(anim, "Say", 2f);
        Anim(anim, "Color Lips", 1f);
        Anim(anim, "Color Eyeshadow", 1f);
        Anim(anim, "Pose Hands On Hips", 3f);
        Anim(anim, "Pose Wave", 3f);
        Anim(anim, "Pose Twirl", 3f);

        // Clothes: shirt and pants shown, skirt and leotard hidden.
        var clothes = new Renderer[4];
        // clothes keeps this order: 0 Shirt, 1 Pants, 2 Skirt, 3 Leotard.
        string[] clothNames = { "Shirt", "Pants", "Skirt", "Leotard" };
        for (int i = 0; i < 4; i++)
        {
            var m = Mat(clothNames[i], white);
            clothes[i] = Rend(Obj(clothNames[i], character), i < 2, m);
        }
        // The shirt and pants textures are looked up in art by name and cast back to Texture2D.
        clothes[0].material.SetTexture("_MainTex", (Texture2D)art["shirt_white"]);
        clothes[1].material.SetTexture("_MainTex", (Texture2D)art["pants_jeans"]);

        // Accessories, all hidden at first.
        var cucumber = Obj("Cucumber", character);
        // Only the cucumber's own renderer goes to the menu; the slice and the other accessories
        // are not wired to it.
        var cucumberRender = Rend(cucumber, false, Mat("Cucumber", new Color(0.3f, 0.8f, 0.3f, 1)));
        Rend(Obj("Cucumber Slice", cucumber), false, Mat("Cucumber Slice", new Color(0.3f, 0.8f, 0.3f, 1)));
        Rend(Obj("Face Cream", character), false, Mat("Face Cream", white));
        Rend(Obj("Lashes", character), false, Mat("Lashes", Color.black));
        Rend(Obj("Earrings", character), false, Mat("Earrings", white));
        Rend(Obj("Necklace", character), false, Mat("Necklace", white));
        // Glasses and Hat each have two materials, so Print shows two material lines for each of
        // them.
        Rend(Obj("Glasses", character), false, Mat("Glasses Frame", new Color(0.2f, 0.2f, 0.2f, 1)), Mat("Glasses Lens", new Color(1, 1, 1, 0.3f)));
        Rend(Obj("Hat", character), false, Mat("Hat Veil", new Color(1, 1, 1, 0.5f)), Mat("Hat Band", white));
        Rend(Obj("Tiara", character), false, Mat("Tiara", white));

        var face = Obj("Face", null, new Vector3(0, 0, 0));
        face.tag = "Face";
        // Face has no renderer, only a box collider, and is tagged Face.
        Box(face, new Vector3(300, 300, 1));

        var grainMat = Mat("Grain", new Color(0.5f, 0.4f, 0.3f, 1));
        for (int i = 0; i < 3; i++)
        {
            // Grain quads at x -60, 0 and 60, y -60, z -5, each a 40 by 40 box, all sharing one
            // material.
            var quad = Obj("Quad", null, new Vector3(-60 + 60 * i, -60, -5));
            Box(quad, new Vector3(40, 40, 1));
            Rend(quad, true, grainMat);
        }
        var pickles = new GameObject[2];
        for (int i = 0; i < 2; i++)
        {
            pickles[i] = Obj(i == 0 ? "Pickle Left" : "Pickle Right", null, new Vector3(-50 + 100 * i, 50, -3));
            Box(pickles[i], new Vector3(40, 20, 1));
            Rend(pickles[i], true, Mat("Pickle", new Color(0.3f, 0.7f, 0.2f, 1)));
            // Both pickles are deactivated after building, so they are found by name only through
            // the recorded objects list.
            pickles[i].SetActive(false);
        }

        var shower = Obj("Shower", null, typeof(ParticleSystem), typeof(AudioSource));
        // The shower sound gets a 3-second clip but is not started.
        shower.GetComponent<AudioSource>().clip = Clip("shower_water", 3f);
        var puff = Obj("Puff", null, typeof(ParticleSystem));

        // Backgrounds: the same four models, each background with its own four materials.
        string[] modelNames = { "Floor", "Back Wall", "Window", "Sofa" };
        var models = new Renderer[4];
        for (int i = 0; i < 4; i++)
            models[i] = Rend(Obj(modelNames[i], null, new Vector3(0, 0, 100)), true, Mat("Background Default", white));
        var backgrounds = new MenuManager.Background[3];
        for (int b = 0; b < 3; b++)
        {
            backgrounds[b].models = models;
            backgrounds[b].materials = new Material[4];
            for (int i = 0; i < 4; i++)
                backgrounds[b].materials[i] = Mat("Background " + b + " " + modelNames[i], new Color(0.2f * (b + 1), 0.5f, 0.9f - 0.2f * b, 1));
        }
        var probe = Obj("Reflection Probe", null, typeof(ReflectionProbe));

        // The 2D UI camera, far off to the side so its rays never meet the 3D colliders. A child at
        // local (sx - 640, sy - 360, 10) is under screen point (sx, sy).
        var names = SpriteNames();
        var ui = Obj("tk2dCamera", null, new Vector3(10000, 0, 0), typeof(tk2dCamera), typeof(Camera));

        var stepButtons = Obj("StepButtons", ui);
        // By the mapping above, Back sits under screen point (80, 60) and Next under (1200, 60).
        var back = Obj("Back", stepButtons, new Vector3(-560, -300, 10), typeof(GUIButtons));
        Box(back, new Vector3(80, 80, 1));
        Sprite(back, names, "button_back");
        var next = Obj("Next", stepButtons, new Vector3(560, -300, 10), typeof(GUIButtons));
        Box(next, new Vector3(80, 80, 1));
        Sprite(next, names, "button_next");

        var rotateButtons = Obj("RotateButtons", ui);
        for (int i = 0; i < 2; i++)
        {
            // Rotate Left at screen (80, 360) uses speed 90, Rotate Right at (1200, 360) uses -90,
            // and both turn the character.
            var rb = Obj(i == 0 ? "Rotate Left" : "Rotate Right", rotateButtons, new Vector3(i == 0 ? -560 : 560, 0, 10), typeof(GUIButtons));
            Box(rb, new Vector3(80, 80, 1));
            var g = rb.GetComponent<GUIButtons>();
            g.ButtonID = i;
            g.buttonType = 3;
            g.target = character.transform;
            g.rotationSpeed = i == 0 ? 90 : -90;
        }

        var mainButtons = Obj("MainButttons", ui);
        var mainOptions = new GameObject[5];
        for (int i = 0; i < 5; i++)
        {
            // Main options sit at screen x 376, 508, 640, 772 and 904, all at y 70.
            mainOptions[i] = Obj("Main Option " + i, mainButtons, new Vector3(-264 + 132 * i, -290, 10), typeof(GUIButtons));
            Box(mainOptions[i], new Vector3(100, 100, 1));
            var g = mainOptions[i].GetComponent<GUIButtons>();
            g.ButtonID = i;
            g.buttonType = 1;
            // The sprite sits on a child named after the button plus ' Sprite', which ChildText
            // falls back to when printing.
            Sprite(Obj("Main Option " + i + " Sprite", mainOptions[i]), names, "step_-1_option_" + i);
        }

        var subMenu = Obj("SubMenu", ui);
        var subOptionsMenu = Obj("SubOptionsMenu", subMenu, new Vector3(0, 125, 0), typeof(tk2dUIScrollableArea));
        var subOptions = new GameObject[12];
        for (int x = 0; x < 12; x++)
        {
            // With SubOptionsMenu's 125 offset added, sub option x sits at screen (156 + 88x,
            // 685), from 156 to 1124.
            subOptions[x] = Obj("Sub Option " + x, subOptionsMenu, new Vector3(-484 + 88 * x, 200, 10), typeof(GUIButtons));
            Box(subOptions[x], new Vector3(80, 80, 1));
            var g = subOptions[x].GetComponent<GUIButtons>();
            g.ButtonID = x;
            g.buttonType = 2;
            Sprite(Obj("Sub Option " + x + " Sprite", subOptions[x]), names, "button_remove");
            // All twelve start inactive, showing the button_remove sprite.
            subOptions[x].SetActive(false);
        }

        var photoImage = Obj("Photo Hint", ui, new Vector3(0, 0, 20));
        Sprite(photoImage, names, "photo_hint");
        Obj("Photo Hint Text", photoImage, typeof(tk2dTextMesh));
        // The photo hint and its text mesh child start hidden.
        photoImage.SetActive(false);

        // Sound, music, microphone, sharing.
        Obj("tk2dUIAudioManager", null, typeof(AudioSource));
        var music = Obj("Music", null, typeof(AudioSource), typeof(ContinuousMusic));
        var musicSource = music.GetComponent<AudioSource>();
        musicSource.clip = Clip("salon_music", 120f);
        musicSource.loop = true;
        musicSource.Play();   // play on awake, as Unity's AudioSource does by default
        var mic = Obj("Microphone", null, typeof(AudioSource), typeof(MicHandle)).GetComponent<MicHandle>();
        var diffusion = Obj("Diffusion", null, typeof(Diffusion)).GetComponent<Diffusion>();

        // Promotion overlays that TakePhoto hides, and the video-ad hand-off (inactive: no video ads
        // until a run shows it).
        Obj("App Spot Android", null, typeof(appSpot));
        Obj("App Spot Windows Phone", null, typeof(appSpot));
        var social = Obj("Social Networks");
        Obj("Social Networks Icon", social, typeof(socialNetworksIcon));
        Obj("QualatraVideoAds").SetActive(false);

        var bc = Obj("QualatraBannerController", null, typeof(QualatraBannerController)).GetComponent<QualatraBannerController>();
        bc.adPlacement = QualatraBannerController.myPlacement.Top;
        // DeactivateOnFamilyApp is true here and false in PrePostAd.
        bc.DeactivateOnFamilyApp = true;

        // The menu itself.
        var menu = Obj("Menu", null, typeof(AudioSource), typeof(MenuManager));
        var mm = menu.GetComponent<MenuManager>();
        // stepNumber and optionNumber start at -1, matching the step_-1 sprites the main options
        // show at first.
        mm.stepNumber = -1;
        mm.optionNumber = -1;
        mm.rollVelocity = 5f;
        mm.highLightColor = new Color(1f, 0.8f, 0.2f, 1f);
        mm.brush = brush;
        mm.remove = remove;
        mm.mask = mask;
        mm.actualFace = face1;
        mm.maskShader = maskShader;
        mm.makeUpShader = makeUpShader;
        mm.photoShotClip = photoShot;
        mm.SubOptionsMenu = subOptionsMenu.transform;
        mm.mainOptions = mainOptions;
        mm.subOptions = subOptions;
        // These are the four UI groups listed in screenshotDissapearObjects; the photo hint is
        // wired separately.
        mm.screenshotDissapearObjects = new[] { stepButtons, rotateButtons, mainButtons, subMenu };
        mm.backOption = back;
        mm.nextOption = next;
        mm.photoImage = photoImage;
        mm.showerParticle = shower.GetComponent<ParticleSystem>();
        mm.puffParticle = puff.GetComponent<ParticleSystem>();
        mm.character = characterRenderer;
        mm.hairMaterial = materials[1];
        mm.eyeMaterial = materials[3];
        mm.anim = anim;
        mm.animSounds = sounds;
        mm.pickles = pickles;
        mm.reflection = probe.GetComponent<ReflectionProbe>();
        mm.backgrounds = backgrounds;
        // lastRender starts as six null entries.
        mm.lastRender = new Renderer[6];
        mm.clothes = clothes;
        mm.cucumberRender = cucumberRender;
        mm.diffusion = diffusion;
        mm.mic = mic;
    }
}
