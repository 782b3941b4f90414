/*
 * Makes an object bob vertically around its starting world position and pulse its scale around its
 * starting size, both as sine waves of Time.time.
 */
using UnityEngine;

public class FloatingPulse : MonoBehaviour
{
    [Header("Настройки движения вверх-вниз")]
    public float floatAmplitude = 0.2f;
    public float floatSpeed = 1f;

    [Header("Настройки изменения размера (пульсации)")]
    public float pulseAmplitude = 0.05f;
    public float pulseSpeed = 1.5f;

    private Vector3 originalPosition;
    private Vector3 originalScale;
    private float timeOffset;

    void Start()
    {
        originalPosition = transform.position;
        originalScale = transform.localScale;
        // A random phase in 0..2π keeps several copies from moving in step. Example:
        // floatAmplitude 0.2 moves the object 0.2 above and below its start, and pulseAmplitude
        // 0.05 swings the scale between 95% and 105%.
        timeOffset = Random.Range(0f, 2f * Mathf.PI);
    }

    void Update()
    {
        // Движение вверх-вниз (используем мировые координаты, чтобы не влиять на вращение)
        float newY = Mathf.Sin((Time.time + timeOffset) * floatSpeed) * floatAmplitude;
        transform.position = originalPosition + new Vector3(0, newY, 0);

        // Плавное изменение размера (пульсация)
        float scaleFactor = 1f + Mathf.Sin((Time.time + timeOffset) * pulseSpeed) * pulseAmplitude;
        transform.localScale = originalScale * scaleFactor;
    }
}
