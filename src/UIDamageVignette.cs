/*
 * Flashes a UI image on damage. Each call stops the running fade, sets alpha to maxAlpha, and
 * lowers it by fadeSpeed per second until it is no longer positive.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UIDamageVignette : MonoBehaviour
{
    public Image vignetteImage;
    public float maxAlpha = 0.7f;
    public float fadeSpeed = 2f;

    public void OnTakeDamage()
    {
        StopAllCoroutines();
        StartCoroutine(FadeOut());
    }

    IEnumerator FadeOut()
    {
        Color c = vignetteImage.color;
        c.a = maxAlpha;
        vignetteImage.color = c;

        // Example: 0.7 at fadeSpeed 2 clears in 0.35 s. The last step can leave alpha slightly
        // below zero.
        while (c.a > 0)
        {
            c.a -= fadeSpeed * Time.deltaTime;
            vignetteImage.color=c;
            yield return null;
        }
    }
}
