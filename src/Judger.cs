/*
 * Scores key presses for one lane: Judge flashes the lane and removes the earliest child note
 * within 0.25 s of the music position, crediting ScoreKeeper with a perfect or almost.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class Judger : MonoBehaviour
{
    public Color baseColor;
    public Text keyLabel;
    public void Start()
    {
        baseColor = GetComponent<Image>().color;
    }
    public void Judge()
    {
        // Restarting the flash on each press stops two fades fighting over the colour.
        StopAllCoroutines();
        StartCoroutine(Flash());
        foreach(Note note in GetComponentsInChildren<Note>().OrderBy(n => n.linkedData.time))
        {
            // Note times are in milliseconds; for example, time 2000 against onSeconds 2.08 gives
            // delta 0.08, a perfect.
            float delta = Mathf.Abs(note.linkedData.time / 1000.0f - FindObjectOfType<Conductor>().onSeconds);
            if(delta < 0.25f)
            {
                Destroy(note.gameObject);
                if(delta < 0.1) ScoreKeeper.main.perfects++;
                else ScoreKeeper.main.almosts++;
                // Breaking here means one press clears at most one note.
                break;
            }
        }
    }
    public void SetBaseColor(Color c)
    {
        GetComponent<Image>().color = c;
        baseColor = c;
    }
    IEnumerator Flash()
    {
        for (float i = 0; i <= 0.5f; i += Time.deltaTime)
        {
            GetComponent<Image>().color = Color.Lerp(
                Color.white,
                baseColor,
                i / 0.5f
            );
            yield return new WaitForEndOfFrame();
        }
        GetComponent<Image>().color = baseColor;
    }
}
