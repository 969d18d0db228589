using UnityEngine;

public class Note : MonoBehaviour
{
    public NoteData linkedData;
    public float velocity;

    private void Update() {
        // Velocity is per frame at 60 fps; scaling by frame time and music pitch keeps notes in step
        // with the music at any frame rate or playback speed.
        transform.Translate(0, -velocity * 60 * Time.deltaTime * Conductor.main.music.pitch, 0, Space.Self);
        // Notes that travel past 2000 units either way without being hit are counted as misses.
        if(Mathf.Abs(transform.position.y) > 2000) {
            ScoreKeeper.main.misses++;
            Destroy(this.gameObject);
        }
    }
}
