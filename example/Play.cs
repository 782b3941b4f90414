using UnityEngine;

/// <summary>
/// The player's part on the host: frames, keys and the mouse's look.
/// </summary>
public static class Play
{
    public static Transform Player => GameObject.Find("Player").transform;

    public static void Wait(float seconds)
    {
        for (float t = 0f; t < seconds && Engine.Running; t += Time.deltaTime)
            Engine.Frame();
    }

    public static void Press(KeyCode key)
    {
        Input.SetKey(key, true);
        Engine.Frame();
        Input.SetKey(key, false);
    }

    // The mouse: turns the player toward a point and tilts the camera onto it.
    public static void Look(Vector3 point)
    {
        Transform camera = Camera.main.transform;
        Vector3 d = point - camera.position;
        Player.rotation = Quaternion.Euler(0, System.MathF.Atan2(d.x, d.z) / Mathf.Deg2Rad, 0);
        camera.localRotation = Quaternion.Euler(-System.MathF.Atan2(d.y, System.MathF.Sqrt(d.x * d.x + d.z * d.z)) / Mathf.Deg2Rad, 0, 0);
    }

    // Holds W toward a point until the player stands within reach of it, or stops moving.
    public static void WalkTo(Vector3 point, float reach = 0.2f)
    {
        Transform player = Player;
        Look(point);
        Input.SetKey(KeyCode.W, true);
        for (Vector3 last = Vector3.zero; Reach(player, point) > reach && (player.position - last).sqrMagnitude > 0f;)
        {
            last = player.position;
            Engine.Frame();
        }
        Input.SetKey(KeyCode.W, false);
        Engine.Frame();
    }

    // Walks up to an object, looks at it and presses E.
    public static void Take(GameObject target)
    {
        WalkTo(target.transform.position, 1.5f);
        Look(target.transform.position);
        Press(KeyCode.E);
    }

    private static float Reach(Transform player, Vector3 point)
    {
        Vector3 d = point - player.position;
        return System.MathF.Sqrt(d.x * d.x + d.z * d.z);
    }
}
