/*
 * Fades a full-screen image in response to StartFadeEvent. FadeIn tweens the image to a fully
 * transparent copy of FadeColor. FadeOut tweens it to FadeColor itself. Both tweens take
 * FadeDuration seconds.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ScreenFader : MonoBehaviour
{
    public enum State
    {
        FadeIn,
        FadeOut,
    }

    public Image FadeImg;
    public Color FadeColor = Color.black;
    public float FadeDuration = 3f;

    protected Color _ClearColor;

    private void Start()
    {
        // The transparent color is built once here, so a later change to FadeColor affects only
        // FadeOut, not FadeIn.
        _ClearColor = new Color(FadeColor.r, FadeColor.g, FadeColor.b, 0f);
        EventManager.Instance.AddListener<StartFadeEvent>(OnStartFadeEvent);
    }

    private void OnStartFadeEvent(StartFadeEvent ev)
    {
        switch (ev.State)
        {
            case State.FadeIn:
                // Tweens from the image's current color, so a fade started mid-way continues from
                // where the last one stopped.
                FadeImg.DOColor(_ClearColor, FadeDuration);
                break;
            case State.FadeOut:
                FadeImg.DOColor(FadeColor, FadeDuration);
                break;
        }
    }
}
