/*
 * Drives scene 0 through the static engine: Load builds the scene and runs one frame, and Play
 * also clicks Start and runs 1.5 seconds, past the camera state's one-second Finish event. Touch,
 * Hold and Tap turn plate contacts and keys into frames. Sounds and logs are checked by reading
 * the StringWriter that the constructor installs as Console.Out. Most lookups go through Find,
 * which throws unless exactly one active component of that type exists, so a test also fails when
 * an object is hidden or duplicated.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using BrataVex;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// One test per feature, then the rules they rest on; each loads scene 0 as the example does. The
/// engine stand-in is static, so the tests of this one class run one at a time.
/// </summary>
public class GameTests
{
    private readonly StringWriter output = new StringWriter();

    public GameTests()
    {
        // xUnit makes a new instance for every test, so each test reads only its own output.
        Console.SetOut(output);
    }

    [Fact]
    public void StartButtonPlaysTheIntroAndHidesItself()
    {
        Load(false);
        Click("Start");
        Assert.False(Find<UISetting>().button_Start.gameObject.activeInHierarchy);
        Assert.Matches("sound: start [ab]", output.ToString());
        // 0.9 seconds is short of the one-second event, so the Time text is still hidden.
        Engine.Run(0.9f);
        Assert.False(Find<UISetting>()._Text.gameObject.activeInHierarchy);
    }

    [Fact]
    public void IntroEndLaysOutRoundOne()
    {
        Round round = Play(false);
        UISetting ui = Find<UISetting>();
        Player player = Find<Player>();
        Assert.Equal("9", ui._Text.text);
        Assert.Equal("0", ui._Score.text);
        Assert.True(ui._Text.gameObject.activeInHierarchy && ui.score.activeInHierarchy);
        Assert.All(round.pancis, p => Assert.True(p.gameObject.activeInHierarchy));
        // pancis[0] holds the target, and its plate sprite names the portrait once "plate" becomes
        // "head".
        Assert.Equal(round.pancis[0].spriteRenderer.sprite.name.Replace("plate", "head"), player.headIcon.sprite.name);
        Assert.True(player.headImage.activeInHierarchy);
        Assert.False(Find<InputManager>().buttons.activeInHierarchy);
        Engine.Run(1);
        Assert.Equal("8", ui._Text.text);
    }

    [Fact]
    public void KeysMoveTheDogAndTurnIt()
    {
        Play(false);
        Transform dog = Find<Player>().transform;
        // speedX 2 for 15 frames moves the dog 2 × 0.25 = 0.5. Moving right turns the sprite to
        // 180 on y.
        Hold(0.25f, KeyCode.D);
        Assert.InRange(dog.position.x, 0.4f, 0.6f);
        Assert.Equal(180, Find<Player>().dog.localEulerAngles.y);
        // With D and A both held the dog still moves right, reaching 1.0. It then stays put with
        // no key held.
        Hold(0.25f, KeyCode.D, KeyCode.A);
        Assert.InRange(dog.position.x, 0.9f, 1.1f);
        Engine.Run(0.25f);
        Assert.InRange(dog.position.x, 0.9f, 1.1f);
        Hold(0.25f, KeyCode.A);
        // A brings x back to 0.5 and turns the sprite back to 0. W with speedY 1 lifts y by 0.25.
        Hold(0.25f, KeyCode.W);
        Assert.InRange(dog.position.x, 0.4f, 0.6f);
        Assert.InRange(dog.position.y, 0.2f, 0.3f);
        Assert.Equal(0, Find<Player>().dog.localEulerAngles.y);
    }

    [Fact]
    public void MobileButtonsMoveTheDogAndKeysDoNot()
    {
        Play(true);
        Transform dog = Find<Player>().transform;
        Hold(0.5f, KeyCode.A);
        // In mobile mode the key leaves the dog exactly where it started.
        Assert.Equal(0, dog.position.x);
        PointerEvents left = UnityEngine.Object.FindObjectsOfType<PointerEvents>().Single(b => b.name == "Left");
        // Half a second of Left moves the dog to -1, and it stays there after the button comes up.
        left.down();
        Engine.Run(0.5f);
        left.up();
        Engine.Run(0.25f);
        Assert.InRange(dog.position.x, -1.1f, -0.9f);
    }

    [Fact]
    public void CorrectPlateStartsTheNextRound()
    {
        Round round = Play(false);
        Player player = Find<Player>();
        string portrait = player.headIcon.sprite.name;
        Touch(round.pancis[0]);
        // In round one a correct pick shows +2 and adds the 9 seconds left to the score.
        Assert.Equal("+2", player._Text.text);
        Assert.Equal("9", Find<UISetting>()._Score.text);
        Assert.Contains("sound: bark", output.ToString());
        Assert.NotEqual(portrait, player.headIcon.sprite.name);
        Assert.All(round.pancis, p => Assert.True(p.gameObject.activeInHierarchy));
    }

    [Fact]
    public void FromRoundSixPlatesShowThePamu()
    {
        Round round = Play(false);
        // Four picks reach round five with no Pamu and no "harder" sound. The fifth pick shows
        // every Pamu, and after the sixth exactly one "harder" line has been printed.
        for (int i = 0; i < 4; i++) {
            Touch(round.pancis[0]);
        }
        Assert.All(round.pancis, p => Assert.False(p.pamu.activeInHierarchy));
        Assert.DoesNotContain("sound: harder", output.ToString());
        Touch(round.pancis[0]);
        Assert.All(round.pancis, p => Assert.True(p.pamu.activeInHierarchy));
        Touch(round.pancis[0]);
        Assert.Single(Regex.Matches(output.ToString(), "sound: harder"));
    }

    [Fact]
    public void WrongPlateEndsTheGameAndLaterPlatesAreIgnored()
    {
        Round round = Play(false);
        Player player = Find<Player>();
        UISetting ui = Find<UISetting>();
        // D is held through the wrong touch's frame. The dog's x velocity must still be 0
        // afterwards.
        Input.Press(KeyCode.D);
        Touch(round.pancis[1]);
        Input.Release(KeyCode.D);
        Assert.Equal(0, player.myrigid.velocity.x);
        Assert.True(ui.finishPanel.activeInHierarchy && ui.reset_button.activeInHierarchy);
        Assert.False(ui._Text.gameObject.activeInHierarchy);
        Assert.Equal(("0", "Newcomer", "card newcomer"), (ui.panelScore.text, ui.panelName.text, ui.panelCard.sprite.name));
        string portrait = player.headIcon.sprite.name;
        // Long after the end, a correct plate is ignored: there is no bark, the portrait is
        // unchanged and failure has sounded only once.
        Engine.Run(11);
        Touch(round.pancis[0]);
        Assert.Single(Regex.Matches(output.ToString(), "sound: failure"));
        Assert.DoesNotContain("sound: bark", output.ToString());
        Assert.Equal(portrait, player.headIcon.sprite.name);
    }

    [Fact]
    public void TimeOutEndsTheGameOnce()
    {
        Play(false);
        UISetting ui = Find<UISetting>();
        // Nine more seconds do not end the round; the tenth does, with score 0 giving the lowest
        // tier.
        Engine.Run(9);
        Assert.False(ui.finishPanel.activeInHierarchy);
        Engine.Run(1);
        Assert.True(ui.finishPanel.activeInHierarchy && ui.reset_button.activeInHierarchy);
        Assert.Equal("Newcomer", ui.panelName.text);
        Engine.Run(2);
        Assert.Single(Regex.Matches(output.ToString(), "sound: failure"));
    }

    [Fact]
    public void ResetLoadsAFreshScene()
    {
        Round round = Play(false);
        Touch(round.pancis[1]);
        Click("Reset");
        // Reset only queues the load, and the fresh scene is built at the start of the next Frame,
        // so one frame runs before looking.
        Engine.Frame(1f / 60);
        UISetting ui = Find<UISetting>();
        Assert.NotSame(round, Find<Round>());
        Assert.True(ui.button_Start.gameObject.activeInHierarchy);
        Assert.False(ui.finishPanel.activeInHierarchy || ui.score.activeInHierarchy);
        Assert.Equal("0", ui._Score.text);
    }

    [Fact]
    public void QuitEndsTheProgram()
    {
        Load(false);
        Click("Quit");
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void BackgroundScrollsAndTurns()
    {
        Load(false);
        BGMoveing background = Find<BGMoveing>();
        Engine.Run(1);
        // Speed 2 widens the strip by about 2 in one second. The wheel's 30 degrees a second gives
        // about 165 after 5.5 seconds.
        Assert.InRange(background.stary.size.x, 11.9f, 12.1f);
        Engine.Run(4.5f);
        Assert.InRange(background.stary.size.x, 10f, 12f);
        Assert.InRange(background.wheel.localEulerAngles.z, 164f, 166f);
    }

    [Fact]
    public void CodexPagesWithButtonsAndArrows()
    {
        Load(false);
        CharaterMsg[] characters = Find<DataPanci>().charaterMsgs;
        // Depth first, the first TMP_Text under the codex is Title.
        TMP_Text title = Find<PanelControlSciFiSurvival>().GetComponentInChildren<TMP_Text>();
        Assert.Equal("1 " + characters[1].name, title.text);
        // On page 1, LeftArrow changes nothing and Prev is hidden.
        Tap(KeyCode.LeftArrow);
        Assert.Equal("1 " + characters[1].name, title.text);
        Assert.DoesNotContain("Prev", Buttons());
        Tap(KeyCode.RightArrow);
        Click("Next");
        Assert.Equal("3 " + characters[3].name, title.text);
        Click("Prev");
        Assert.Equal("2 " + characters[2].name, title.text);
        // Next is clicked until it is hidden, which leaves the last page, 14. RightArrow then
        // stays there.
        while (Buttons().Contains("Next")) {
            Click("Next");
        }
        Tap(KeyCode.RightArrow);
        Assert.Equal("14 " + characters[14].name, title.text);
        Assert.Contains("Prev", Buttons());
    }

    [Fact]
    public void LinkedPanelsFollowTheirPage()
    {
        Load(false);
        CharaterMsg[] characters = Find<DataPanci>().charaterMsgs;
        // Find needs exactly one active Image, here the current page's portrait.
        Assert.Equal(characters[1].headIcon, Find<Image>().sprite);
        Click("Next");
        Assert.Equal(characters[2].headIcon, Find<Image>().sprite);
    }

    [Fact]
    public void CharacterDataGrowsToOneEntryPerCharacter()
    {
        Load(false);
        CharaterMsg[] characters = Find<DataPanci>().charaterMsgs;
        Assert.Equal(Enum.GetValues<Chararter>(), characters.Select(c => c.chararter));
        Assert.Equal(Enum.GetNames<Chararter>(), characters.Select(c => c.name));
        // A DataPanci made outside the builder keeps its existing entry at index 0 and is filled
        // up to the full length.
        DataPanci data = new GameObject("Data").AddComponent<DataPanci>();
        CharaterMsg kept = new CharaterMsg { name = "kept" };
        data.charaterMsgs = new[] { kept };
        data.gameObject.SendMessage("OnValidate");
        Assert.Same(kept, data.charaterMsgs[0]);
        Assert.Equal(characters.Length, data.charaterMsgs.Length);
    }

    [Fact]
    public void RankTiers()
    {
        Load(false);
        UISetting ui = Find<UISetting>();
        int[] scores = { 90, 60, 30, 29 };
        for (int i = 0; i < scores.Length; i++) {
            ui.DeactiveUI(scores[i]);
            // Each score must land in the tier at the same index.
            Assert.Equal((ui.names[i], ui.sprites[i]), (ui.panelName.text, ui.panelCard.sprite));
        }
    }

    [Fact]
    public void CorrectPicksFollowTheRoundRules()
    {
        Round round = Play(false);
        Player player = Find<Player>();
        // time_Record is private, so it is read by reflection.
        FieldInfo timeLeft = typeof(Round).GetField("time_Record", BindingFlags.Instance | BindingFlags.NonPublic);
        List<string> targets = new List<string> { round.pancis[0].spriteRenderer.sprite.name };
        float score = 0;
        for (int level = 2; level <= 14; level++) {
            Vector3 picked = round.pancis[0].transform.position;
            // The score is the sum of the time left at each pick, truncated by the int cast before
            // it is compared.
            score += (float)timeLeft.GetValue(round);
            Touch(round.pancis[0]);
            // The bonus is +2 up to level 5, +1.5 for levels 6 to 10 and +1 after that.
            Assert.Equal(level > 10 ? "+1" : level > 5 ? "+1.5" : "+2", player._Text.text);
            Assert.Equal(((int)score).ToString(), Find<UISetting>()._Score.text);
            string target = round.pancis[0].spriteRenderer.sprite.name;
            // A new target never repeats any of the last ten.
            Assert.DoesNotContain(target, targets.TakeLast(10));
            targets.Add(target);
            Vector3[] plates = round.pancis.Select(p => p.transform.position).ToArray();
            // Every new plate lies at least 2.5 from the spot just picked, and any two plates lie
            // more than 1.2 apart.
            Assert.All(plates, p => Assert.True((p - picked).magnitude >= 2.5f));
            for (int i = 0; i < plates.Length; i++) {
                for (int j = i + 1; j < plates.Length; j++) {
                    Assert.True((plates[i] - plates[j]).magnitude > 1.2f);
                }
            }
        }
    }

    private static void Load(bool mobile)
    {
        Engine.Load(() => Scene.Build(mobile));
        Engine.Frame(1f / 60);
    }

    /// <summary>
    /// Loads the scene, clicks Start and lets the intro end: round 1 is laid out.
    /// </summary>
    private static Round Play(bool mobile)
    {
        Load(mobile);
        Click("Start");
        Engine.Run(1.5f);
        return Find<Round>();
    }

    /// <summary>
    /// Single throws when there is no match and when there are several.
    /// </summary>
    private static T Find<T>()
    {
        return UnityEngine.Object.FindObjectsOfType<T>().Single();
    }

    private static string[] Buttons()
    {
        return UnityEngine.Object.FindObjectsOfType<Button>().Select(b => b.name).ToArray();
    }

    /// <summary>
    /// Unlike the host's click, this runs no frame afterwards.
    /// </summary>
    private static void Click(string name)
    {
        UnityEngine.Object.FindObjectsOfType<Button>().Single(b => b.name == name).onClick.Invoke();
    }

    /// <summary>
    /// Keys are released after the run, and GetKeyDown holds only during the first frame.
    /// </summary>
    private static void Hold(float seconds, params KeyCode[] keys)
    {
        Array.ForEach(keys, Input.Press);
        Engine.Run(seconds);
        Array.ForEach(keys, Input.Release);
    }

    private static void Tap(KeyCode key)
    {
        // 1/60 second rounds to exactly one frame.
        Hold(1f / 60, key);
    }

    /// <summary>
    /// Puts the dog onto the plate and runs a frame, so that the trigger fires.
    /// </summary>
    private static void Touch(Panci plate)
    {
        // Player has no parent, so its local position is its world position. The distance becomes
        // 0, under 0.3 + 0.2, so the frame's physics sends OnTriggerEnter2D even after the
        // velocity moves the dog one step (2/60).
        Find<Player>().transform.localPosition = plate.transform.position;
        Engine.Frame(1f / 60);
    }
}
