/*
 * These tests play the game through Game.Begin and Game.Command. They check either the printed
 * status lines or the fields and components that the scripts change. Every test starts with Begin,
 * which destroys every object, because all tests share one static engine world. NewGame starts in
 * room 1 and waits out its fade. Through walks into a door and waits for the next room. Enter adds
 * compass taps between them to reach a chosen room. The dialogue test drives the enumerator of
 * DialogueDisplayer by hand, without frames.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The engine stand-in is one static world, so the tests take turns.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One test a job of the game, then its rules, played through the host's scenes and commands.
/// </summary>
public class GameTests
{
    /// <summary>
    /// Room 1 after its fade: the player at the spawn, the compass at 0 and no dialogue shown.
    /// </summary>
    const string Start = "scene 1 | player (0.00, 0.00, 0.52) | compass 0.0";

    static RetainedInformation NewGame()
    {
        Game.Begin(1);
        // 1.2 seconds is 60 frames, enough for room 1 to fade in.
        Game.Command("wait 1.2");
        return GameObject.FindGameObjectWithTag("RetainedObject").GetComponent<RetainedInformation>();
    }

    static Player_Control Player() => GameObject.FindGameObjectWithTag("Player").GetComponent<Player_Control>();

    /// <summary>
    /// Walks into the room's door and waits until the next room has faded in.
    /// </summary>
    static string Through(string way = "right")
    {
        Game.Command(way + " 0.5");
        // Walking for 25 frames reaches the door 2 units away, and the 115 frames after that cover
        // the fade out and the next room's fade in.
        return Game.Command("wait 2.3");
    }

    /// <summary>
    /// From the first lever room, turns the compass and goes through the door.
    /// </summary>
    static RetainedInformation Enter(int turns)
    {
        RetainedInformation rinfo = NewGame();
        Through();
        // Each "A 0.2" is one tap, which turns the compass one step: 25.7 degrees, as the
        // assertions show.
        for (int i = 0; i < turns; i++)
            Game.Command("A 0.2");
        Through();
        return rinfo;
    }

    [Fact]
    public void MenuFadesInAndZStartsTheGame()
    {
        Game.Begin(0);
        Image fade = GameObject.Find("Menu").GetComponent<Image>();
        Game.Command("wait 2.1");
        Assert.True(fade.color.a <= 0);
        // "Z 1" taps Z and then waits 50 frames; the menu is still active, and its fade is
        // expected to be about half done.
        Assert.Equal("scene 0", Game.Command("Z 1"));
        Assert.InRange(fade.color.a, 0.4f, 0.6f);
        Assert.Equal(Start, Game.Command("wait 1.1"));
        // A press only half a second in, before the fade-in has ended, still starts the game.
        Game.Begin(0);
        Game.Command("Z 0.5");
        Assert.Equal(Start, Game.Command("wait 3.6"));
    }

    [Fact]
    public void RoomMakesThePlayerAtTheSpawnWithTheCompassAndWalksAfterTheFade()
    {
        NewGame();
        Game.Command("A 0.2");
        Game.Command("right 0.5");
        Game.Command("wait 1.2");
        // Arrows do nothing while the new room fades in: the first "left" leaves x at 0.00, and
        // after the wait it moves the player 1.50.
        Assert.Equal("scene 2 | player (0.00, 0.52, -8.50) | compass 25.7", Game.Command("left 0.5"));
        Game.Command("wait 1");
        Assert.Equal("scene 2 | player (-1.50, 0.52, -8.50) | compass 25.7", Game.Command("left 0.5"));
    }

    [Fact]
    public void ArrowsWalkOverTheGroundWithFacingAnimationAndSteps()
    {
        NewGame();
        Player_Control player = Player();
        Animator anim = player.GetComponent<Animator>();
        Game.Command("left 0.2");
        Assert.True(anim.GetBool("isWalking"));
        // A negative x parameter marks facing left.
        Assert.Equal(-1, anim.GetFloat("x"));
        Assert.True(player.stepSound.isPlaying);
        Game.Command("wait 0.5");
        Assert.False(anim.GetBool("isWalking"));
        // Six seconds of walking up is expected to reach a z between 15 and 20, and after that
        // more walking leaves z unchanged.
        Game.Command("up 6");
        float z = player.transform.position.z;
        Assert.InRange(z, 15, 20);
        Game.Command("up 1");
        Assert.Equal(z, player.transform.position.z);
    }

    [Fact]
    public void SignShowsItsLinesOneAtATimeTypedOut()
    {
        NewGame();
        // " / " marks a line break that the displayer put in.
        string first = Start + " | \"A and D turn the compass; each door  / leads where it points.\"";
        // "Z 0.16" runs 8 frames, by which point only "A and D" has been typed.
        Assert.Equal(Start + " | \"A and D\"", Game.Command("Z 0.16"));
        Assert.Equal(first, Game.Command("Z 2"));
        // The player does not move while a line is on screen.
        Assert.Equal(first, Game.Command("left 0.5"));
        Assert.Equal(Start + " | \"Find the levers, start the machine,  / and take the key.\"", Game.Command("Z 2"));
        // A press after the last line closes the box, so the status has no quote.
        Assert.Equal(Start, Game.Command("Z 0.1"));
    }

    [Fact]
    public void DialogueTypesWithWrapPausesBlipsAndItsOptions()
    {
        GameObject box = new GameObject("Box");
        Text text = box.AddComponent<Text>();
        AudioSource sound = box.AddComponent<AudioSource>();
        var dialogue = new DialogueDisplayer(box, text, true, sound);
        box.SetActive(false);
        // The displayer is built on a bare object without any frames; Setup has to show the box
        // even though the object began inactive.
        dialogue.Setup();
        Assert.True(box.activeSelf);

        string line = "Hey.A, \"B.\"";
        (List<float> pauses, string blips) = Type(dialogue.DisplayDialogue(line), text, sound);
        // Only waits longer than 0.1 seconds count as pauses here; this line has two of them.
        Assert.Equal(new[] { 0.33f, 0.2f }, pauses);
        // Each character holds the last letter typed at a step that started the sound, so only
        // some letters blip.
        Assert.Equal("HA\"\"", blips);
        Assert.Equal(line, text.text);
        // skipPauses affects the next line only: the line after that has both pauses again.
        dialogue.skipPauses();
        Assert.Empty(Type(dialogue.DisplayDialogue(line), text, sound).pauses);
        Assert.Equal(2, Type(dialogue.DisplayDialogue(line), text, sound).pauses.Count);

        // 31 letters, then " b c". With no name, nothing wraps; with "Bobby" as the name, a break
        // follows the space after the letters.
        string words = new string('a', 31) + " b c";
        Type(dialogue.DisplayDialogue(words), text, sound);
        Assert.Equal(words, text.text);
        Type(dialogue.DisplayDialogue(words, "Bobby"), text, sound);
        Assert.Equal(new string('a', 31) + " \nb c", text.text);
        // DoNotClear makes the next line add to the text already shown instead of replacing it.
        dialogue.DoNotClear();
        Type(dialogue.DisplayDialogue("!"), text, sound);
        Assert.Equal(new string('a', 31) + " \nb c!", text.text);

        dialogue.Finish();
        Assert.Equal("", text.text);
        Assert.False(box.activeSelf);
    }

    /// <summary>
    /// Steps the typing enumerator to its end. It collects the waits over 0.1 seconds, and at each
    /// step that set the sound playing it adds the last character of the text. Stopping the sound
    /// after each step makes every blip count once.
    /// </summary>
    static (List<float> pauses, string blips) Type(IEnumerator typing, Text text, AudioSource sound)
    {
        var pauses = new List<float>();
        string blips = "";
        while (typing.MoveNext())
        {
            if (typing.Current is WaitForSeconds wait && wait.seconds > 0.1f)
                pauses.Add(wait.seconds);
            if (sound.isPlaying)
                blips += text.text[^1];
            sound.Stop();
        }
        return (pauses, blips);
    }

    [Fact]
    public void CompassTurnsAStepATenthOfASecondAtMost()
    {
        NewGame();
        // Holding A for 10 frames (0.2 seconds) gives only two steps, 2 × 25.7 = 51.4, so the
        // compass turns at most one step each tenth of a second.
        Input.Hold("A", true);
        for (int i = 0; i < 10; i++)
            Engine.Frame();
        Input.Hold("A", false);
        Assert.EndsWith("compass 51.4", Game.Command("wait 0.2"));
        Assert.EndsWith("compass 25.7", Game.Command("D 0.2"));
    }

    [Fact]
    public void DoorsLeadWhereTheCompassPointsUnlessTheySkipIt()
    {
        NewGame();
        Game.Command("D 0.2");
        // One step back from 0 wraps round to 360 − 25.7 = 334.3.
        Assert.StartsWith("scene 2 | player (0.00, 0.52, -8.50) | compass 334.3", Through());
        Assert.StartsWith("scene 2 | player (0.00, 0.52, 3.75)", Through());
        // 19 more taps of D make 20 steps back: −20 × 25.714 = −514.3, which wraps to 205.7.
        for (int i = 0; i < 19; i++)
            Game.Command("D 0.2");
        Assert.StartsWith("scene 2 | player (3.70, 3.30, 6.50) | compass 205.7", Through());
    }

    [Fact]
    public void LeverCountsDownFlipsWithItsSoundAndIsRestored()
    {
        RetainedInformation rinfo = NewGame();
        Through();
        LeverController lever = GameObject.FindGameObjectWithTag("Lever").GetComponent<LeverController>();
        // 2.5 seconds is 125 frames, enough for the whole message to be typed.
        Assert.EndsWith("\"You hear Gears turning all around you.  / 3 levers remaining.\"", Game.Command("Z 2.5"));
        Assert.Same(lever.flippedSprite, lever.GetComponent<SpriteRenderer>().sprite);
        Assert.True(lever.sound.isPlaying);
        Game.Command("Z 0.7");
        Game.Command("A 0.2");
        Assert.StartsWith("scene 2 | player (-7.50,", Through());
        lever = GameObject.FindGameObjectWithTag("Lever").GetComponent<LeverController>();
        Assert.Same(lever.flippedSprite, lever.GetComponent<SpriteRenderer>().sprite);
        // When the room is entered again, the lever already shows as flipped but its sound does
        // not play again.
        Assert.False(lever.sound.isPlaying);
        Assert.Equal(3, rinfo.num_switches_left);
    }

    [Fact]
    public void LeverMessagesFollowTheCountAndARepeatPullSaysNothing()
    {
        RetainedInformation rinfo = NewGame();
        Through();
        // The count is set by hand so the test can check the wording for a single lever.
        rinfo.num_switches_left = 2;
        Assert.EndsWith(" 1 lever remaining.\"", Game.Command("Z 2.5"));
        Game.Command("Z 0.7");
        // A second pull of the same lever shows no dialogue and leaves the count at 1.
        Assert.DoesNotContain("\"", Game.Command("Z 2.5"));
        Assert.Equal(1, rinfo.num_switches_left);
        // Clearing this room's switch lets the same lever be pulled again, which takes the count
        // from 1 to none: first the plain message, then the hint about the machine.
        rinfo.active_blue_switch = false;
        Assert.EndsWith("| \"You hear Gears turning all around you.\"", Game.Command("Z 2.5"));
        Assert.EndsWith("start the machine in the basement.\"", Game.Command("Z 2.5"));
    }

    [Fact]
    public void MachineGrindsWithALeverMissingThenStartsAndOpensTheBigDoors()
    {
        // Two compass taps from the first lever room lead to the machine room, where three of the
        // four switches are set by hand.
        RetainedInformation rinfo = Enter(2);
        rinfo.active_blue_switch = rinfo.active_red_switch = rinfo.active_purple_switch = true;
        Assert.EndsWith("machine whines.\"", Game.Command("Z 2.5"));
        Game.Command("Z 2.5");
        Game.Command("Z 0.7");
        Assert.False(rinfo.machine_active);
        rinfo.active_green_switch = true;
        Assert.EndsWith("doors have been unlocked.\"", Game.Command("Z 2.5"));
        Game.Command("Z 0.7");
        Assert.StartsWith("scene 6", Through());
        GameObject[] doors = GameObject.FindGameObjectsWithTag("BigDoor");
        // The doors are expected to have turned 75 degrees in opposite directions: −75 wraps to
        // 285.
        Assert.Equal(285, doors[0].transform.eulerAngles.y, 0.01);
        Assert.Equal(75, doors[1].transform.eulerAngles.y, 0.01);
    }

    [Fact]
    public void KeyIsTakenAndThenDoorsLeadToTheExit()
    {
        RetainedInformation rinfo = Enter(3);
        Assert.EndsWith("| \"Strange...\"", Game.Command("Z 1"));
        Game.Command("Z 1.5");
        Game.Command("Z 3");
        Game.Command("Z 2");
        // The music still plays until the last press of this sequence, which stops it.
        Assert.True(rinfo.music.isPlaying);
        Game.Command("Z 1");
        Assert.False(rinfo.music.isPlaying);
        Assert.Null(GameObject.FindGameObjectWithTag("Key"));
        Assert.StartsWith("scene 8 | player (-3.50, 0.52, -9.00)", Through());
        // Loading room 7 again after the key is taken brings back neither the key nor the eyes.
        SceneManager.LoadScene(7);
        Game.Command("wait 1.2");
        Assert.Null(GameObject.FindGameObjectWithTag("Key"));
        Assert.Empty(GameObject.FindGameObjectsWithTag("Eyes"));
        Through();
        Assert.NotNull(GameObject.Find("ExitDoor"));
        // The exit door stands 2 to the left of the spawn, so walking left reaches it and it loads
        // scene 9.
        Assert.Equal("scene 9", Through("left"));
    }

    [Fact]
    public void NothingAnswersZOnceTheKeyIsTaken()
    {
        NewGame().got_key = true;
        // Once the key is taken, Z next to the sign in room 1 shows nothing.
        Assert.Equal(Start, Game.Command("Z 0.5"));
    }

    [Fact]
    public void EyesFollowThePlayerWithinTheirReach()
    {
        Enter(3);
        Transform eyes = GameObject.FindGameObjectWithTag("Eyes").transform;
        Assert.Equal(0, eyes.localPosition.x);
        // At rest the eyes sit just below the face's centre; after the player walks right, they
        // shift right by about the same amount.
        Assert.InRange(eyes.localPosition.y, -0.08f, -0.075f);
        Game.Command("right 0.2");
        Game.Command("wait 0.5");
        Assert.InRange(eyes.localPosition.x, 0.075f, 0.08f);
    }

    [Fact]
    public void NineAndEscReturnToTheMenuAndANewGameStartsFresh()
    {
        NewGame().got_key = true;
        Game.Command("A 0.2");
        // Pressing both buttons together goes to the menu within 0.1 seconds and removes the
        // retained object.
        Assert.Equal("scene 0", Game.Command("Nine+Esc 0.1"));
        Assert.Null(GameObject.FindGameObjectWithTag("RetainedObject"));
        Game.Command("wait 2.1");
        Game.Command("Z 2.2");
        RetainedInformation fresh = GameObject.FindGameObjectWithTag("RetainedObject").GetComponent<RetainedInformation>();
        // The static instance has to point to the new retained object, not the one removed.
        Assert.Same(fresh, RetainedInformation.instance);
        Assert.False(fresh.got_key);
        Assert.Equal(Start, Game.Command("wait 0.1"));
    }

    [Fact]
    public void EndScreenDropsTheGameFadesInHoldsAndReturnsToTheMenu()
    {
        NewGame();
        SceneManager.LoadScene(9);
        // 4.5 seconds is enough for the end screen to have loaded and for the retained object to
        // be gone.
        Assert.Equal("scene 9", Game.Command("wait 4.5"));
        Assert.Null(GameObject.FindGameObjectWithTag("RetainedObject"));
        Image fade = GameObject.Find("End").GetComponent<Image>();
        Assert.True(fade.color.a <= 0);
        Game.Command("wait 1.5");
        Assert.InRange(fade.color.a, 0.1f, 0.9f);
        Assert.Equal("scene 0", Game.Command("wait 1.5"));
    }

    [Fact]
    public void FontFilterSetsPointFilteringOnTheDialogueFont()
    {
        NewGame();
        Texture texture = Player().dialogueText.font.material.mainTexture;
        Assert.Equal(FilterMode.Bilinear, texture.filterMode);
        Game.Command("Z 0.1");
        // The filter switches the font's texture to point filtering within the first frame of that
        // command.
        Assert.Equal(FilterMode.Point, texture.filterMode);
    }

    [Fact]
    public void RetainedStateLastsAcrossLoadsAndASecondCopyRemovesItself()
    {
        RetainedInformation rinfo = NewGame();
        Through();
        // Going through the door moves the stored spawn to the new room's spawn.
        Assert.Equal(-8.5f, rinfo.spawnPlrZ);
        SceneManager.LoadScene(1);
        Game.Command("wait 0.1");
        // Rebuilding room 1 makes a second retained object; after one frame only one remains, and
        // it is the original.
        GameObject retained = Assert.Single(GameObject.FindGameObjectsWithTag("RetainedObject"));
        Assert.Same(rinfo, retained.GetComponent<RetainedInformation>());
    }
}
