/*
 * Chart entry: hit time in milliseconds, judger index, spawned flag.
 */
using UnityEngine;

public class NoteData
{
    public int time;
    public int judger;
    public bool hasBeenUsed;
    public NoteData(int t, int p)
    {
        time = t;
        judger = p;
    }
}
