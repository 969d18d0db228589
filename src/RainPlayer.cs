using UnityEngine;

public class RainPlayer : MonoBehaviour, IBeatFeeler
{
    // Start is called before the first frame update
    void Start()
    {
        FindObjectOfType<Conductor>().AddFeeler(this);
    }

    // Update is called once per frame
    void Update()
    {
        // Rain fades in over the first two seconds of play time, then stays fully opaque.
        var main = GetComponent<ParticleSystem>().main;
        main.startColor = new Color(
            main.startColor.color.r,
            main.startColor.color.g,
            main.startColor.color.b,
            Mathf.Clamp(Time.time / 2f, 0, 1)
        );
    }

    void IBeatFeeler.Pump(int beat) {
        // 192 / 3 is beat 64, when the rain stops.
        if(beat == 192 / 3) GetComponent<ParticleSystem>().Stop();
    }
}
