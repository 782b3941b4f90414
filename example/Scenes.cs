/*
 * Fills the engine's build list with one builder per scene: a menu at index 0, Levels level scenes
 * that all run Level, a result scene and two end scenes. Level builds a whole level: a player with
 * camera, hand and hold point; two photos and nine numbered items that share that hold point and
 * one blank sound; a book trigger tied to a door and the photos; an item manager with anchors and
 * clue sets; and a rune trigger with hidden squid, a vignette and a dead screen. Engine.Load runs
 * a builder with waking held back, so every field set here is in place before any Awake.
 */
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// The game's build list and what each scene holds, as the build settings and the scene files would.
/// Blank placeholders stand for art and sound.
/// </summary>
public static class Scenes
{
    // Result wants a score above 3: one point a level for photo 1 and the right object.
    public const int Levels = 4;

    public static void Register()
    {
        // Clearing first keeps a second call from adding duplicates. Indices follow the order of
        // adding: with Levels at 4, MainMenu is 0, the levels are 1 to 4, Result is 5, end1 is 6
        // and end2 is 7.
        Engine.BuildList.Clear();
        Engine.BuildList.Add(("MainMenu", () => new GameObject("Menu").AddComponent<StartScene>()));
        // Only the first level is named "SampleScene"; i = 2 gives "Level2", and so on up to
        // "Level4".
        for (int i = 1; i <= Levels; i++)
            Engine.BuildList.Add((i == 1 ? "SampleScene" : "Level" + i, Level));
        // The Result object gets only its "book" field, set to a handler on a separate Book
        // object.
        Engine.BuildList.Add(("Result", () => Set(new GameObject("Result").AddComponent<Result>(), ("book", new GameObject("Book").AddComponent<BookTriggerHandler>()))));
        Engine.BuildList.Add(("end1", () => new GameObject("End").AddComponent<EndScene>()));
        Engine.BuildList.Add(("end2", () => new GameObject("End").AddComponent<EndScene>()));
    }

