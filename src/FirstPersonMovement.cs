using UnityEngine;

/// <summary>
/// Moves the player's Rigidbody with W, A, S and D in the direction it faces.
/// </summary>
[RequireComponent(typeof(Rigidbody))]
public class FirstPersonMovement : MonoBehaviour
{
    public float speed = 5f;

    private Rigidbody rb;

    private void Awake()
    {
        rb = GetComponent<Rigidbody>();
    }

    private void FixedUpdate()
    {
        float forward = (Input.GetKey(KeyCode.W) ? 1f : 0f) - (Input.GetKey(KeyCode.S) ? 1f : 0f);
        float right = (Input.GetKey(KeyCode.D) ? 1f : 0f) - (Input.GetKey(KeyCode.A) ? 1f : 0f);
        Vector3 move = (transform.forward * forward + transform.right * right) * speed;
        // Вертикальную скорость оставляем гравитации и прыжку
        rb.velocity = new Vector3(move.x, rb.velocity.y, move.z);
    }
}
