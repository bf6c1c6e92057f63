using UnityEngine;
using Xunit;

public class RagdollTests
{
    public RagdollTests()
    {
        // The host is static, so state from the previous test must be cleared before building this
        // scene.
        Host.Reset();
        Scenes.Ground();
    }

    [Fact]
    public void RagdollStaysKinematicUntilSpaceThenFallsWithAnimatorOff()
    {
        var ragdoll = new GameObject("Ragdoll");
        var animator = ragdoll.AddComponent<Animator>();
        ragdoll.AddComponent<RagdollScript>();
        var bone = Scenes.Body("Bone", new Vector3(0, 2, 0), 0.3f, ragdoll.transform);
        Host.Run(0.5f);
        // After 0.5 s the bone is still at y 2, so it has not fallen under gravity before Space is
        // pressed.
        Assert.Equal(2, bone.transform.position.y);
        Scenes.Hold(0.5f, KeyCode.Space);
        Assert.False(animator.enabled);
        Assert.True(bone.transform.position.y < 1);
    }

    static StairDismount Dismount()
    {
        var dismount = new GameObject("StairDismount").AddComponent<StairDismount>();
        dismount.scoreTextTemplate = Host.Prefab("Score");
        dismount.scoreTextTemplate.AddComponent<TextMesh>();
        dismount.scoreTextTemplate.AddComponent<ScoreTextScript>();
        return dismount;
    }

    static Rigidbody Part(StairDismount dismount, Vector3 position, float fallSpeed, Transform ragdoll = null)
    {
        var part = Scenes.Body("Part", position, 0.2f, ragdoll);
        // With gravity off, the velocity set next stays at fallSpeed up to the hit; for example,
        // the part at y 0.5 falling at 6 m/s reaches the ground in about 0.07 s.
        part.useGravity = false;
        part.velocity = Vector3.down * fallSpeed;
        part.gameObject.AddComponent<RagdollPartScript>().mainScript = dismount;
        return part;
    }

    [Fact]
    public void PartHittingFasterThanFourScoresAndShowsTheScoreAboveIt()
    {
        var dismount = Dismount();
        var part = Part(dismount, new Vector3(0, 0.5f, 0), 6);
        // The one-second bound ends the loop even if no score ever arrives.
        while (dismount.score == 0 && Time.time < 1)
            Host.Frame();
        Assert.Equal(600, dismount.score);
        var text = Object.FindObjectOfType<TextMesh>();
        Assert.Equal("600", text.text);
        Assert.Equal(part.transform.position + Vector3.up, text.transform.position);
    }

    [Fact]
    public void SlowHitOrHitInsideTheSameRagdollScoresNothing()
    {
        var dismount = Dismount();
        Part(dismount, new Vector3(0, 0.5f, 0), 3);
        var ragdoll = new GameObject("Ragdoll").transform;
        Part(dismount, new Vector3(5, 50, 0), 6, ragdoll);
        // The kinematic part sits 0.3 below the falling one in the same ragdoll, and at 6 m/s it
        // is hit well before the 0.3 s run ends, far above the ground.
        Part(dismount, new Vector3(5, 49.7f, 0), 0, ragdoll).isKinematic = true;
        Host.Run(0.3f);
        Assert.Equal(0, dismount.score);
    }

    [Fact]
    public void ScoreTextRisesFadesAndGoes()
    {
        var text = new GameObject("Score");
        var mesh = text.AddComponent<TextMesh>();
        text.AddComponent<ScoreTextScript>();
        Host.Run(0.5f);
        Assert.Equal(0.5f, text.transform.position.y, 1);
        Assert.Equal(0.5f, mesh.color.a, 1);
        Host.Run(0.6f);
        // A destroyed Unity object compares false, so this checks the text is gone by 1.1 s.
        Assert.False(text);
    }

    [Fact]
    public void RagdollHelperBonesFallThenCharacterStandsWhereHipsLie()
    {
        var character = new GameObject("Character");
        var hips = Scenes.Body("Hips", new Vector3(0, 1, 0), 0.3f, character.transform);
        var helper = character.AddComponent<RagdollHelper>();
        Host.Run(0.5f);
        Assert.Equal(1, hips.transform.position.y);
        helper.ragdolled = true;
        hips.velocity = new Vector3(2, 0, 0);
        Host.Run(1);
        Assert.True(hips.transform.position.y < 0.2f);
        float x = hips.transform.position.x;
        helper.ragdolled = false;
        Assert.Equal(x, character.transform.position.x, 3);
        Assert.Equal(new Vector3(0, 1, 0), hips.transform.localPosition);
        Assert.True(hips.isKinematic);
    }
}
