/*
 * xUnit tests that place DZHumanController characters on a ground, drive them by held keys through
 * DZUserHumanControll, by setting their Move values directly or through DZAIHumanControl toward a
 * target, and then assert on position, animator flags, ragdoll state and what a right hand holds.
 */
using UnityEngine;
using Xunit;

public class HumanControllerTests
{
    /// <summary>
    /// Only Host is reset here; each test adds its own ground.
    /// </summary>
    public HumanControllerTests() => Host.Reset();

    static DZHumanController User()
    {
        var human = Scenes.Human(Vector3.zero);
        human.gameObject.AddComponent<DZUserHumanControll>();
        return human;
    }

    [Fact]
    public void KeysWalkTurnAndJumpAfterTwoSeconds()
    {
        Scenes.Ground();
        var t = User().transform;
        Scenes.Hold(0.5f, KeyCode.Space);
        // Space held in the first 0.5 must not lift the character above 0.05, while the same key
        // after 2 more of holding W and D must lift it above 0.5.
        Assert.True(t.position.y < 0.05f);
        Scenes.Hold(1, KeyCode.W);
        Assert.True(t.position.z > 1);
        Scenes.Hold(1, KeyCode.D);
        Assert.True(t.forward.x > 0.9f);
        Scenes.Hold(0.3f, KeyCode.Space);
        Assert.True(t.position.y > 0.5f);
    }

    [Fact]
    public void KeysGrabThrowFightAndRagdoll()
    {
        Scenes.Ground();
        var human = User();
        var crate = Scenes.Body("Crate", new Vector3(0, 0.2f, 0.7f), 0.4f);
        Host.Run(0.5f);
        Scenes.Hold(0.3f, KeyCode.E);
        // The grab must parent the crate, 0.7 ahead, to the right-hand bone; the throw below must
        // unparent it and leave it moving faster than 5 along z.
        Assert.Equal(human.GetComponent<Animator>().GetBoneTransform(HumanBodyBones.RightHand), crate.transform.parent);
        Host.Run(0.5f);
        Scenes.Hold(0.3f, KeyCode.Mouse0);
        Assert.Null(crate.transform.parent);
        Assert.True(crate.velocity.z > 5);
        Scenes.Hold(0.1f, KeyCode.Tab);
        Assert.True(human.FightingMode);
        Scenes.Hold(0.1f, KeyCode.R);
        Assert.True(human.GetRagdol());
        Scenes.Hold(0.1f, KeyCode.R);
        Assert.False(human.GetRagdol());
    }

    [Fact]
    public void HangsUnderLedgeLetsGoAndClimbs()
    {
        Scenes.Ground();
        // The ledge top is at 1.5 and its near face at z 0.3.
        Scenes.Box("Ledge", new Vector3(0, 0.75f, 1.3f), new Vector3(4, 1.5f, 2));
        var human = Scenes.Human(Vector3.zero);
        var animator = human.GetComponent<Animator>();
        var body = human.GetComponent<Rigidbody>();
        Host.Run(0.5f);
        human.MoveUp = 1;
        Host.Run(0.1f);
        Assert.True(animator.GetBool("Zacep"));
        Assert.True(body.isKinematic);
        // Hanging must hold the body kinematic with its origin at -0.1, 1.6 below the ledge top.
        Assert.Equal(-0.1f, human.transform.position.y, 3);
        human.MoveUp = 0;
        human.MoveForward = -1;
        Host.Run(0.1f);
        Assert.False(body.isKinematic);
        human.MoveUp = 1;
        human.MoveForward = 0;
        Host.Run(0.1f);
        human.MoveUp = 0;
        // Back input lets go and frees the body; after grabbing again, forward input must start
        // ZacepUp, which must end and free the body again within 2.5.
        human.MoveForward = 1;
        Host.Run(0.1f);
        Assert.True(animator.GetBool("ZacepUp"));
        Assert.True(body.isKinematic);
        Host.Run(2.5f);
        Assert.False(body.isKinematic);
        Assert.False(animator.GetBool("ZacepUp"));
    }

    [Fact]
    public void WalkingLiftsOntoLowStepAndStepsOverHigherObstacle()
    {
        Scenes.Ground();
        // The step is 0.2 high and starts at z 1; the obstacle at x 5 is 0.6 high between z 1 and
        // 1.5.
        Scenes.Box("Step", new Vector3(0, 0.1f, 4), new Vector3(2, 0.2f, 6));
        Scenes.Box("Obstacle", new Vector3(5, 0.3f, 1.25f), new Vector3(2, 0.6f, 0.5f));
        var climber = Scenes.Human(Vector3.zero);
        var stepper = Scenes.Human(new Vector3(5, 0, 0));
        climber.MoveForward = stepper.MoveForward = 1;
        // Pereshag is gathered over all 60 frames, since it needs to be set on only one of them.
        bool pereshag = false;
        for (int i = 0; i < 60; i++)
        {
            Host.Frame();
            pereshag |= stepper.GetComponent<Animator>().GetBool("Pereshag");
        }
        Assert.True(climber.transform.position.z > 1.2f);
        Assert.Equal(0.2f, climber.transform.position.y, 1);
        Assert.True(pereshag);
    }

