using System.Collections.Generic;

/// <summary>
/// The song's chart. A placeholder: the real chart is not in the repository, so this holds a few
/// notes in each stretch between the lane changes, and none after beat 800.
/// </summary>
public class SheetMusic
{
    public List<NoteData> GetNotes()
    {
        // Milliseconds from beat 0 (beat b falls at b * 60000 / 138) and lane.
        return new List<NoteData>
        {
            new NoteData(6957, 0), // beat 16
            new NoteData(10435, 1), // beat 24
            new NoteData(13913, 2), // beat 32
            new NoteData(14130, 2), // beat 32.5
            new NoteData(20870, 3), // beat 48
            new NoteData(41739, 0), // beat 96
            new NoteData(55652, 1), // beat 128
            new NoteData(86957, 0), // beat 200
            new NoteData(93913, 1), // beat 216
            new NoteData(100870, 2), // beat 232
            new NoteData(107826, 3), // beat 248
            new NoteData(114783, 3), // beat 264
            new NoteData(121739, 2), // beat 280
            new NoteData(128696, 1), // beat 296
            new NoteData(135652, 0), // beat 312
            new NoteData(153043, 0), // beat 352
            new NoteData(180870, 1), // beat 416
            new NoteData(208696, 2), // beat 480
            new NoteData(236522, 3), // beat 544
            new NoteData(260870, 0), // beat 600
            new NoteData(274783, 1), // beat 632
            new NoteData(288696, 2), // beat 664
            new NoteData(302609, 3), // beat 696
            new NoteData(313043, 0), // beat 720
            new NoteData(326957, 1), // beat 752
            new NoteData(340870, 2), // beat 784
            new NoteData(346087, 3), // beat 796
        };
    }
}
