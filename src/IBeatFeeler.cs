/*
 * Callback for beat-driven components; each implementer registers via Conductor.AddFeeler.
 */
using UnityEngine;

public interface IBeatFeeler
{
    void Pump(int beat);
}