    [Theory]
    [InlineData(4, true)]
    [InlineData(3, false)]
    public void CrateFasterThanFiveRagdollsAndMovingAfterTwoSecondsGetsUp(float height, bool ragdolled)
    {
        Scenes.Ground();
        var human = Scenes.Human(Vector3.zero);
        Scenes.Body("Crate", new Vector3(0, height, 0), 0.4f);
        // A crate dropped from 4 must ragdoll the character and one from 3 must not; the ragdoll
        // must last through 1.8 despite forward input and be over by 3.
        Host.Run(0.8f);
        Assert.Equal(ragdolled, human.GetRagdol());
        human.MoveForward = 1;
        Host.Run(1);
        Assert.Equal(ragdolled, human.GetRagdol());
        Host.Run(1.2f);
        Assert.False(human.GetRagdol());
    }

    [Theory]
    [InlineData(7, true)]
    [InlineData(1, false)]
    public void LandingFasterThanTenRagdolls(float height, bool ragdolled)
    {
        Scenes.Ground();
        var human = Scenes.Human(new Vector3(0, height, 0));
        // A free fall under Physics.gravity of 9.81 from 7 ends near √(2·9.81·7) ≈ 11.7 and from 1
        // near 4.4, on either side of the ten the test is named for.
        Host.Run(2);
        Assert.Equal(ragdolled, human.GetRagdol());
    }

    [Fact]
    public void KickRagdollsTheCharacterInFront()
    {
        Scenes.Ground();
        var kicker = Scenes.Human(Vector3.zero);
        var other = Scenes.Human(new Vector3(0, 0, 0.8f));
        Host.Run(0.5f);
        kicker.MakeKick();
        Host.Run(0.2f);
        Assert.True(other.GetRagdol());
        Assert.False(kicker.GetRagdol());
    }

    static DZAIHumanControl Ai(Vector3 position, Transform target)
    {
        var ai = Scenes.Human(position).gameObject.AddComponent<DZAIHumanControl>();
        ai.targetToMove = target;
        return ai;
    }

    [Fact]
    public void AiWalksToItsTargetAndGrabsIt()
    {
        Scenes.Ground();
        var crate = Scenes.Body("Crate", new Vector3(1, 0.2f, 4), 0.4f);
        var ai = Ai(Vector3.zero, crate.transform);
        Host.Run(5);
        Assert.Equal(ai.GetComponent<Animator>().GetBoneTransform(HumanBodyBones.RightHand), crate.transform.parent);
    }

    [Fact]
    public void AiKicksThePartOfAnotherCharacter()
    {
        Scenes.Ground();
        var other = Scenes.Human(new Vector3(0, 0, 4));
        var ai = Ai(Vector3.zero, other.GetComponentsInChildren<Rigidbody>()[1].transform);
        Host.Frame();
        // The other character stands straight ahead along z, so after one frame the AI must not be
        // turning.
        Assert.Equal(0, ai.GetComponent<DZHumanController>().MoveTurn);
        Host.Run(5);
        Assert.True(other.GetRagdol());
    }

    [Fact]
    public void AiJumpsAtLowWallAndDetoursWhenStuck()
    {
        Scenes.Ground();
        Scenes.Box("Low wall", new Vector3(0, 0.5f, 1.2f), new Vector3(4, 1, 0.4f));
        Scenes.Box("High wall", new Vector3(10, 2, 1.2f), new Vector3(4, 4, 0.4f));
        var jumper = Ai(Vector3.zero, new GameObject("Beyond low wall").transform).GetComponent<DZHumanController>();
        jumper.GetComponent<DZAIHumanControl>().targetToMove.position = new Vector3(0, 0, 10);
        var stuck = Ai(new Vector3(10, 0, 0), new GameObject("Beyond high wall").transform).transform;
        stuck.GetComponent<DZAIHumanControl>().targetToMove.position = new Vector3(10, 0, 10);
        float moveUp = 0;
        for (int i = 0; i < 150; i++)
        {
            Host.Frame();
            // MoveUp is kept as its highest value over the 150 frames, since the jump at the low
            // wall may last only some of them; the character facing the high wall must end turned
            // more than 60 degrees off +z.
            moveUp = System.Math.Max(moveUp, jumper.MoveUp);
        }
        Assert.Equal(1, moveUp);
        Assert.True(stuck.forward.z < 0.5f);
    }
}
