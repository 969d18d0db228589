/*
 * Each frame, spawns a Note for every chart entry whose hit time is at most one second ahead of
 * the music, parenting it under that entry's judger so it falls toward it.
 */
using UnityEngine;

public class NoteSpawner : MonoBehaviour
{
    public GameObject notePrefab;
    public float noteVelocity;
    private Conductor conductor;

    // Start is called before the first frame update
    void Start()
    {
        conductor = FindObjectOfType<Conductor>();
    }

    // Update is called once per frame
    void Update()
    {
        foreach(NoteData nd in conductor.notes) {
            // One-second lead: an entry at 5000 ms spawns once onSeconds reaches 4, and
            // hasBeenUsed keeps it from spawning twice.
            if(nd.time / 1000f - 1 <= conductor.onSeconds && !nd.hasBeenUsed) {
                nd.hasBeenUsed = true;
                SpawnNote(nd);
            }
        }
    }

    void SpawnNote(NoteData n) {
        GameObject g = Instantiate(notePrefab);
        Quaternion q = new Quaternion();
        // Judger values outside 0–3 match no case, leaving the note unparented.
        switch (n.judger)
        {
            case 0:
                q = PlayerManager.main.j1.transform.rotation;
                g.transform.SetParent(PlayerManager.main.j1.transform);
                break;
            case 1:
                q = PlayerManager.main.j2.transform.rotation;
                g.transform.SetParent(PlayerManager.main.j2.transform);
                break;
            case 2:
                q = PlayerManager.main.j3.transform.rotation;
                g.transform.SetParent(PlayerManager.main.j3.transform);
                break;
            case 3:
                q = PlayerManager.main.j4.transform.rotation;
                g.transform.SetParent(PlayerManager.main.j4.transform);
                break;
        }
        // vel matches how far Note.Update moves the note per second at pitch 1, so the note starts
        // one second's travel above the 84 offset.
        float vel = noteVelocity * 60;
        g.transform.localPosition = new Vector3(0, vel + 84, 0);
        g.transform.rotation = q;
        Note note = g.GetComponent<Note>();
        note.linkedData = n;
        note.velocity = noteVelocity;
    }
}
