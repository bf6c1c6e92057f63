/*
 * xUnit tests for the island: the follow camera, the quest of items and cut-scenes saved in
 * PlayerPrefs, the game-over fall, cut-scene playback with its camera, skip button and closing ad,
 * and the ad timer. Helpers build the quest world or a one-scene cut-scene setup, and ads are seen
 * through captured console output, where Advertisement.Show writes one line per ad.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class IslandTests
{
    public IslandTests() => Host.Reset();

    [Fact]
    public void CameraEasesToItsOffsetBehindTargetAndLooksAhead()
    {
        var target = new GameObject("Target").transform;
        target.position = new Vector3(1, 0, 1);
        var camera = Scenes.MainCamera(Vector3.zero).gameObject.AddComponent<CameraFollowHum>();
        camera.target = target;
        Host.Frame();
        // After one frame the camera has covered a tenth of the way from the origin to its rest at
        // the target plus (0.2, 2, -2): 0.1 × (1.2, 2, -1) = (0.12, 0.2, -0.1).
        Assert.Equal(new Vector3(0.12f, 0.2f, -0.1f), camera.transform.position);
        Host.Run(3);
        Assert.Equal(new Vector3(1.2f, 2, -1), camera.transform.position);
        // At rest it must look along (0, -1, 4), down by about 14 degrees.
        Assert.True(Vector3.Angle(camera.transform.forward, new Vector3(0, -1, 4)) < 0.01f);
    }

    /// <summary>The quest: five hidden cut-scenes, the key, case and boat 5 m apart and the player.</summary>
    static QuestItemDetect Island()
    {
        var manager = new GameObject("CatSceneManager").AddComponent<CatSceneManager>();
        manager.scenes = Enumerable.Range(0, 5).Select(i => new GameObject("Cut-scene " + i).transform).ToArray();
        foreach (var scene in manager.scenes)
            scene.gameObject.SetActive(false);
        string[] items = { "Key", "Case", "Boat" };
        for (int i = 0; i < 3; i++)
        {
            var item = new GameObject(items[i]);
            // Key, case and boat stand at z 5, 10 and 15 at height 4, and the player starts at z 0
            // at the same height.
            item.transform.position = new Vector3(0, 4, 5 + 5 * i);
            item.AddComponent<QuestItem>().name = items[i];
        }
        var player = new GameObject("Player");
        player.transform.position = new Vector3(0, 4, 0);
        var detect = player.AddComponent<QuestItemDetect>();
        detect.gameOverPanel = new GameObject("Game over").transform;
        detect.gameOverPanel.gameObject.SetActive(false);
        Host.Frame();
        return detect;
    }

    /// <summary>The cut-scenes shown so far, as their numbers.</summary>
    static string Shown() =>
        string.Concat(Enumerable.Range(0, 5).Where(i => CatSceneManager.inst.scenes[i].gameObject.activeSelf));

    static string Visit(QuestItemDetect player, string item)
    {
        player.transform.position = GameObject.FindObjectsOfType<QuestItem>().First(q => q.name == item).transform.position;
        // The player is moved onto the item and left there for 1.1 before the shown scenes are
        // read.
        Host.Run(1.1f);
        return Shown();
    }

    [Fact]
    public void QuestPlaysItsCutScenesOnceEachUntilTheBoatClearsIt()
    {
        PlayerPrefs.DeleteAll();
        var player = Island();
        // Shown joins the numbers of the active scenes, so "0" means only scene 0 shows; a first
        // start after clearing PlayerPrefs must show it.
        Assert.Equal("0", Shown());
        // After a reset scene 0 must stay hidden, so the saved progress is expected to outlive
        // Host.Reset.
        Host.Reset();
        player = Island();
        Assert.Equal("", Shown());
        // The boat does nothing at first; the case, key, case again and boat then show scenes 1 to
        // 4 in turn, each once, and the boat sets Live_Island to 1.
        Assert.Equal("", Visit(player, "Boat"));
        Assert.Equal("1", Visit(player, "Case"));
        Assert.Equal("12", Visit(player, "Key"));
        Assert.Equal("123", Visit(player, "Case"));
        Assert.Equal("1234", Visit(player, "Boat"));
        Assert.Equal(1, PlayerPrefs.GetInt("Live_Island"));
        CatSceneManager.inst.scenes[4].gameObject.SetActive(false);
        Host.Run(1.1f);
        Assert.Equal("123", Shown());
        Host.Reset();
        Island();
        Assert.Equal("0", Shown());
        // A new start after finishing must show scene 0 again with Case_opened at 0, so finishing
        // clears the saved quest.
        Assert.Equal(0, PlayerPrefs.GetInt("Case_opened"));
    }

    [Fact]
    public void FallingBelowTheIslandShowsGameOverAndStopsTime()
    {
        var player = Island();
        // Dropping to 3, below the island's height of 4, must show the game-over panel, after
        // which Time.time must not move.
        player.transform.position = new Vector3(0, 3, 0);
        Host.Frame();
        Assert.True(player.gameOverPanel.gameObject.activeSelf);
        float time = Time.time;
        Host.Run(1);
        Assert.Equal(time, Time.time);
    }

    /// <summary>The main camera and a hidden cut-scene that hides the player, with its own camera and
    /// maybe a button.</summary>
    static GameObject CutScene(GameObject player, bool button)
    {
        Scenes.MainCamera(Vector3.zero);
        var scene = new GameObject("Cut-scene");
        var controller = scene.AddComponent<CatSceneController>();
        controller.hideObjects = new[] { player.transform };
        controller.length = 2;
        var camera = new GameObject("Camera");
        camera.transform.SetParent(scene.transform);
        camera.transform.position = new Vector3(5, 5, 5);
        camera.transform.rotation = Quaternion.AngleAxis(30, Vector3.up);
        camera.AddComponent<Camera>();
        camera.AddComponent<CameraCatSceneController>();
        if (button)
            new GameObject("Skip").AddComponent<Button>().transform.SetParent(scene.transform);
        scene.SetActive(false);
        new GameObject("CatSceneManager").AddComponent<CatSceneManager>().scenes = new[] { scene.transform };
        return scene;
    }

    [Fact]
    public void CutSceneHidesPlayerMovesMainCameraThenEndsWithAnAd()
    {
        var output = Scenes.CaptureConsole();
        var player = new GameObject("Player");
        var scene = CutScene(player, false);
        var main = Camera.main;
        CatSceneManager.Play(0);
        Host.Run(0.1f);
        Assert.False(player.activeSelf);
        Assert.False(scene.GetComponentInChildren<Camera>().enabled);
        // While the scene plays, its own camera is off and the main camera takes its pose of (5,
        // 5, 5) turned 30 degrees about up.
        Assert.Equal(new Vector3(5, 5, 5), main.transform.position);
        Assert.True(Vector3.Angle(Quaternion.AngleAxis(30, Vector3.up) * Vector3.forward, main.transform.forward) < 0.01f);
        Host.Run(2);
        Assert.True(player.activeSelf);
        // The scene object must test false, as a destroyed Unity object does, once its length of 2
        // has run out.
        Assert.False(scene);
        Assert.Contains("an ad was shown", output.ToString());
    }

    [Fact]
    public void CutSceneButtonEndsItEarly()
    {
        var player = new GameObject("Player");
        var scene = CutScene(player, true);
        CatSceneManager.Play(0);
        Host.Run(0.1f);
        scene.GetComponentInChildren<Button>().onClick.Invoke();
        Host.Frame();
        Assert.True(player.activeSelf);
        Assert.False(scene);
    }

    [Fact]
    public void AdsShowFirstAfterStartThenEachIntervalCountInAll()
    {
        var output = Scenes.CaptureConsole();
        var ads = new GameObject("Ads").AddComponent<AdsManager>();
        ads.startT = 1;
        ads.intervalT = 2;
        ads.count = 2;
        // Counts the ad lines written so far: splitting on their text gives one more piece than
        // there are lines.
        int Shown() => output.ToString().Split("an ad was shown").Length - 1;
        Host.Run(0.9f);
        Assert.Equal(0, Shown());
        Host.Run(0.2f);
        Assert.Equal(1, Shown());
        Host.Run(2);
        Assert.Equal(2, Shown());
        Host.Run(10);
        // With start 1, interval 2 and count 2, ads fall at 1 and 3: none by 0.9, one by 1.1, two
        // by 3.1 and still two by 13.1.
        Assert.Equal(2, Shown());
    }
}
