/*
 * Drives the four judger lanes: it polls each lane's key every frame and calls its Judge, and on
 * set beats it remaps keys, relabels, recolours and shifts the lanes, toggles a wave and a tilt
 * animation, and finally fades the lanes out. main is a static handle that others use to reach the
 * lanes. Lane movement uses relative Translate calls at beats 192, 256 and 320 that net to zero,
 * while the wave and tilt write absolute positions and rotations each frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerManager : MonoBehaviour, IBeatFeeler
{
    public Judger j1, j2, j3, j4;
    /// <summary>
    /// Base colour for lanes moved up; lowered is for lanes moved down, and leveled is for the
    /// restored layout.
    /// </summary>
    private Color raised = new Color(
        0.5870937f,
        0x34 / (float)0xff,
        0x9c / (float)0xff
    );
    private Color leveled = new Color(
        0x63 / (float)0xff,
        0x34 / (float)0xff,
        0x9c / (float)0xff
    );
    private Color lowered = new Color(
        0x34 / (float)0xff,
        0x34 / (float)0xff,
        0x9c / (float)0xff
    );
    public KeyCode kc1, kc2, kc3, kc4;
    public static PlayerManager main;

    void Start()
    {
        FindObjectOfType<Conductor>().AddFeeler(this);
        // Set here so NoteSpawner can reach the lanes through PlayerManager.main.
        main = this;
        // Default keys, restored at beat 320.
        kc1 = KeyCode.D;
        kc2 = KeyCode.F;
        kc3 = KeyCode.J;
        kc4 = KeyCode.K;
    }

    void IBeatFeeler.Pump(int beat) {
        // Beat 192: lanes 1–2 rise 64 and lanes 3–4 drop 64, with each half given its own keys and
        // colour.
        if (beat == 64 * 3)
        {
            kc1 = KeyCode.E;
            kc2 = KeyCode.R;
            kc3 = KeyCode.M;
            kc4 = KeyCode.Comma;
            j1.keyLabel.text = "E";
            j2.keyLabel.text = "R";
            j3.keyLabel.text = "M";
            j4.keyLabel.text = ",";
            j1.SetBaseColor(raised);
            j2.SetBaseColor(raised);
            j3.SetBaseColor(lowered);
            j4.SetBaseColor(lowered);

            j1.transform.Translate(0, 64, 0);
            j2.transform.Translate(0, 64, 0);
            j3.transform.Translate(0, -64, 0);
            j4.transform.Translate(0, -64, 0);
        }
        // Beat 256: a 128 step swaps the halves, so lanes 1–2 end 64 below where they began and
        // lanes 3–4 end 64 above.
        if (beat == 64 * 4)
        {
            kc1 = KeyCode.C;
            kc2 = KeyCode.V;
            kc3 = KeyCode.U;
            kc4 = KeyCode.I;
            j1.keyLabel.text = "C";
            j2.keyLabel.text = "V";
            j3.keyLabel.text = "U";
            j4.keyLabel.text = "I";
            j1.SetBaseColor(lowered);
            j2.SetBaseColor(lowered);
            j3.SetBaseColor(raised);
            j4.SetBaseColor(raised);

            j1.transform.Translate(0, -128, 0);
            j2.transform.Translate(0, -128, 0);
            j3.transform.Translate(0, 128, 0);
            j4.transform.Translate(0, 128, 0);
        }
        // Beat 320: a 64 step brings every lane back to its starting offset (+64 −128 +64 = 0 for
        // lanes 1–2).
        if (beat == 64 * 5)
        {
            kc1 = KeyCode.D;
            kc2 = KeyCode.F;
            kc3 = KeyCode.J;
            kc4 = KeyCode.K;
            j1.keyLabel.text = "D";
            j2.keyLabel.text = "F";
            j3.keyLabel.text = "J";
            j4.keyLabel.text = "K";
            j1.SetBaseColor(leveled);
            j2.SetBaseColor(leveled);
            j3.SetBaseColor(leveled);
            j4.SetBaseColor(leveled);

            j1.transform.Translate(0, 64, 0);
            j2.transform.Translate(0, 64, 0);
            j3.transform.Translate(0, -64, 0);
            j4.transform.Translate(0, -64, 0);
        }
        // The wave starts at beat 576 and the tilt 32 beats later; both run in Update until beat
        // 704.
        if(beat == 192 * 3) waveEffect = true;
        if(beat == 192 * 3 + 32) totterEffect = true;
        if(beat == 192 * 4 - 64) {
            waveEffect = false;
            totterEffect = false;
            // Rotation and height are reset on stop so lanes do not freeze at whatever tilt or wave
            // offset they had.
            j1.GetComponent<RectTransform>().anchoredPosition = new Vector3(-768, -256, 0);
            j2.GetComponent<RectTransform>().anchoredPosition = new Vector3(-256, -256, 0);
            j3.GetComponent<RectTransform>().anchoredPosition = new Vector3(256, -256, 0);
            j4.GetComponent<RectTransform>().anchoredPosition = new Vector3(768, -256, 0);
            j1.GetComponent<RectTransform>().rotation = Quaternion.Euler(0, 0, 0);
            j2.GetComponent<RectTransform>().rotation = Quaternion.Euler(0, 0, 0);
            j3.GetComponent<RectTransform>().rotation = Quaternion.Euler(0, 0, 0);
            j4.GetComponent<RectTransform>().rotation = Quaternion.Euler(0, 0, 0);
        }
        // Beat 832, 128 beats after the effects stop, fades the lanes out.
        if (beat == 192 * 4 - 64 + 128) StartCoroutine(FadeJudgers());
    }

    /// <summary>
    /// Set by Pump and read by Update; while true, they overwrite position or rotation every frame.
    /// </summary>
    private bool waveEffect;
    private bool totterEffect;

    void Update()
    {
        // Each key press judges only its own lane, so several keys in one frame judge several
        // lanes.
        if (Input.GetKeyDown(kc1)) j1.Judge();
        if (Input.GetKeyDown(kc2)) j2.Judge();
        if (Input.GetKeyDown(kc3)) j3.Judge();
        if (Input.GetKeyDown(kc4)) j4.Judge();
        // Lanes follow y = sin(Time.time + phase) × 64 − 256 with phases a quarter turn apart, so
        // they bob between −320 and −192 in a rolling wave; Time.time is game time, not music
        // time.
        if (waveEffect)
        {
            j1.GetComponent<RectTransform>().anchoredPosition = new Vector3(
                -768, Mathf.Sin(Time.time) * 64 - 256, 0);
            j2.GetComponent<RectTransform>().anchoredPosition = new Vector3(
                -256, Mathf.Sin(Time.time + Mathf.PI / 2f) * 64 - 256, 0);
            j3.GetComponent<RectTransform>().anchoredPosition = new Vector3(
                256, Mathf.Sin(Time.time + Mathf.PI) * 64 - 256, 0);
            j4.GetComponent<RectTransform>().anchoredPosition = new Vector3(
                768, Mathf.Sin(Time.time + Mathf.PI + Mathf.PI / 2f) * 64 - 256, 0);
        }
        // Each lane tilts up to ±25 degrees about z, with its own phase offset.
        if(totterEffect)
        {
            j1.GetComponent<RectTransform>().rotation = Quaternion.Euler(0, 0,
                        Mathf.Cos(Time.time + 0.4f) * 25
                    );
            j2.GetComponent<RectTransform>().rotation = Quaternion.Euler(0, 0,
                        Mathf.Sin(Time.time + 0.8f) * 25
                    );
            j3.GetComponent<RectTransform>().rotation = Quaternion.Euler(0, 0,
                        Mathf.Sin(Time.time + 0.5f) * 25
                    );
            j4.GetComponent<RectTransform>().rotation = Quaternion.Euler(0, 0,
                        Mathf.Cos(Time.time + 0.2f) * 25
            );
        }
    }

    /// <summary>
    /// Over about a second, alpha drops from 1 toward 0 through SetBaseColor, so any running Flash
    /// also fades to the dimmed colour; then the lanes and their child notes are deactivated.
    /// </summary>
    IEnumerator FadeJudgers() {
        for(float i = 0; i < 1f; i += Time.deltaTime)
        {
            j1.SetBaseColor(new Color(
                j1.baseColor.r, j1.baseColor.g, j1.baseColor.b, 1f - i
            ));
            j2.SetBaseColor(new Color(
                j1.baseColor.r, j1.baseColor.g, j1.baseColor.b, 1f - i
            ));
            j3.SetBaseColor(new Color(
                j1.baseColor.r, j1.baseColor.g, j1.baseColor.b, 1f - i
            ));
            j4.SetBaseColor(new Color(
                j1.baseColor.r, j1.baseColor.g, j1.baseColor.b, 1f - i
            ));
            yield return new WaitForEndOfFrame();
        }
        j1.gameObject.SetActive(false);
        j2.gameObject.SetActive(false);
        j3.gameObject.SetActive(false);
        j4.gameObject.SetActive(false);
    }
}
