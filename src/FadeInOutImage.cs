/*
 * Fades a UI Image's alpha, one coroutine at a time. Awake forces the image fully opaque, Start
 * immediately fades it out over fadeOutDuration, and Appear fades it back in over appearDuration
 * from whatever alpha it currently has. Starting a new fade stops the running one, so two fades
 * never fight over the colour.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class FadeInOutImage : MonoBehaviour
{
    [Header("Настройки")]
    public float fadeOutDuration = 1f;

    public float appearDuration=1f;
    
    private Image image;
    private Coroutine currentCoroutine;

    private void Awake()
    {
        image = GetComponent<Image>();
        Color c = image.color;
        c.a = 1f;
        image.color = c;
    }

    void Start()
    {
        StartFadeOut();
    }

    public void StartFadeOut()
    {
        if (currentCoroutine != null)
            StopCoroutine(currentCoroutine);

        currentCoroutine = StartCoroutine(FadeRoutine(1f, 0f, fadeOutDuration));
    }
    public void Appear()
    {
        if (currentCoroutine != null)
            StopCoroutine(currentCoroutine);
        // Starting from the current alpha lets Appear interrupt a half-finished fade-out without a
        // visible jump.
        currentCoroutine = StartCoroutine(FadeRoutine(image.color.a, 1f, appearDuration));
    }

    private IEnumerator FadeRoutine(float startAlpha, float endAlpha, float duration)
    {
        float elapsed = 0f;
        Color color = image.color;

        while (elapsed < duration)
        {
            elapsed += Time.deltaTime;
            float t = elapsed / duration;
            color.a = Mathf.Lerp(startAlpha, endAlpha, t);
            image.color = color;
            yield return null;
        }

        // Убедимся, что альфа выставлена точно
        color.a = endAlpha;
        image.color = color;

        currentCoroutine = null;
    }
}
