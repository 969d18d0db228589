/*
 * Drives the scene through whole frames and checks its timing against the chart and the beat
 * clock: beats, note spawning and falling, judging, lane changes, score gems, background,
 * metronome, rain and the quit. xUnit creates a new GameTests for each test, so the constructor
 * rebuilds the scene each time and the fields point at that run's objects. RunTo aims at game
 * time, while PressAt aims at song time through the conductor.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Each test builds the scene with the start's own method and runs the stand-in's frames; they
/// share its static scene, so they run one after another in this one class.
/// </summary>
public class GameTests
{
    Conductor conductor;
    PlayerManager player;
    /// <summary>
    /// The placeholder chart holds 27 notes. chart[0] is lane 1 at 6957 ms, and chart[2] and
    /// chart[3] lie half a beat apart in lane 3.
    /// </summary>
    List<NoteData> chart = new SheetMusic().GetNotes();

    public GameTests()
    {
        Program.BuildScene();
        conductor = Object.FindObjectOfType<Conductor>();
        player = Object.FindObjectOfType<PlayerManager>();
    }

    /// <summary>
    /// The game seconds at which a beat falls: 11.878 s of lead before beat 0, then 60/138 s per
    /// beat. Beat 10.5 gives 11.878 + 4.565 = 16.443.
    /// </summary>
    static float BeatSeconds(float beat) => 11.878f + beat * 60f / 138f;

    /// <summary>
    /// Stops at the first frame with Time.time at or past seconds, so at 60 fps it overshoots by
    /// less than 1/60 s.
    /// </summary>
    static void RunTo(float seconds)
    {
        while (Time.time < seconds) Engine.Frame();
    }

    // Presses in the first frame whose song time is at or after songSeconds.
    void PressAt(float songSeconds, KeyCode key)
    {
        while (conductor.onSeconds + Time.deltaTime < songSeconds) Engine.Frame();
        // The key is pressed before the frame and cleared at its end, so GetKeyDown sees it in
        // this one frame.
        Input.Press(key);
        Engine.Frame();
    }

    class Ear : IBeatFeeler
    {
        public List<(int beat, float time)> heard = new List<(int, float)>();
        public void Pump(int beat) => heard.Add((beat, Time.time));
    }

    [Fact]
    public void ConductorHandsEachBeatOnceToEveryFeeler()
    {
        var ear = new Ear();
        conductor.AddFeeler(ear);
        // 11.86 s is just before beat 0 at 11.878 s, so no beat may have arrived yet.
        RunTo(11.86f);
        Assert.Empty(ear.heard);
        RunTo(BeatSeconds(10.5f));
        Assert.Equal(Enumerable.Range(0, 11), ear.heard.Select(h => h.beat));
        foreach (var (beat, time) in ear.heard)
            Assert.InRange(time - BeatSeconds(beat), 0f, 0.02f);
        Assert.Equal("Beat 10", Object.FindObjectOfType<Metronome>().beatTxt.text);
    }

    [Fact]
    public void ConductorHoldsTheChartOnceStarted()
    {
        // After one frame, in which every Start has run, the notes must match the chart in order,
        // be sorted and use all four lanes.
        Engine.Frame();
        Assert.Equal(chart.Select(n => (n.time, n.judger)), conductor.notes.Select(n => (n.time, n.judger)));
        Assert.Equal(conductor.notes.OrderBy(n => n.time), conductor.notes);
        Assert.Equal(new[] { 0, 1, 2, 3 }, conductor.notes.Select(n => n.judger).Distinct().OrderBy(j => j));
        // 800 * 60000 / 138 is integer division giving 347826 ms, and the last chart note at
        // 346087 falls before it.
        Assert.True(conductor.notes.Last().time <= 800 * 60000 / 138);
    }

    [Fact]
    public void NoteAppearsOneSecondEarlyAboveItsJudger()
    {
        var spawner = Object.FindObjectOfType<NoteSpawner>();
        while (player.j1.GetComponentsInChildren<Note>().Length == 0) Engine.Frame();
        Note note = player.j1.GetComponentInChildren<Note>();
        // The note must spawn within one frame after its time less one second: 6957 ms gives 5.957
        // s of song time.
        Assert.InRange(conductor.onSeconds - (chart[0].time / 1000f - 1), 0f, Time.deltaTime);
        Assert.Equal(chart[0].time, note.linkedData.time);
        // With noteVelocity 10 the note starts 10 * 60 + 84 = 684 above its lane, so its world y
        // is -256 + 684 = 428 for lane 1.
        Assert.Equal(spawner.noteVelocity * 60 + 84, note.transform.localPosition.y);
        Assert.Equal(player.j1.transform.position.y + spawner.noteVelocity * 60 + 84, note.transform.position.y);
        Assert.Equal(player.j1.transform.position.x, note.transform.position.x);
    }

    [Fact]
    public void UnhitNoteFallsAndIsCountedMissed()
    {
        while (player.j1.GetComponentsInChildren<Note>().Length == 0) Engine.Frame();
        Note note = player.j1.GetComponentInChildren<Note>();
        float y = note.transform.position.y;
        Engine.Frame();
        Assert.Equal(y - note.velocity, note.transform.position.y, 3);

        // On a faster screen it still reaches its judger on its time, give or take two frames.
        Application.targetFrameRate = 144;
        while (conductor.onSeconds < chart[0].time / 1000f) Engine.Frame();
        // At the note's time its local y must lie between one frame's drop below 84 and two
        // frames' drop above it.
        Assert.InRange(note.transform.localPosition.y, 84 - note.velocity, 84 + 2 * note.velocity);
        // The last y recorded before the miss is counted must be within one frame's drop above
        // -2000.
        while (ScoreKeeper.main.misses == 0)
        {
            y = note.transform.position.y;
            Engine.Frame();
        }
        Assert.InRange(y, -2000f, -2000f + note.velocity);
        Assert.Empty(player.j1.GetComponentsInChildren<Note>());
        Assert.Equal(0, ScoreKeeper.main.perfects + ScoreKeeper.main.almosts);
    }

    [Fact]
    public void LaneKeyJudgesTheOldestNoteInReach()
    {
        // Pressing D on chart[0]'s time counts one perfect and removes the note.
        PressAt(chart[0].time / 1000f, KeyCode.D);
        Assert.Equal(1, ScoreKeeper.main.perfects);
        Assert.Empty(player.j1.GetComponentsInChildren<Note>());

        // Pressing 0.15 s late on lane 2's note counts as an almost.
        PressAt(chart[1].time / 1000f + 0.15f, KeyCode.F);
        Assert.Equal(1, ScoreKeeper.main.almosts);

        // Lane 3 holds notes half a beat apart; on the second one's time both are in reach.
        PressAt(chart[3].time / 1000f, KeyCode.J);
        // The older note, chart[2], is the one judged, and chart[3] stays in the lane.
        Assert.Equal(2, ScoreKeeper.main.almosts);
        Assert.Equal(chart[3].time, player.j3.GetComponentInChildren<Note>().linkedData.time);

        // Pressing 0.3 s early judges nothing: the note stays, the tallies do not change, and the
        // lane image is white.
        PressAt(chart[4].time / 1000f - 0.3f, KeyCode.K);
        Assert.Single(player.j4.GetComponentsInChildren<Note>());
        Assert.Equal(Color.white, player.j4.GetComponent<Image>().color);
        Assert.Equal((1, 2), (ScoreKeeper.main.perfects, ScoreKeeper.main.almosts));
    }

    /// <summary>
    /// Compares, lane by lane, the key codes, the key labels read together, the y positions and the
    /// red channel of the lane colours.
    /// </summary>
    void AssertLanes(string keys, KeyCode[] codes, float[] ys, float[] reds)
    {
        Judger[] lanes = { player.j1, player.j2, player.j3, player.j4 };
        Assert.Equal(codes, new[] { player.kc1, player.kc2, player.kc3, player.kc4 });
        Assert.Equal(keys, string.Concat(lanes.Select(j => j.keyLabel.text)));
        Assert.Equal(ys, lanes.Select(j => j.GetComponent<RectTransform>().anchoredPosition.y));
        Assert.Equal(reds, lanes.Select(j => j.GetComponent<Image>().color.r));
    }

    [Fact]
    public void LanesChangeKeysPlacesAndMotionOnTheirBeats()
    {
        // leveled is the red of the starting lane colour set in BuildScene.
        float raised = 0.5870937f, leveled = 0x63 / 255f, lowered = 0x34 / 255f;
        RunTo(BeatSeconds(192.5f));
        // By beat 192.5 lanes 1 and 2 are raised to -192 and lanes 3 and 4 lowered to -320. By
        // 256.5 this is reversed, and by 320.5 the starting layout is back.
        AssertLanes("ERM,", new[] { KeyCode.E, KeyCode.R, KeyCode.M, KeyCode.Comma },
            new[] { -192f, -192f, -320f, -320f }, new[] { raised, raised, lowered, lowered });
        RunTo(BeatSeconds(256.5f));
        AssertLanes("CVUI", new[] { KeyCode.C, KeyCode.V, KeyCode.U, KeyCode.I },
            new[] { -320f, -320f, -192f, -192f }, new[] { lowered, lowered, raised, raised });
        RunTo(BeatSeconds(320.5f));
        AssertLanes("DFJK", new[] { KeyCode.D, KeyCode.F, KeyCode.J, KeyCode.K },
            new[] { -256f, -256f, -256f, -256f }, new[] { leveled, leveled, leveled, leveled });

        RectTransform lane1 = player.j1.GetComponent<RectTransform>(), lane3 = player.j3.GetComponent<RectTransform>();
        // The lanes stay put through beat 575.5 and move every frame from beat 580. Lanes 1 and 3
        // mirror each other about -256, so their y values sum to -512.
        RunTo(BeatSeconds(575.5f));
        Assert.Equal(-256f, lane1.anchoredPosition.y);
        RunTo(BeatSeconds(580));
        float y = lane1.anchoredPosition.y;
        Engine.Frame();
        Assert.NotEqual(y, lane1.anchoredPosition.y);
        Assert.Equal(-512f, lane1.anchoredPosition.y + lane3.anchoredPosition.y, 2);
        Assert.Equal(Quaternion.identity, lane1.rotation);
        // Rotation has begun by beat 609. By 704.5 the motion has stopped and the rotation is back
        // to identity.
        RunTo(BeatSeconds(609));
        Assert.NotEqual(0f, lane1.rotation.z);
        RunTo(BeatSeconds(704.5f));
        y = lane1.anchoredPosition.y;
        Engine.Frame();
        Assert.Equal(y, lane1.anchoredPosition.y);
        Assert.Equal(Quaternion.identity, lane1.rotation);

        // 1.1 s after beat 832 all four lanes are inactive and lane 4's image has nearly faded
        // out.
        RunTo(BeatSeconds(832) + 1.1f);
        Assert.False(player.j1.gameObject.activeSelf || player.j2.gameObject.activeSelf
            || player.j3.gameObject.activeSelf || player.j4.gameObject.activeSelf);
        Assert.InRange(player.j4.GetComponent<Image>().color.a, 0f, 0.02f);
    }

    [Fact]
    public void GemsShowTheTalliesThenClear()
    {
        // One perfect and one almost, so the other 25 notes count as misses, shown as x followed
        // by chart.Count - 2.
        PressAt(chart[0].time / 1000f, KeyCode.D);
        PressAt(chart[1].time / 1000f + 0.15f, KeyCode.F);
        var score = Object.FindObjectOfType<ScoreKeeper>();
        Image[] gems = { score.gem1, score.gem2, score.gem3 };
        // Hidden at beat 835.5, the gems are nearly opaque 3.1 s after beat 836 and fully clear
        // 3.1 s after beat 896.
        RunTo(BeatSeconds(835.5f));
        Assert.Equal(0f, score.gem1.color.a);
        RunTo(BeatSeconds(836) + 3.1f);
        Assert.Equal(new[] { "x1", "x1", "x" + (chart.Count - 2) }, gems.Select(g => g.GetComponentInChildren<Text>().text));
        Assert.All(gems, g => Assert.InRange(g.color.a, 0.95f, 1f));
        RunTo(BeatSeconds(896) + 3.1f);
        Assert.All(gems, g => Assert.Equal(Color.clear, g.color));
        Assert.All(gems, g => Assert.Equal(Color.clear, g.GetComponentInChildren<Text>().color));
    }

    [Fact]
    public void BackgroundSwitchesAndEndsOnTitle()
    {
        var background = Object.FindObjectOfType<BackgroundPlayer>();
        // The sharp image is still transparent just before beat 96. Both images take their first
        // sprites just after it and their second sprites by beat 576.5.
        RunTo(BeatSeconds(95.9f));
        Assert.InRange(background.unblurredImage.color.a, 0f, 0.02f);
        RunTo(BeatSeconds(96.1f));
        Assert.Same(background.unblurredImgs[0], background.unblurredImage.sprite);
        Assert.Same(background.blurredImgs[0], background.blurredImage.sprite);
        RunTo(BeatSeconds(576.5f));
        Assert.Same(background.unblurredImgs[1], background.unblurredImage.sprite);
        Assert.Same(background.blurredImgs[1], background.blurredImage.sprite);
        // The thanks text is shown 1.1 s after beat 900 and cleared after beat 922. After beat 926
        // only the white title remains.
        RunTo(BeatSeconds(900) + 1.1f);
        Assert.InRange(background.thanks.color.a, 0.95f, 1f);
        RunTo(BeatSeconds(922) + 1.1f);
        Assert.Equal(Color.clear, background.thanks.color);
        RunTo(BeatSeconds(926) + 2.1f);
        Assert.Equal(Color.white, background.title.color);
        Assert.Equal(Color.clear, background.unblurredImage.color);
        Assert.Equal(Color.clear, background.blurredImage.color);
    }

    [Fact]
    public void MetronomeTicksEachBeat()
    {
        var metronome = Object.FindObjectOfType<Metronome>();
        var sound = metronome.GetComponent<AudioSource>();
        // Silent before beat 0. Just after beat 3 the sound has restarted, since Play resets its
        // time to 0.
        RunTo(11.86f);
        Assert.False(sound.isPlaying);
        RunTo(BeatSeconds(3) + 0.02f);
        Assert.Equal("Beat 3", metronome.beatTxt.text);
        Assert.True(sound.isPlaying);
        Assert.InRange(sound.time, 0f, 0.05f);
    }

    [Fact]
    public void RainFadesInThenStopsAtBeat64()
    {
        var rain = Object.FindObjectOfType<ParticleSystem>();
        // Rain alpha is about half at 1 s and full by 2.1 s, and the rain stops between beats 63.5
        // and 64.5.
        RunTo(1f);
        Assert.InRange(rain.main.startColor.color.a, 0.45f, 0.5f);
        RunTo(2.1f);
        Assert.Equal(1f, rain.main.startColor.color.a);
        RunTo(BeatSeconds(63.5f));
        Assert.False(rain.isStopped);
        RunTo(BeatSeconds(64.5f));
        Assert.True(rain.isStopped);
    }

    [Fact]
    public void GameQuitsAfterTenMinutes()
    {
        while (!Application.hasQuit) Engine.Frame();
        // The quit must come within 0.05 s, three 60 fps frames, after 600 s of game time.
        Assert.InRange(Time.time, 600f, 600.05f);
    }
}
