using UnityEngine;

// The engine stand-in is static: one test at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Builds the tests' small scenes in code, as a scene file would.</summary>
static class Scenes
{
    public static GameObject Box(string name, Vector3 position, Vector3 size, Transform parent = null)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent);
        go.transform.localPosition = position;
        go.AddComponent<BoxCollider>().size = size;
        return go;
    }

    /// <summary>A 40 by 40 ground whose top is at y 0.</summary>
    public static GameObject Ground() => Box("Ground", new Vector3(0, -1, 0), new Vector3(40, 2, 40));

    public static Rigidbody Body(string name, Vector3 position, float size, Transform parent = null) =>
        Box(name, position, new Vector3(size, size, size), parent).AddComponent<Rigidbody>();

    /// <summary>An Animator whose clips run forward at 4 m/s by the speed parameter and whose
    /// events follow the triggers named in pairs (trigger prefix, message).</summary>
    public static Animator Animated(GameObject go, string speed, params string[] events)
    {
        var animator = go.AddComponent<Animator>();
        animator.rootVelocity = a => Vector3.forward * a.GetFloat(speed) * 4;
        for (int i = 0; i < events.Length; i += 2)
            animator.events[events[i]] = events[i + 1];
        return animator;
    }

    /// <summary>A DZHumanController character, facing +z, whose clips grab and kick.</summary>
    public static DZHumanController Human(Vector3 position)
    {
        var go = Character("Human", position);
        go.AddComponent<Rigidbody>();
        Animated(go, "Forward", "Grab", "GrabEventTakeEnter", "KickT1", "KickAnimEvent", "KickT2", "KickAnimEvent",
            "KickT3", "KickAnimEvent", "KickT4", "KickAnimEvent");
        return go.AddComponent<DZHumanController>();
    }

    /// <summary>A character for DZHumContr, facing +z, whose standing jump clip calls JumpAction.</summary>
    public static GameObject Hum(Vector3 position)
    {
        var go = Character("Hum", position);
        Animated(go, "MoveForward", "Jump", "JumpAction");
        return go;
    }

    /// <summary>A box 1.8 high with a right hand and a hips bone, whose layer 8 DZHumContr's rays
    /// (layer mask 1) pass through.</summary>
    static GameObject Character(string name, Vector3 position)
    {
        var go = Box(name, position, new Vector3(0.5f, 1.8f, 0.5f));
        go.GetComponent<BoxCollider>().center = new Vector3(0, 0.9f, 0);
        Body("Hips", new Vector3(0, 1, 0), 0.3f, go.transform).gameObject.layer = 8;
        var hand = new GameObject("RightHand").transform;
        hand.SetParent(go.transform);
        hand.localPosition = new Vector3(0.3f, 1.2f, 0.5f);
        return go;
    }

    public static Camera MainCamera(Vector3 position)
    {
        var go = new GameObject("Main Camera");
        go.transform.position = position;
        return go.AddComponent<Camera>();
    }

    /// <summary>From now on the console's output, where the ad stand-in writes, goes here.</summary>
    public static System.IO.StringWriter CaptureConsole()
    {
        var output = new System.IO.StringWriter();
        System.Console.SetOut(output);
        return output;
    }

    /// <summary>Holds the keys for the given time, then lets them go.</summary>
    public static void Hold(float seconds, params KeyCode[] keys)
    {
        foreach (var k in keys)
            Host.Press(k);
        Host.Run(seconds);
        foreach (var k in keys)
            Host.Release(k);
        Host.Frame();
    }
}
