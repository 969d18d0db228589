/*
 * Reads timed key presses from redirected standard input, builds the game's scene of GameObjects
 * in code, then runs engine frames until the game calls Application.Quit. In each frame, every
 * press whose time has come is handed to Input just before Engine.Frame, so the game's scripts see
 * it as a key down in exactly that frame. BuildScene creates the objects and wires their
 * references to one another. It clears any earlier scene first, so the tests call it again for
 * each case.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The start: builds in code the scene that Unity would load, then plays the song on the engine
/// stand-in, pressing the keys timed on standard input ("24.35 D": game seconds and a KeyCode).
/// </summary>
public static class Program
{
    public static void Main()
    {
        var presses = new List<(float time, KeyCode key)>();
        string line;
        // Reading stops at end of input. Without redirection no presses are read and the song
        // plays with no keys pressed.
        while (Console.IsInputRedirected && (line = Console.ReadLine()) != null)
        {
            string[] parts = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // Lines without exactly two fields are skipped. A bad number, or a name that is not a
            // KeyCode member, makes Parse throw.
            if (parts.Length == 2)
                presses.Add((float.Parse(parts[0], CultureInfo.InvariantCulture), Enum.Parse<KeyCode>(parts[1])));
        }
        BuildScene();
        while (!Application.hasQuit)
        {
            // Times are game seconds from the scene's start (Time.time), not song time. ToList
            // copies the due presses so they can be removed from the list inside the loop, and
            // presses due together land in the same frame. For example, at 60 fps "24.35 D" lands
            // in the first frame whose Time.time is at least 24.35.
            foreach (var press in presses.Where(p => p.time <= Time.time).ToList())
            {
                Input.Press(press.key);
                presses.Remove(press);
            }
            // Engine.Frame clears Input at its end, so a press counts for this one frame only.
            Engine.Frame();
        }
    }

    public static void BuildScene()
    {
        // Clears the scene, the clock, the quit flag and the pressed keys, so each call starts
        // from scratch.
        Engine.NewScene();
        var conductor = new GameObject("Conductor").AddComponent<Conductor>();
        conductor.music = conductor.gameObject.AddComponent<AudioSource>();
        // Play resets the source's position to 0, and each frame then advances it by deltaTime
        // times pitch.
        conductor.music.Play();

        var player = new GameObject("PlayerManager").AddComponent<PlayerManager>();
        string[] keys = { "D", "F", "J", "K" };
        var judgers = new Judger[4];
        // Four lanes 512 apart and centred on 0: i = 0..3 gives x = -768, -256, 256 and 768, all
        // at y -256.
        for (int i = 0; i < 4; i++)
        {
            // Listing RectTransform makes it the object's transform, which anchoredPosition needs.
            var lane = new GameObject("Judger " + (i + 1), typeof(RectTransform), typeof(Image));
            lane.GetComponent<RectTransform>().anchoredPosition = new Vector2(-768 + 512 * i, -256);
            lane.GetComponent<Image>().color = new Color(0x63 / 255f, 0x34 / 255f, 0x9c / 255f);
            judgers[i] = lane.AddComponent<Judger>();
            // Setting a Text prints it, so the starting keys D F J K appear on the output.
            judgers[i].keyLabel = Label("Key " + (i + 1), lane.transform);
            judgers[i].keyLabel.text = keys[i];
        }
        player.j1 = judgers[0];
        player.j2 = judgers[1];
        player.j3 = judgers[2];
        player.j4 = judgers[3];

        var spawner = new GameObject("NoteSpawner").AddComponent<NoteSpawner>();
        // The prefab is set inactive so the frame loop skips the template itself, while
        // Instantiate makes each copy active.
        spawner.notePrefab = new GameObject("Note", typeof(Note));
        spawner.notePrefab.SetActive(false);
        spawner.noteVelocity = 10;

        var score = new GameObject("ScoreKeeper").AddComponent<ScoreKeeper>();
        // The gems and their count labels start fully transparent.
        score.gem1 = Gem("Perfect");
        score.gem2 = Gem("Near");
        score.gem3 = Gem("Miss");

        var background = new GameObject("Background").AddComponent<BackgroundPlayer>();
        background.blurredImage = new GameObject("Blurred").AddComponent<SpriteRenderer>();
        background.unblurredImage = new GameObject("Sharp").AddComponent<SpriteRenderer>();
        background.title = new GameObject("Title").AddComponent<Image>();
        background.title.color = Color.clear;
        background.thanks = Label("Thanks", null);
        background.thanks.color = Color.clear;
        background.blurredImgs = new List<Sprite> { new Sprite(), new Sprite() };
        background.unblurredImgs = new List<Sprite> { new Sprite(), new Sprite() };

        var metronome = new GameObject("Metronome", typeof(AudioSource)).AddComponent<Metronome>();
        metronome.beatTxt = Label("Beat", null);

        new GameObject("Rain", typeof(ParticleSystem), typeof(RainPlayer));
    }

    /// <summary>
    /// Only the gem image is returned, so its count label is reached through the gem's children.
    /// </summary>
    static Image Gem(string name)
    {
        var gem = new GameObject(name + " gem").AddComponent<Image>();
        gem.color = Color.clear;
        Label(name + " count", gem.transform).color = Color.clear;
        return gem;
    }

    static Text Label(string name, Transform parent)
    {
        var label = new GameObject(name).AddComponent<Text>();
        // A new object sits at the world origin and SetParent keeps that, so the label's local
        // position becomes the negative of its parent's position. A null parent leaves it at the
        // root.
        label.transform.SetParent(parent);
        return label;
    }
}