    // Every level in the build list is built by this.
    private static void Level()
    {
        // One blank clip serves every pickup, the book, the manager and the rune in this level.
        AudioClip sound = new AudioClip();

        // At (0, 1, 0) with height 2, the player's box rests on y = 0.
        GameObject player = Box("Player", new Vector3(0, 1, 0), new Vector3(1, 2, 1));
        player.tag = "Player";
        player.AddComponent<Rigidbody>();
        player.AddComponent<FirstPersonMovement>();
        player.AddComponent<Jump>();
        // The camera sits 0.6 above the player's centre; Play.Look turns the player for yaw and
        // the camera for pitch, so the hand and hold point under it follow both.
        GameObject camera = Child("Main Camera", player, new Vector3(0, 0.6f, 0));
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        GameObject hand = Child("Hand", camera, Vector3.zero);
        Transform holdPoint = Child("HoldPoint", hand, new Vector3(0.4f, -0.3f, 0.8f)).transform;

        GameObject Pickup(string name, float x, float z)
        {
            GameObject o = Box(name, new Vector3(x, 0.15f, z), new Vector3(0.3f, 0.3f, 0.3f));
            o.AddComponent<Rigidbody>();
            PickupObject pickup = o.AddComponent<PickupObject>();
            pickup.holdPoint = holdPoint;
            pickup.audioSource = o.AddComponent<AudioSource>();
            pickup.pickupSound = sound;
            // Each pickup carries an inactive "Line" child 0.3 above it.
            Child("Line", o, new Vector3(0, 0.3f, 0)).SetActive(false);
            return o;
        }
        GameObject photo1 = Pickup("Photo1", 3, 3);
        GameObject photo2 = Pickup("Photo2", 4, 3);
        // Items sit in a row at z = -4 with x = id - 4, so Item0 is at x -4 and Item8 at x 4; each
        // IDItem's ID equals the number in its name, which the start uses to pick "Item" + id.
        for (int id = 0; id < 9; id++)
            Pickup("Item" + id, id - 4, -4).AddComponent<IDItem>().ID = id;

        GameObject bookObject = Box("Book", new Vector3(-6, 1, 4), new Vector3(1, 1, 1));
        bookObject.GetComponent<Collider>().isTrigger = true;
        BookTriggerHandler book = bookObject.AddComponent<BookTriggerHandler>();
        // The door is a separate box at (-6, 1, 8); the start checks whether Find still gives it.
        book.door = Box("Door", new Vector3(-6, 1, 8), new Vector3(2, 2, 0.2f));
        book.photo1 = photo1;
        book.photo2 = photo2;
        book.burnSound = sound;
        // The particle object is marked as a prefab, so it stays out of the scene and only copies
        // made from it take part.
        book.burnParticlePrefab = Engine.Prefab(new GameObject("BurnParticles")).AddComponent<ParticleSystem>();

        ItemManager manager = new GameObject("ItemManager").AddComponent<ItemManager>();
        manager.typeSound = sound;
        manager.OnAllRevealed = new UnityEvent();
        manager.anchorPoints = new Transform[3];
        for (int k = 0; k < 3; k++)
        {
            manager.anchorPoints[k] = new GameObject("Anchor" + k).transform;
            // The three anchors sit at x -1.5, 0 and 1.5, at height 2 and z 12.
            manager.anchorPoints[k].position = new Vector3(k * 1.5f - 1.5f, 2, 12);
        }
        manager.allItems = new ItemData[9];
        for (int id = 0; id < 9; id++)
            manager.allItems[id] = new ItemData { id = id, prefab1 = Clue(id, 0), prefab2 = Clue(id, 1), prefab3 = Clue(id, 2) };
        Set(manager, ("audioSource", manager.gameObject.AddComponent<AudioSource>()));

        GameObject rune = Box("Rune", new Vector3(0, 1, 10), new Vector3(2, 2, 2));
        rune.GetComponent<Collider>().isTrigger = true;
        GameObject[] squid = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            // The squid stand at x -2, 0 and 2 at z 13 and start inactive; Find skips inactive
            // objects, so the start's count of found squid shows how many were switched on.
            squid[i] = Box("Squid" + i, new Vector3(i * 2 - 2, 1, 13), new Vector3(1, 2, 1));
            squid[i].SetActive(false);
        }
        UIDamageVignette vignette = new GameObject("Vignette").AddComponent<UIDamageVignette>();
        vignette.vignetteImage = vignette.gameObject.AddComponent<Image>();
        // Alpha 0 makes the red vignette start invisible.
        vignette.vignetteImage.color = new Color(1, 0, 0, 0);
        GameObject screen = new GameObject("DeadScreen");
        screen.AddComponent<Image>().color = new Color(0, 0, 0);
        runeScript script = rune.AddComponent<runeScript>();
        script.OnAllRevealed = new UnityEvent();
        script.EndScene = new UnityEvent();
        // Each name must match a field of runeScript exactly as spelled, "vignete" and "Player"
        // included; an unknown name makes GetField give null and SetValue then throws.
        Set(script, ("score", book), ("manager", manager), ("hand", hand.transform), ("squid", squid), ("delayBetweenNextSquid", 1f),
            ("Player", player), ("audioSource", rune.AddComponent<AudioSource>()), ("typeSound", sound), ("vignete", vignette),
            ("deadScreen", screen.AddComponent<FadeInOutImage>()));
    }

    // A clue prefab: a coloured shape that floats. The third of each set has a "_BaseColor" material.
    private static GameObject Clue(int id, int k)
    {
        GameObject o = Engine.Prefab(new GameObject($"Clue{id}_{k}"));
        o.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
        // The colour runs with id: id 0 gives (0, 1, 0.5), id 4 gives (0.5, 0.5, 0.5), id 8 gives
        // (1, 0, 0.5).
        o.AddComponent<Renderer>().sharedMaterials = new[] { Paint(k == 2 ? "_BaseColor" : "_Color", new Color(id / 8f, 1 - id / 8f, 0.5f)) };
        o.AddComponent<FloatingPulse>();
        return o;
    }

    // A blank placeholder shape with a collider around it.
    private static GameObject Box(string name, Vector3 position, Vector3 size)
    {
        GameObject o = new GameObject(name);
        o.transform.position = position;
        o.transform.localScale = size;
        // Callers that need a trigger get this collider back through GetComponent and set
        // isTrigger on it.
        o.AddComponent<Collider>();
        o.AddComponent<Renderer>().sharedMaterials = new[] { Paint("_Color", Color.white) };
        return o;
    }

    private static GameObject Child(string name, GameObject parent, Vector3 localPosition)
    {
        GameObject o = new GameObject(name);
        // With false the parent's position is not folded in, and the next line sets the offset
        // from the parent outright.
        o.transform.SetParent(parent.transform, false);
        o.transform.localPosition = localPosition;
        return o;
    }

    private static Material Paint(string property, Color color)
    {
        Material m = new Material();
        m.SetColor(property, color);
        return m;
    }

    // Sets serialized fields by name, private ones too, as the engine's scene loader does.
    private static void Set(object target, params (string field, object value)[] fields)
    {
        foreach (var (field, value) in fields)
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
    }
}
