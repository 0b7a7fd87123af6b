/*
 * Holds shared colours, durations and the intro scale curve of the letter tiles, reached through
 * the MonoSingleton instance.
 */
using SelbeRix.Utils;
using UnityEngine;

/// <summary>
/// Colours and timings of the letter tiles.
/// </summary>
public class GameTween : MonoSingleton<GameTween>
{
    public Color CharacterButtonUnpressedColor = new Color(0.30f, 0.22f, 0.15f);

    public Color CharacterButtonPressedColor = Color.white;

    public Color CharacterButtonHintedColor = new Color(0.95f, 0.55f, 0.10f);

    public float character_button_fall_time = 0.3f;

    public float character_button_init_dur = 0.5f;

    /// <summary>
    /// Rises to 1.1 at 0.7 of the time, then settles back to 1 at the end.
    /// </summary>
    public AnimationCurve character_button_init_curve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.7f, 1.1f), new Keyframe(1f, 1f));
}
