/*
 * Drives the Salon scene through script commands sent via Run and checks the character's
 * materials, the menu sprites, animations, sounds and scene objects. Most tests first reach a menu
 * step through Step, which loads the scene and calls NextStep once per step, starting from the
 * welcome screen at -1. The helpers Character, Sprite, Painted and Worn read back the state that
 * the asserts compare. The tests cover step navigation, sub-option menus, mask painting and
 * washing, make-up, colours and textures, clothing rules, accessory slots, reactions, photos, the
 * microphone and rotation.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class SalonTests : GameTest
{
    static MenuManager Menu { get { return Get<MenuManager>("Menu"); } }

    /// <summary>
    /// Returns the material in that slot of the Character renderer. The tests read the face at 4
    /// (its shaders and paint masks) and reach the other slots through their textures and colours.
    /// </summary>
    static Material Character(int index)
    {
        return Get<Renderer>("Character").materials[index];
    }

    /// <summary>
    /// Returns the name of the sprite currently shown by the first tk2dSprite under the object,
    /// found by looking its id up in spriteNames.
    /// </summary>
    static string Sprite(string name)
    {
        tk2dSprite sprite = Find(name).GetComponentInChildren<tk2dSprite>();
        return sprite.spriteNames[sprite.spriteId];
    }

    /// <summary>
    /// Counts every pixel of the face's _MaskZone texture that has any non-zero red, green or blue,
    /// ignoring alpha. A result of 0 means the mask is clean.
    /// </summary>
    static int Painted()
    {
        Texture2D zone = (Texture2D)Character(4).GetTexture("_MaskZone");
        int count = 0;
        for (int x = 0; x < zone.width; x++)
        {
            for (int y = 0; y < zone.height; y++)
            {
                Color c = zone.GetPixel(x, y);
                if (c.r > 0 || c.g > 0 || c.b > 0)
                {
                    count++;
                }
            }
        }
        return count;
    }

    /// <summary>Loads the salon and goes on to the step, from the welcome screen (-1).</summary>
    static void Step(int step, string then = null)
    {
        // The loop runs from -1 to step - 1, so NextStep is called step + 1 times: once for
        // Step(0) and five times for Step(4).
        Run("load Salon");
        for (int i = -1; i < step; i++)
        {
            Run("call Menu NextStep");
        }
        if (then != null)
        {
            // Thirty frames let the command's effect, such as the sub-option menu sliding in,
            // settle before the asserts.
            Run(then, "frames 30");
        }
    }

    [Fact]
    public void StartGreetsThenIdles()
    {
        Run("load Salon");
        Assert.Equal("Hello", Get<Animation>("Character").playing);
        // The greeting plays exactly one voice, which may be either of two.
        Assert.Contains(AudioSource.played.Single(), new[] { "voice_1", "voice_2" });
        Assert.Equal("Background 2 Floor", Get<Renderer>("Floor").material.name);
        // Start renders the reflection probe once. ApplyBackgrounds raises the count to 2 in a
        // later test.
        Assert.Equal(1, Get<ReflectionProbe>("Reflection Probe").renderCount);
        Assert.Equal(0, Painted());
        Assert.False(Find("Back").activeSelf);
        Assert.True(Find("Next").activeSelf);
        // Option sprites follow step_{step}_option_{index}, and the welcome screen is step -1.
        Assert.Equal("step_-1_option_3", Sprite("Main Option 3"));
        Run("seconds 2.5");
        Assert.Equal("Idle Long", Get<Animation>("Character").playing);
    }

    [Fact]
    public void StepsChangeTheMenu()
    {
        Step(0);
        Assert.Equal("Custom/FaceMask", Character(4).shader.name);
        Assert.True(Find("Pickle Left").activeSelf);
        Assert.True(Find("Back").activeSelf);
        Assert.Equal("step_0_option_4", Sprite("Main Option 4"));
        Run("call Menu NextStep");
        Assert.Equal("Custom/FaceMakeUp", Character(4).shader.name);
        Assert.False(Find("Pickle Left").activeSelf);
        Assert.False(Find("Main Option 4").activeSelf);
        // The expected x is written as a sum: 10000 - 264 + 44 = 9780. Further on, 10000 - 132 +
        // 132 = 10000.
        Assert.Equal(10000 - 264 + 44, Find("Main Option 0").transform.position.x);
        Run("call Menu NextStep", "call Menu NextStep");
        Assert.False(Find("Main Option 2").activeSelf);
        Assert.Equal(10000 - 132 + 132, Find("Main Option 1").transform.position.x);
        // Three more steps reach the last one, step 6, which has no Next button.
        Run("call Menu NextStep", "call Menu NextStep", "call Menu NextStep");
        Assert.Equal("button_record_gruen", Sprite("Main Option 1"));
        Assert.Equal("step_5_option_4", Sprite("Main Option 2"));
        Assert.Equal(Vector3.one * 0.6f, Find("Main Option 1").GetComponentInChildren<tk2dSprite>().scale);
        Assert.False(Find("Next").activeSelf);
        // From the last step the first Escape jumps back to step 0, not one step back. The second
        // Escape leaves for MainMenu, which shows in the scene log.
        Run("key Escape", "frames 1");
        Assert.Equal(0, Menu.stepNumber);
        Assert.True(Find("Pickle Left").activeSelf);
        Run("key Escape", "frames 2");
        Assert.Contains("[scene] MainMenu", Output);
    }

    [Fact]
    public void VideoAdHoldsTheStepChangeUntilItHasFinished()
    {
        Run("load Salon");
        // With the video ads object active, NextStep waits: the sprite keeps its step -1 name
        // until QualatraVideoAdFinished arrives.
        Find("QualatraVideoAds").SetActive(true);
        Run("call Menu NextStep");
        Assert.Equal("step_-1_option_0", Sprite("Main Option 0"));
        Run("call Menu QualatraVideoAdFinished true");
        Assert.Equal("step_0_option_0", Sprite("Main Option 0"));
    }

    [Fact]
    public void SubOptionMenuOpensAndCloses()
    {
        Step(1, "call Menu ShowSubOptions 0");
        Assert.True(Find("Sub Option 11").activeSelf);
        Assert.Equal("step_1_option_0_subOption_5", Sprite("Sub Option 5"));
        // Twelve sub-options (0 to 11) give 12 * 88 + 276 = 1332.
        Assert.Equal(12 * 88 + 276, Get<tk2dUIScrollableArea>("SubOptionsMenu").ContentLength);
        Assert.Equal(0, Find("SubOptionsMenu").transform.localPosition.y);
        // The chosen main option and sub-option take highLightColor, while the other main options
        // go back to white.
        Run("call Menu HighLightOption 2 false", "call Menu HighlightSubOption 3");
        Assert.Equal(Menu.highLightColor, Find("Main Option 2").GetComponentInChildren<tk2dSprite>().color);
        Assert.Equal(Color.white, Find("Main Option 1").GetComponentInChildren<tk2dSprite>().color);
        Assert.Equal(Menu.highLightColor, Find("Sub Option 3").GetComponentInChildren<tk2dSprite>().color);
        Run("call Menu HideSubOptions", "frames 30");
        // After hiding, the menu slides up to y 125 within 30 frames.
        Assert.Equal(125, Find("SubOptionsMenu").transform.localPosition.y);
    }

    [Theory]
    [InlineData(0, 1, 4, true)]
    [InlineData(4, 0, 10, true)]
    [InlineData(1, 1, 6, false)]
    public void RemoveSlotFollowsTheLastSubOption(int step, int option, int count, bool remove)
    {
        // Options 0 to count - 1 are shown, and slot count holds button_remove only when removal
        // applies. Step 0 option 1 has 4 items, so Sub Option 4 is the remove button. Step 1
        // option 1 has 6 items, and Sub Option 6 stays hidden.
        Step(step, "call Menu ShowSubOptions " + option);
        Assert.True(Find("Sub Option " + (count - 1)).activeSelf);
        Assert.Equal(remove, Find("Sub Option " + count).activeSelf);
        if (remove)
        {
            Assert.Equal("button_remove", Sprite("Sub Option " + count));
        }
    }

    [Fact]
    public void TouchOnASubOptionScrollsTheMenu()
    {
        Step(1, "call Menu ShowSubOptions 0");
        // A touch that begins at 156,560 and moves by -30 in x on the next frame leaves the scroll
        // value at 0.5, to three decimals.
        Run("device Handheld", "touch 156 560 Began", "frames 1", "touch 156 560 Moved -30 0", "frames 1");
        Assert.Equal(0.5f, Get<tk2dUIScrollableArea>("SubOptionsMenu").Value, 3);
    }

    [Fact]
    public void DirtStepCleansPaintsAndWashes()
    {
        Step(0, "call Menu ShowSubOptions 0");
        // A click on the face at 580,300 hides Quad.
        Run("mouse 580 300 down", "frames 1", "mouse 580 300 up", "frames 1");
        Assert.False(Find("Quad").activeSelf);
        // Paint mode with a mask name sets _MaskTexture and drags paint pixels. Without a name the
        // drag washes the mask back to zero and plays the shower sound.
        Run("call Menu ShowSubOptions 2", "call Menu ActivatePaintMode face_mask", "drag 640 460 660 460 5");
        Assert.Equal("face_mask", Character(4).GetTexture("_MaskTexture").name);
        Assert.True(Painted() > 0);
        Run("call Menu ActivatePaintMode", "drag 640 460 660 460 5");
        Assert.Equal(0, Painted());
        Assert.Contains("[sound] shower_water", Output);
        Run("frames 1");
        Assert.Equal(Vector3.zero, Find("Shower").transform.position);
        Run("call Menu ShowSubOptions 4", "mouse 640 460 down", "frames 1");
        Assert.Equal(new Vector2(0, 100), (Vector2)Find("Puff").transform.position);
        Run("call Menu EnablePickles true");
        Assert.True(Find("Pickle Right").activeSelf);
    }

    [Fact]
    public void LipstickGrowsStrongerTheLongerItIsRubbed()
    {
        Step(2, "call Menu ShowSubOptions 0");
        // Each rub with red lowers the lips' green channel further. It drops below 0.6 after one
        // drag and lower again after the second.
        Run("call Menu GetColor 1,0,0,1", "drag 640 460 700 460 10");
        float once = Character(6).color.g;
        Run("drag 700 460 640 460 10");
        Assert.True(once < 0.6f);
        Assert.True(Character(6).color.g < once);
        Assert.Contains("[anim] Color Lips", Output);
    }

    [Theory]
    [InlineData(1, "_MakeupColor_2")]
    [InlineData(2, "_MakeupColor_3")]
    [InlineData(3, "_MakeupColor_1")]
    public void MakeUpIsRubbedOnTheFace(int option, string property)
    {
        // Options 1, 2 and 3 map to make-up colours 2, 3 and 1. Each starts white, and rubbing red
        // lowers its green.
        Step(2, "call Menu ShowSubOptions " + option);
        Run("frames 1");
        Assert.Equal(Color.white, Character(4).GetColor(property));
        Run("call Menu GetColor 1,0,0,1", "drag 640 460 700 460 10");
        Assert.True(Character(4).GetColor(property).g < 1);
    }

    [Fact]
    public void BaseColourAppliesAtOnce()
    {
        Step(1, "call Menu ShowSubOptions 0");
        // The colour goes only to the selected option. After switching to option 1, red leaves
        // material 8 blue.
        Run("call Menu GetColor 0,0,1,1");
        Assert.Equal(Color.blue, Character(8).color);
        Run("call Menu ShowSubOptions 3", "call Menu SetRender Earrings 1 0", "call Menu GetColor 0,1,0,1");
        Assert.Equal(Color.green, Get<Renderer>("Earrings").materials[0].color);
        Run("call Menu ShowSubOptions 1", "call Menu GetColor 1,0,0,1");
        Assert.Equal(Color.blue, Character(8).color);
    }

    [Fact]
    public void TexturesGoOnTheirMaterials()
    {
        Step(1);
        Run("call Menu SetTexture base_peach");
        Assert.Equal("base_peach", Character(0).GetTexture("_MainTex").name);
        Run("call Menu NextStep", "call Menu SetTexture hair_red");
        Assert.Equal("hair_red", Character(1).GetTexture("_MainTex").name);
        // A comma-separated list sets several textures at once, and skin_tan lands on both skin
        // materials, 2 and 5.
        Run("call Menu SetTexture face_2,iris_blue,skin_tan");
        Assert.Equal("face_2", Character(4).GetTexture("_FaceMap").name);
        Assert.Equal("iris_blue", Character(3).GetTexture("_MainTex").name);
        Assert.Equal("skin_tan", Character(2).GetTexture("_MainTex").name);
        Assert.Equal("skin_tan", Character(5).GetTexture("_MainTex").name);
    }

    static string Worn()
    {
        // Lists the enabled garments in the fixed order Shirt, Pants, Skirt, Leotard, joined by
        // commas.
        return string.Join(",", new[] { "Shirt", "Pants", "Skirt", "Leotard" }.Where(c => Get<Renderer>(c).enabled));
    }

    [Fact]
    public void ClothesExcludeEachOther()
    {
        // A leotard is worn alone, and a shirt brings pants. A skirt replaces the pants, a new
        // shirt texture keeps the skirt, and pants replace the skirt again.
        Run("load Salon", "call Menu ChangeClothes leotard leotard_blue");
        Assert.Equal("Leotard", Worn());
        Assert.Equal("leotard_blue", Get<Renderer>("Leotard").material.GetTexture("_MainTex").name);
        Run("call Menu ChangeClothes shirt shirt_stripes");
        Assert.Equal("Shirt,Pants", Worn());
        Run("call Menu ChangeClothes skirt skirt_pink");
        Assert.Equal("Shirt,Skirt", Worn());
        Run("call Menu ChangeClothes shirt shirt_white");
        Assert.Equal("Shirt,Skirt", Worn());
        Assert.Equal("shirt_white", Get<Renderer>("Shirt").material.GetTexture("_MainTex").name);
        Run("call Menu ChangeClothes pants pants_jeans");
        Assert.Equal("Shirt,Pants", Worn());
    }

    [Fact]
    public void AccessorySlotsHoldOneItem()
    {
        Step(4, "call Menu ShowSubOptions 0");
        // Necklace and Earrings share slot 2, so Earrings replaces Necklace. Item 10 removes the
        // item and clears lastRender for that slot.
        Run("call Menu SetRender Necklace 2 0", "call Menu SetRender Earrings 2 1");
        Assert.False(Get<Renderer>("Necklace").enabled);
        Assert.True(Get<Renderer>("Earrings").enabled);
        Run("call Menu SetRender Earrings 2 10");
        Assert.False(Get<Renderer>("Earrings").enabled);
        Assert.Null(Menu.lastRender[2]);
        // Cucumber and Tiara share slot 3. The colour argument lands on the slice, and choosing
        // Tiara turns off both cucumber parts.
        Run("call Menu SetRender Cucumber 3 0 0,1,0,1");
        Assert.True(Get<Renderer>("Cucumber Slice").enabled);
        Assert.Equal(Color.green, Get<Renderer>("Cucumber Slice").material.color);
        Run("call Menu SetRender Tiara 3 1 1,0,0,1");
        Assert.False(Get<Renderer>("Cucumber").enabled);
        Assert.False(Get<Renderer>("Cucumber Slice").enabled);
        Assert.Equal(Color.red, Get<Renderer>("Tiara").material.color);
        Run("call Menu SetRender Tiara 3 10 1,0,0,1");
        Assert.False(Get<Renderer>("Tiara").enabled);
        // Remove on a slot that is already empty.
        int before = Output.Length;
        // Each removal here targets a slot that is already empty, including the texture form. Only
        // the output written after before is searched for exceptions.
        Run("call Menu SetRender Earrings 2 10", "call Menu SetRender Tiara 3 10 1,0,0,1", "call Menu SetRender Tiara tiara_gold tiara_normal 0 10");
        Assert.DoesNotContain("[exception]", Output.Substring(before));
    }

    [Fact]
    public void AccessoryColoursAndTexturesGoOnTheirMaterials()
    {
        Step(4, "call Menu ShowSubOptions 0");
        // With one colour, the item index picks the material: Glasses item 0 colours material 0,
        // and Hat item 1 colours material 1 only.
        Run("call Menu SetRender Glasses 4 0 0,0,1,1", "call Menu SetRender Hat 4 1 0,0,1,1");
        Assert.Equal(Color.blue, Get<Renderer>("Glasses").materials[0].color);
        Assert.Equal(Color.blue, Get<Renderer>("Hat").materials[1].color);
        Assert.NotEqual(Color.blue, Get<Renderer>("Hat").materials[0].color);
        // With two colours, the first goes on material 1 and the second on material 0.
        Run("call Menu SetRender Glasses 5 0 1,0,0,1 0,1,0,1");
        Assert.Equal(Color.red, Get<Renderer>("Glasses").materials[1].color);
        Assert.Equal(Color.green, Get<Renderer>("Glasses").materials[0].color);
        // The texture form sets both _MainTex and _NormalMap on the tiara and enables it.
        Run("call Menu SetRender Tiara tiara_gold tiara_normal 0 0");
        Assert.True(Get<Renderer>("Tiara").enabled);
        Assert.Equal("tiara_gold", Get<Renderer>("Tiara").material.GetTexture("_MainTex").name);
        Assert.Equal("tiara_normal", Get<Renderer>("Tiara").material.GetTexture("_NormalMap").name);
    }

    [Fact]
    public void ReactionsPosesAndBackgrounds()
    {
        // Three seconds lets the greeting end, so reaction 24 plays Say and voice_24.
        Run("load Salon", "seconds 3", "call Menu CharacterReactions 24");
        Assert.Equal("Say", Get<Animation>("Character").playing);
        Assert.Equal("voice_24", AudioSource.played.Last());
        Run("call Menu CharacterReactions 0", "call Menu CharacterReactions 24");
        // After the greeting voice only voice_24 twice was played, so reaction 0 adds no sound.
        Assert.Equal(new[] { "voice_24", "voice_24" }, AudioSource.played.Skip(1));
        Run("call Menu Pose \"Pose Wave\"");
        Assert.Equal("Pose Wave", Get<Animation>("Character").playing);
        Run("call Menu ApplyBackgrounds 0");
        Assert.Equal("Background 0 Window", Get<Renderer>("Window").material.name);
        Assert.Equal(2, Get<ReflectionProbe>("Reflection Probe").renderCount);
    }

    [Fact]
    public void PhotoIsTakenWithoutTheMenu()
    {
        // The album folder is deleted first, so exactly one file is found after the shot.
        string album = Path.Combine(Application.persistentDataPath, "Princes 3D Salon");
        if (Directory.Exists(album))
        {
            Directory.Delete(album, true);
        }
        // While the shot is taken, the step buttons, the Android spot and the social icons are
        // off. Two frames later the file exists and the buttons are back.
        Run("load Salon", "frames 1", "call Menu TakePhoto");
        Assert.Equal("photo_shot", AudioSource.played.Last());
        Assert.False(Find("StepButtons").activeSelf);
        Assert.False(Get<appSpot>("App Spot Android").enabled);
        Assert.False(Get<socialNetworksIcon>("Social Networks Icon").enabled);
        Run("frames 2");
        Assert.Single(Directory.GetFiles(album));
        Assert.True(Find("StepButtons").activeSelf);
        Assert.True(Get<appSpot>("App Spot Windows Phone").enabled);
        // The hint appears a second after the shot, hides two seconds later and ends with its
        // colour reset to white.
        Run("seconds 1");
        Assert.True(Find("Photo Hint").activeSelf);
        Run("seconds 2");
        Assert.False(Find("Photo Hint").activeSelf);
        Assert.Equal(Color.white, Get<tk2dSprite>("Photo Hint").color);
    }

    [Fact]
    public void CancelledShareBringsTheMenuBack()
    {
        Run("load Salon", "call Menu TakePhoto", "send Menu OnCancelled");
        Assert.True(Find("MainButttons").activeSelf);
    }

    [Fact]
    public void MicrophoneRecordsAndPlaysBackWhileSheTalks()
    {
        // Step 6 mutes the music. Recording turns into playback with the Talk animation, and both
        // end 1.5 seconds later. PreviousStep unmutes the music again.
        Step(6);
        Run("frames 1");
        Assert.True(Get<AudioSource>("Music").mute);
        Run("seconds 3", "call Menu ActivateMic", "seconds 1");
        MicHandle mic = Get<MicHandle>("Microphone");
        Assert.Equal(VoiceStates.recording, mic.state);
        Run("call Menu DeactivateMic", "frames 2");
        Assert.Equal(VoiceStates.playing, mic.state);
        Assert.Equal("Talk", Get<Animation>("Character").playing);
        Run("seconds 1.5");
        Assert.Equal(VoiceStates.idle, mic.state);
        Assert.Equal("Idle Long", Get<Animation>("Character").playing);
        Run("call Menu PreviousStep", "frames 1");
        Assert.False(Get<AudioSource>("Music").mute);
    }

    [Fact]
    public void HeldRotateButtonTurnsTheCharacter()
    {
        // Holding a touch on the rotate button at 80,360 for 60 frames turns the character to 90
        // degrees, to within one degree.
        Run("load Salon", "device Handheld", "touch 80 360 Stationary", "frames 60");
        Assert.Equal(90, Find("Character").transform.eulerAngles.y, 1);
    }
}
