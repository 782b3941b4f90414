/*
 * Lets the player pick up this physics object by pressing a key while it sits at the screen
 * centre, and drop it by pressing again from anywhere. While the object is looked at and not held,
 * a child named Line is shown as a highlight. Picking up parents the object to holdPoint, makes it
 * kinematic, gravity-free and a trigger, moves its hierarchy to layer 6, and glides it onto the
 * hold point; releasing undoes each of these. Pickup refuses while holdPoint already has a child,
 * so one object is held at a time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PickupObject : MonoBehaviour
{
    [Header("Настройки поднятия")]
    [Tooltip("Клавиша для поднятия/отпускания")]
    public KeyCode pickupKey = KeyCode.E;

    [Tooltip("Пустышка (дочерний объект камеры), куда будет помещён предмет")]
    public Transform holdPoint;

    [Tooltip("Скорость плавного перемещения к позиции удержания")]
    public float lerpSpeed = 5f;
    [Range(0f, 1f)]
    public float volume = 0.7f;

    private bool isPickedUp = false;
    private Rigidbody rb;
    private Coroutine smoothCoroutine;
    private Collider colliderBox;
    public AudioSource audioSource;
    public AudioClip pickupSound;
    private Transform child;
    void Start()
    {
        // The highlight child is looked up by name once.
        child=transform.Find("Line");
        rb = GetComponent<Rigidbody>();
        colliderBox=GetComponent<Collider>();
        if (rb == null)
        {
            Debug.LogError("PickupObject: на объекте отсутствует Rigidbody!", this);
        }
    }

    void Update()
    {
        bool lookingAtMe = IsLookingAtMe();
                 
            if (lookingAtMe)
            {
                if (!isPickedUp)
                {
                    child.gameObject.SetActive(true);
                }
                else
                {
                    child.gameObject.SetActive(false);
                }
                if (Input.GetKeyDown(pickupKey))
                {
                    TogglePickup();
                }
            }
            else
            {
                // Looking away still lets the key drop a held object. The early return skips
                // hiding Line for that frame.
                if (Input.GetKeyDown(pickupKey))
                {
                    if (isPickedUp)
                    {
                        TogglePickup();
                        return;
                    }
                }

                Transform child = transform.Find("Line");
                if (child != null)
                {
                    child.gameObject.SetActive(false);
                }
            }
    }

    /// <summary>
    /// Проверяет, смотрит ли игрок прямо на этот объект
    /// </summary>
    /// <returns>true, если объект в центре экрана</returns>
    private bool IsLookingAtMe()
    {
        Camera cam = Camera.main;
        if (cam == null)
        {
            return false;
        }

        // Viewport (0.5, 0.5) is the screen centre. The ray has no length limit, and the nearest
        // collider hit must be on this object itself, not on a child.
        Ray ray = cam.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0));

        RaycastHit hit;
        if (Physics.Raycast(ray, out hit))
        {
            return hit.collider.gameObject == this.gameObject;
        }

        return false;
    }

    private void TogglePickup()
    {
        if (isPickedUp)
        {
            Release();
        }
        else
        {
            Pickup();
        }
    }

    private void Pickup()
    {
        // Checked before anything changes, so a refused pickup leaves the object exactly as it
        // was.
        if(holdPoint != null && holdPoint.childCount>0)
        {
            Debug.LogWarning("Нельзя поднять предмет - в руке уже что-то есть!");
            return;
        }
        if (holdPoint == null)
        {
            Debug.LogError("PickupObject: holdPoint не назначен!", this);
            return;
        }
        audioSource.PlayOneShot(pickupSound, volume);
        isPickedUp = true;

        // Layer 6 is applied to the whole hierarchy while held, and layer 0 on release. Making the
        // collider a trigger stops the held object from physically colliding with the scene.
        SetLayerRecursively(this.gameObject,6);
        colliderBox.isTrigger=true;
        if (rb != null)
        {
            rb.isKinematic = true;
            rb.useGravity = false;
        }

        // Parenting keeps the current world pose, so SmoothToZero then pulls the local position
        // and rotation toward the hold point's origin.
        transform.SetParent(holdPoint);

        if (smoothCoroutine != null) StopCoroutine(smoothCoroutine);
        smoothCoroutine = StartCoroutine(SmoothToZero());
    }

    private void Release()
    {
        // Stopping the glide and clearing its handle means a later Pickup starts a fresh one.
        if (smoothCoroutine != null)
        {
            StopCoroutine(smoothCoroutine);
            smoothCoroutine = null;
        }

        transform.SetParent(null);

        SetLayerRecursively(this.gameObject, 0);
         
        colliderBox.isTrigger=false;
        if (rb != null)
        {
            rb.isKinematic = false;
            rb.useGravity = true;
        }

        isPickedUp = false;
    }

    private IEnumerator SmoothToZero()
    {
        // Each frame closes the fraction Time.deltaTime * lerpSpeed of the remaining gap, an
        // easing curve: at 60 fps and lerpSpeed 5 that is about 8% per frame. The loop ends within
        // about 0.03 units (squared distance 0.001) and 0.1 degrees, or once the object is
        // unparented, and then snaps exactly into place.
        while (transform.parent != null &&
               (transform.localPosition.sqrMagnitude > 0.001f ||
                Quaternion.Angle(transform.localRotation, Quaternion.identity) > 0.1f))
        {
            transform.localPosition = Vector3.Lerp(transform.localPosition, Vector3.zero, Time.deltaTime * lerpSpeed);
            transform.localRotation = Quaternion.Slerp(transform.localRotation, Quaternion.identity, Time.deltaTime * lerpSpeed);
            yield return null;
        }

        if (transform.parent != null)
        {
            transform.localPosition = Vector3.zero;
            transform.localRotation = Quaternion.identity;
        }
    }

    private void SetLayerRecursively(GameObject obj, int newLayer)
    {
        obj.layer = newLayer;
        foreach (Transform child in obj.transform)
        {
            SetLayerRecursively(child.gameObject, newLayer);
        }
    }
}
