/*
 * Registers with the scene's Conductor and runs visual cues when chosen beat numbers arrive
 * through Pump: alpha fades on the unblurred background, a sprite swap on both backgrounds, a
 * thanks text that fades in and out, and a closing crossfade from backgrounds to title. Each cue
 * is a coroutine advanced by Time.deltaTime, so its length is in seconds, not beats. Cues are
 * never stopped, so a new fade can overlap one still running.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class BackgroundPlayer : MonoBehaviour, IBeatFeeler
{
    public SpriteRenderer blurredImage;
    public SpriteRenderer unblurredImage;
    public Image title;
    public Text thanks;
    public List<Sprite> blurredImgs;
    public List<Sprite> unblurredImgs;
    private void Start()
    {
        // Needs a Conductor in the scene, since AddFeeler is called on the FindObjectOfType result
        // directly.
        FindObjectOfType<Conductor>().AddFeeler(this);
    }

    void IBeatFeeler.Pump(int beat)
    {
        // Exact matches work because Conductor pumps each beat number once.
        if (beat == 64)
            StartCoroutine(LerpBlur(0.4f, 3f));

        if (beat == 88)
            StartCoroutine(LerpBlur(1.0f, 3f));

        if (beat == 96)
        {
            StartCoroutine(LerpBlur(0f, 1.5f));
            SwitchBG(0);
        }

        if (beat == 252)
            StartCoroutine(LerpBlur(1.0f, 3f));

        if (beat == 256)
            StartCoroutine(LerpBlur(0f, 3f));

        if (beat == 572)
            StartCoroutine(LerpBlur(1.0f, 3f));

        if (beat == 576)
        {
            SwitchBG(1);
            StartCoroutine(LerpBlur(0f, 2f));
        }

        if (beat == 900)
            StartCoroutine(Thanks());

        if (beat == 922)
            StartCoroutine(NoThanks());

        if (beat == 926)
            StartCoroutine(ShowTitle());
    }

    private IEnumerator LerpBlur(float bluriness, float time)
    {
        // The fade starts from the alpha at launch. For example, from alpha 1 with bluriness 0.4
        // over 3 seconds, at i = 1.5 the alpha is Lerp(1, 0.6, 0.5) = 0.8.
        var originalColor = this.unblurredImage.color;

        for (float i = 0f; i < time; i += Time.deltaTime)
        {
            this.unblurredImage.color = new Color(originalColor.r, originalColor.g, originalColor.b, Mathf.Lerp(originalColor.a, 1f - bluriness, i / time));
            yield return new WaitForEndOfFrame();
        }
    }

    private void SwitchBG(int idx)
    {
        // Both lists need an entry at idx; the calls use 0 and 1.
        this.unblurredImage.sprite = unblurredImgs[idx];
        this.blurredImage.sprite = blurredImgs[idx];
    }

    private IEnumerator Thanks()
    {
        for (float i = 0f; i < 1f; i += Time.deltaTime)
        {
            this.thanks.color = new Color(1f, 1f, 1f, i);
            yield return new WaitForEndOfFrame();
        }
    }

    private IEnumerator NoThanks()
    {
        for (float i = 0f; i < 1f; i += Time.deltaTime)
        {
            this.thanks.color = new Color(1f, 1f, 1f, 1f - i);
            yield return new WaitForEndOfFrame();
        }

        // Color.clear also zeroes RGB, leaving the text fully hidden.
        this.thanks.color = Color.clear;
    }

    private IEnumerator ShowTitle()
    {
        for (float i = 0f; i < 2f; i += Time.deltaTime)
        {
            this.title.color = new Color(1f, 1f, 1f, i / 2f);
            // Both backgrounds fall as the title rises over two seconds; at i = 1 all three sit at
            // alpha 0.5.
            this.unblurredImage.color = new Color(1f, 1f, 1f, 1f - (i / 2f));
            this.blurredImage.color = new Color(1f, 1f, 1f, 1f - (i / 2f));
            yield return new WaitForEndOfFrame();
        }

        // Pins the end state, since the loop's last step stops short of i = 2.
        this.unblurredImage.color = Color.clear;
        this.blurredImage.color = Color.clear;
        this.title.color = Color.white;
    }
}
