/*
 * Each frame, converts music playback time into seconds and a fractional beat, then pumps every
 * newly passed whole beat to registered feelers. Start also loads the note list from SheetMusic.
 */
using UnityEngine;
using System.Collections.Generic;

public class Conductor : MonoBehaviour
{
    public static Conductor main;
    public static readonly int BPM = 138;
    public static readonly float AUDIO_OFFSET = 11.878f; //Determined via testing

    public AudioSource music;
    public float onBeat;
    public float onSeconds;
    public SheetMusic sheetMusic;
    public List<NoteData> notes;
    private List<IBeatFeeler> beatFeelers = new List<IBeatFeeler>();
    /// <summary>
    /// -1 makes beat 0 the first one pumped.
    /// </summary>
    private int lastBeat = -1;
    private void Start()
    {
        main = this;
        Application.targetFrameRate = 60;
        sheetMusic = new SheetMusic();
        notes = sheetMusic.GetNotes();
    }

    private void Update()
    {
        // Before the offset, onBeat is negative and no beat is pumped.
        onSeconds = music.time - AUDIO_OFFSET;
        // At 138 BPM, 30 seconds gives 69 beats.
        onBeat = BPM * (onSeconds / 60f);

        // Each beat is pumped once and in order, even when a long frame passes several.
        while (this.onBeat >= 0f && Mathf.FloorToInt(onBeat) > lastBeat)
        {
            lastBeat++;
            foreach (IBeatFeeler feeler in beatFeelers)
            {
                feeler.Pump(lastBeat);
            }
        }

        // After 600 seconds of game time, starts an executable at a fixed path under
        // LocalApplicationData if present, then quits.
        if (Time.time > 600f)
        {
            var osuPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData) + "\\osu!\\osu!.exe";
            if (System.IO.File.Exists(osuPath)) System.Diagnostics.Process.Start(osuPath);
            Application.Quit();
        }
    }

    public void AddFeeler(IBeatFeeler feeler)
    {
        // Duplicates are not checked, so a feeler added twice gets each beat twice.
        beatFeelers.Add(feeler);
    }
}
