using UnityEngine;

/// <summary>
/// Pushes the player up with Space while it stands on the ground.
/// </summary>
[RequireComponent(typeof(Rigidbody))]
public class Jump : MonoBehaviour
{
    public float jumpStrength = 5f;

    private Rigidbody rb;

    private void Awake()
    {
        rb = GetComponent<Rigidbody>();
    }

    private void Update()
    {
        // On the ground the body has no vertical speed.
        if (Input.GetKeyDown(KeyCode.Space) && Mathf.Abs(rb.velocity.y) < 0.01f)
        {
            rb.velocity = new Vector3(rb.velocity.x, jumpStrength, rb.velocity.z);
        }
    }
}
