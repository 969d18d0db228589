/*
 * Holds the hit tallies that Judger and Note increment through the static main, and shows them at
 * the end: beat 836 fades in three gems labelled with the counts, one after another, and beat 896
 * fades them out in the same order.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ScoreKeeper : MonoBehaviour, IBeatFeeler
{
    public static ScoreKeeper main;
    public int perfects, almosts, misses;
    public Image gem1, gem2, gem3;

    void IBeatFeeler.Pump(int beat) {
        // Beat 836 is four beats after the lanes start fading; beat 896 comes 60 beats after that.
        if(beat == 192 * 4 - 64 + 132) StartCoroutine(FadeIn());
        if(beat == 192 * 5 - 64) StartCoroutine(FadeOut());
    }

    // Start is called before the first frame update
    void Start()
    {
        // Judger and Note reach the counters only through main, which is set here.
        main = this;
        FindObjectOfType<Conductor>().AddFeeler(this);
    }

    IEnumerator FadeIn()
    {
        // Counts are read once here, so hits after beat 836 do not appear on the gems.
        gem1.GetComponentInChildren<Text>().text = "x" + perfects;
        gem2.GetComponentInChildren<Text>().text = "x" + almosts;
        gem3.GetComponentInChildren<Text>().text = "x" + misses;
        // Gems fade in one after another, each taking about a second and ending fully opaque.
        for(float i = 0; i < 1f; i += Time.deltaTime)
        {
            gem1.color = new Color(1,1,1,i);
            gem1.GetComponentInChildren<Text>().color = new Color(0.5f, 1f, 1f, i);
            yield return new WaitForEndOfFrame();
        }
        // The loop exits with i just below 1, so full opacity is set explicitly.
        gem1.color = Color.white;
        gem1.GetComponentInChildren<Text>().color = new Color(0.5f, 1f, 1f, 1f);
        for(float i = 0; i < 1f; i += Time.deltaTime)
        {
            gem2.color = new Color(1,1,1,i);
            gem2.GetComponentInChildren<Text>().color = new Color(0.5f, 1f, 1f, i);
            yield return new WaitForEndOfFrame();
        }
        gem2.color = Color.white;
        gem2.GetComponentInChildren<Text>().color = new Color(0.5f, 1f, 1f, 1f);
        for(float i = 0; i < 1f; i += Time.deltaTime)
        {
            gem3.color = new Color(1,1,1,i);
            gem3.GetComponentInChildren<Text>().color = new Color(0.5f, 1f, 1f, i);
            yield return new WaitForEndOfFrame();
        }
        gem3.color = Color.white;
        gem3.GetComponentInChildren<Text>().color = new Color(0.5f, 1f, 1f, 1f);
    }

    /// <summary>
    /// Mirror of FadeIn: each gem and its label fade from opaque to clear in turn, about three
    /// seconds in all.
    /// </summary>
    IEnumerator FadeOut()
    {
        for(float i = 0; i < 1f; i += Time.deltaTime)
        {
            gem1.color = new Color(1,1,1,1f - i);
            gem1.GetComponentInChildren<Text>().color = new Color(0.5f, 1f, 1f, 1f - i);
            yield return new WaitForEndOfFrame();
        }
        // Color.clear also zeroes RGB, so the gem ends fully transparent wherever i stopped.
        gem1.color = Color.clear;
        gem1.GetComponentInChildren<Text>().color = Color.clear;
        for(float i = 0; i < 1f; i += Time.deltaTime)
        {
            gem2.color = new Color(1,1,1,1f - i);
            gem2.GetComponentInChildren<Text>().color = new Color(0.5f, 1f, 1f, 1f - i);
            yield return new WaitForEndOfFrame();
        }
        gem2.color = Color.clear;
        gem2.GetComponentInChildren<Text>().color = Color.clear;
        for(float i = 0; i < 1f; i += Time.deltaTime)
        {
            gem3.color = new Color(1,1,1,1f - i);
            gem3.GetComponentInChildren<Text>().color = new Color(0.5f, 1f, 1f, 1f - i);
            yield return new WaitForEndOfFrame();
        }
        gem3.color = Color.clear;
        gem3.GetComponentInChildren<Text>().color = Color.clear;
    }
}
