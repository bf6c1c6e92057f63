// The host's part for the island scene, which Unity's player and scene file would do: builds the
// scene in code, then reads standard input. Each line names the keys (KeyCode names, Mouse0) held
// for one second; after it the time, the player's position and the playing cut-scene are printed.
using System;
using System.Linq;
using UnityEngine;

static class Program
{
    static GameObject Box(string name, Vector3 position, Vector3 size, Transform parent = null)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent);
        go.transform.localPosition = position;
        go.AddComponent<BoxCollider>().size = size;
        return go;
    }

    /// <summary>The player: its clips run forward at 4 m/s by Forward, take what the Grab trigger
    /// grabs and kick after each KickT trigger.</summary>
    static GameObject Player()
    {
        var player = Box("Player", new Vector3(0, 4, 0), new Vector3(0.5f, 1.8f, 0.5f));
        player.GetComponent<BoxCollider>().center = new Vector3(0, 0.9f, 0);
        player.AddComponent<Rigidbody>();
        var animator = player.AddComponent<Animator>();
        animator.rootVelocity = a => Vector3.forward * a.GetFloat("Forward") * 4;
        animator.events["Grab"] = "GrabEventTakeEnter";
        for (int i = 1; i <= 4; i++)
            animator.events["KickT" + i] = "KickAnimEvent";
        var hand = new GameObject("RightHand").transform;
        hand.SetParent(player.transform);
        hand.localPosition = new Vector3(0.3f, 1.2f, 0.5f);
        player.AddComponent<DZHumanController>();
        player.AddComponent<DZUserHumanControll>();
        var gameOver = new GameObject("Game over panel");
        gameOver.SetActive(false);
        player.AddComponent<QuestItemDetect>().gameOverPanel = gameOver.transform;
        return player;
    }

    static void Main()
    {
        Host.Reset();
        Box("Island", new Vector3(0, 3, 10), new Vector3(30, 2, 40));
        var player = Player();
        var camera = new GameObject("Main Camera");
        camera.AddComponent<Camera>();
        camera.AddComponent<CameraFollowHum>().target = player.transform;
        Box("Crate", new Vector3(1.5f, 4.2f, 0.5f), new Vector3(0.4f, 0.4f, 0.4f)).AddComponent<Rigidbody>();
        string[] items = { "Key", "Case", "Boat" };
        for (int i = 0; i < 3; i++)
        {
            var item = new GameObject(items[i]);
            item.transform.position = new Vector3(0, 4, 6 + 5 * i);
            item.AddComponent<QuestItem>().name = items[i];
        }
        var manager = new GameObject("CatSceneManager").AddComponent<CatSceneManager>();
        manager.scenes = Enumerable.Range(0, 5).Select(i => CutScene(i, player.transform)).ToArray();
        new GameObject("AdsManager").AddComponent<AdsManager>();

        for (string line; (line = Console.ReadLine()) != null;)
        {
            var keys = line.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(Enum.Parse<KeyCode>).ToArray();
            Array.ForEach(keys, Host.Press);
            Host.Run(1);
            Array.ForEach(keys, Host.Release);
            int playing = Array.FindIndex(manager.scenes, s => s && s.gameObject.activeSelf);
            Console.WriteLine($"t={Time.time:F1} player={player.transform.position} cut-scene={(playing < 0 ? "none" : playing)}");
        }
    }

    /// <summary>A hidden cut-scene that hides the player for 3 s, seen by its own camera.</summary>
    static Transform CutScene(int i, Transform player)
    {
        var scene = new GameObject("Cut-scene " + i);
        var controller = scene.AddComponent<CatSceneController>();
        controller.hideObjects = new[] { player };
        controller.length = 3;
        var camera = new GameObject("Cut-scene camera");
        camera.transform.SetParent(scene.transform);
        camera.transform.position = new Vector3(10, 12, 5 * i - 10);
        camera.transform.LookAt(player.position);
        camera.AddComponent<Camera>();
        camera.AddComponent<CameraCatSceneController>();
        scene.SetActive(false);
        return scene.transform;
    }
}
