using UnityEngine;

public class Note : MonoBehaviour
{
    public NoteData linkedData;
    public float velocity;

    private void Update() {
        // Speed scales with music pitch so notes stay in step if playback is sped up or slowed.
        transform.Translate(0, -velocity * Conductor.main.music.pitch, 0, Space.Self);
        // Notes that travel past 2000 units either way without being hit are counted as misses.
        if(Mathf.Abs(transform.position.y) > 2000) {
            ScoreKeeper.main.misses++;
            Destroy(this.gameObject);
        }
    }
}
