/*
 * Fades a child Image between fully transparent and fully opaque. Fade sets the direction and
 * duration and re-enables the component, and Update then advances the progress each frame until it
 * passes an end, after which the component disables itself.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Handles screen fading effects.
/// </summary>
public class Fader : SingletonBehaviour<Fader>
{
    public AnimationCurve animationCurve = AnimationCurve.Linear(0, 0, 1, 1);

    private Image fadeImage;
    private Color fromColor;
    private Color toColor;
    private float duration;
    private float transition;
    private bool isShowing;
    private bool isInTransition;

    protected override void Awake()
    {
        base.Awake();

        fadeImage = gameObject.GetComponentInChildren<Image>();
        if (fadeImage == null)
        {
            Debug.LogError("Fade Image == NULL");
        }

        // Both end colors keep the image's RGB and differ only in alpha, so only opacity changes.
        fromColor = new Color(fadeImage.color.r, fadeImage.color.g, fadeImage.color.b, 0f);
        toColor = new Color(fadeImage.color.r, fadeImage.color.g, fadeImage.color.b, 1f);
        isInTransition = false;
    }

    private void Update()
    {
        if (!isInTransition)
        {
            return;
        }

        // Progress moves by deltaTime/duration each frame; with a duration of 2 at 60 fps it
        // changes by about 0.0083 per frame, so the fade takes about 120 frames.
        transition += isShowing ? Time.deltaTime * (1 / duration) : -Time.deltaTime * (1 / duration);
        fadeImage.color = Color.Lerp(fromColor, toColor, animationCurve.Evaluate(transition));

        // The fade stops only once progress goes past 0 or 1, not when it lands exactly on either.
        if (transition > 1 || transition < 0)
        {
            isInTransition = false;
            enabled = false;
        }
    }

    private void DoFade(bool showing, float duration)
    {
        isShowing = showing;
        isInTransition = true;
        this.duration = duration;
        // Each fade starts from its far end rather than from the image's current color.
        transition = showing ? 0 : 1;
    }

    /// <summary>
    /// Does nothing without an instance; otherwise Update must be re-enabled because a finished
    /// fade switches it off.
    /// </summary>
    public static void Fade(bool showing, float duration = 1f)
    {
        if (Instance == null)
        {
            return;
        }

        Instance.enabled = true;
        Instance.DoFade(showing, duration);
    }
}
