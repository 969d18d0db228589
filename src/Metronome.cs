/*
 * Registers with the Conductor, then on each Pump plays its AudioSource and shows the beat number.
 */
using UnityEngine;
using UnityEngine.UI;

public class Metronome : MonoBehaviour, IBeatFeeler
{
    public Text beatTxt;
    void Start()
    {
        FindObjectOfType<Conductor>().AddFeeler(this); 
    }

    void IBeatFeeler.Pump(int beat) {
        GetComponent<AudioSource>().Play();
        beatTxt.text = "Beat " + beat;
    }
}
