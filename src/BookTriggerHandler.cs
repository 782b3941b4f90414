/*
 * Reacts to one of two photo objects entering this object's trigger. The first match burns that
 * photo away, optionally together with the door, and locks the handler against any further
 * triggers. Burning runs as a coroutine that plays a sound, spawns particles, shrinks and fades
 * the object over destructionDelay seconds, then destroys it. Touching photo1 sets a per-instance
 * flag, and only while that flag is set does upScore add one to the static firstPhotoScore, which
 * GetScore returns.
 */
using System.Collections;
using UnityEngine;

public class BookTriggerHandler : MonoBehaviour
{
    [Header("Ссылки на объекты")]
    public GameObject door;
    public GameObject photo1;
    public GameObject photo2;

    [Header("Настройки")]
    public bool destroyDoorAfterAnyPhoto = true;
    public bool playSound = true;
    public bool useParticleEffect = true;
    public bool useScaleFade = true;
    public float destructionDelay = 1.2f;
    [Range(0f, 1f)]
    public float soundVolume = 0.8f;
    public Vector3 particleOffset = Vector3.zero;

    [Header("Звук")]
    public AudioClip burnSound;

    [Header("Эффект частиц (опционально)")]
    public ParticleSystem burnParticlePrefab;

    private AudioSource audioSource;
    /// <summary>
    /// Set by the first matching photo. After that, OnTriggerEnter returns at once, so each
    /// instance destroys at most one photo plus the door.
    /// </summary>
    private bool isActivated = false;
    /// <summary>
    /// Marks that photo1 was the one consumed. upScore checks it, so calls made before photo1
    /// arrives, or after photo2 was used, leave the score unchanged.
    /// </summary>
    private bool isBad = false;

    /// <summary>
    /// Static, so the score carries across scene loads and is read by Result to pick the ending.
    /// </summary>
    public static int firstPhotoScore;

    private void Awake()
    {
        // The AudioSource is looked up or added only when playSound is on. With it off,
        // audioSource stays null and DestroyWithEffect skips the sound.
        if (playSound)
        {
            audioSource = GetComponent<AudioSource>();
            if (audioSource == null)
            {
                audioSource = gameObject.AddComponent<AudioSource>();
            }
            audioSource.playOnAwake = false;
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (isActivated)
        {
            return;
        }

        GameObject targetToDestroy = null;
        bool shouldIncreaseCounter = false;

        if (other.gameObject == photo1)
        {
            isBad = true;
            Debug.Log($"✨ ФОТО 1 активировано! Счётчик (первое фото): {firstPhotoScore}");
            targetToDestroy = photo1;
            shouldIncreaseCounter = true;
            isActivated = true;
        }
        else if (other.gameObject == photo2)
        {
            Debug.Log($"📷 ФОТО 2 активировано. Счётчик не меняется: {firstPhotoScore}");
            targetToDestroy = photo2;
            isActivated = true;
        }

        if (targetToDestroy != null)
        {
            // Detached before burning so the shrinking and destruction act on the photo alone, not
            // as part of whatever it was attached to.
            targetToDestroy.transform.SetParent(null);
            StartCoroutine(DestroyWithEffect(targetToDestroy));

            if (destroyDoorAfterAnyPhoto && door != null)
            {
                // Door and photo burn in parallel coroutines, each playing its own one-shot sound
                // and spawning its own particles.
                StartCoroutine(DestroyWithEffect(door));
            }

            if (shouldIncreaseCounter)
            {
                Debug.Log("🎉 Бонус за первое фото!");
            }
        }
    }

    private IEnumerator DestroyWithEffect(GameObject obj)
    {
        if (obj == null) yield break;

        if (playSound && burnSound != null && audioSource != null)
        {
            audioSource.PlayOneShot(burnSound, soundVolume);
        }

        ParticleSystem psInstance = null;
        if (useParticleEffect && burnParticlePrefab != null)
        {
            Vector3 spawnPos = obj.transform.position + particleOffset;
            psInstance = Instantiate(burnParticlePrefab, spawnPos, Quaternion.identity);
            psInstance.Play();
        }

        if (useScaleFade)
        {
            // Example: with destructionDelay 1.2 and 0.3 s frames, progress goes 0.25, 0.5, 0.75,
            // 1.0. Scale drops to 75%, 50%, 25% and zero, and alpha follows the same values. Lerp
            // clamps an overshooting last step, so both still end at zero.
            float elapsed = 0f;
            Vector3 originalScale = obj.transform.localScale;
            Renderer rend = obj.GetComponent<Renderer>();
            Material material = rend ? rend.material : null;
            Color originalColor = material ? material.color : Color.white;
            // Alpha changes only when the material has a _Color property. Otherwise only the scale
            // animates.
            bool hasAlphaMaterial = material != null && material.HasProperty("_Color");

            while (elapsed < destructionDelay)
            {
                elapsed += Time.deltaTime;
                float progress = elapsed / destructionDelay;

                obj.transform.localScale = Vector3.Lerp(originalScale, Vector3.zero, progress);

                if (hasAlphaMaterial)
                {
                    Color newColor = originalColor;
                    newColor.a = Mathf.Lerp(1f, 0f, progress);
                    material.color = newColor;
                }

                yield return null;
            }
        }
        else
        {
            // Without the scale fade, the object simply disappears after a fixed half second,
            // regardless of destructionDelay.
            yield return new WaitForSeconds(0.5f);
        }

        if (psInstance != null)
        {
            psInstance.Stop();
            // After Stop, the particle object is kept alive for its main duration plus half a
            // second so already emitted particles can finish.
            Destroy(psInstance.gameObject, psInstance.main.duration + 0.5f);
        }

        Destroy(obj);
    }

    public void upScore()
    {
        if (isBad)
        {
            firstPhotoScore += 1;
        }
    }

    public int GetScore()
    {
        return firstPhotoScore;
    }
}
