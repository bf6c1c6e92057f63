/*
 * xUnit tests that build small scenes of ground, boxes and characters, set the input values of
 * DZHumContr or DZCharController, alone or driven by DZHumUser and DZHumAI, run the scene through
 * Host and then assert on position, facing and animator flags. Most tests first run 1.5 so each
 * character settles before any input is set.
 */
using UnityEngine;
using Xunit;

public class HumContrTests
{
    /// <summary>
    /// xUnit builds a new instance for every test, so each test starts from a reset Host with a
    /// ground and a main camera at (0, 2, -3).
    /// </summary>
    public HumContrTests()
    {
        Host.Reset();
        Scenes.Ground();
        Scenes.MainCamera(new Vector3(0, 2, -3));
    }

    static DZHumContr Hum(Vector3 position) => Scenes.Hum(position).AddComponent<DZHumContr>();

    [Fact]
    public void EasedInputWalksAndTurnsOnTheGround()
    {
        var hum = Hum(Vector3.zero);
        var facingRight = Hum(new Vector3(5, 0, 0));
        facingRight.transform.forward = Vector3.right;
        Host.Run(1.5f);
        // Turning the component off and on again must not add a second RagdollHelper, which the
        // next assertion checks.
        hum.enabled = false;
        hum.enabled = true;
        Assert.Single(hum.GetComponentsInChildren<RagdollHelper>());
        hum.moveForward = facingRight.moveForward = 1;
        // The first 0.04 may move the character only 0.001 to 0.02 along z, so walking must ease
        // in rather than start at full pace.
        Host.Run(0.04f);
        Assert.InRange(hum.transform.position.z, 0.001f, 0.02f);
        Host.Run(1);
        Assert.True(hum.transform.position.z > 3);
        Assert.True(facingRight.transform.position.x > 8);
        hum.moveForward = 0;
        hum.moveTurn = 1;
        Host.Run(1);
        // forward.x above 0.9 puts the facing within about 26 degrees of +x, so a positive
        // moveTurn must turn right.
        Assert.True(hum.transform.forward.x > 0.9f);
    }

    [Theory]
    [InlineData(2, "AirToLand", "AirToRoll")]
    [InlineData(8, "AirToRoll", "AirToLand")]
    public void WalksOffPlatformFallsAndLands(float height, string landing, string other)
    {
        // The platform spans z from -9.5 to 0.5 with its top at height, so a character starting at
        // z 0 is 0.5 from the edge it walks off.
        Scenes.Box("Platform", new Vector3(0, height / 2, -4.5f), new Vector3(2, height, 10));
        var hum = Hum(new Vector3(0, height, 0));
        var animator = hum.GetComponent<Animator>();
        Host.Run(1.5f);
        // Clears any AirToLand set while settling onto the platform, so the checks below see only
        // the landing after the fall.
        animator.ResetTrigger("AirToLand");
        hum.moveForward = 1;
        Host.Run(0.3f);
        Assert.True(hum.transform.position.y < height);
        Host.Run(1.5f);
        Assert.Equal(0, hum.transform.position.y, 2);
        Assert.True(animator.GetBool(landing));
        Assert.False(animator.GetBool(other));
    }

    [Fact]
    public void StepAheadStartsJumpStupenkaAndWallSlidesAlong()
    {
        Scenes.Box("Step", new Vector3(0, 0.3f, 1), new Vector3(2, 0.6f, 1));
        Scenes.Box("Wall", new Vector3(5, 1, 1.5f), new Vector3(4, 2, 1));
        var stepper = Hum(Vector3.zero);
        var slider = Hum(new Vector3(4, 0, 0));
        Host.Run(1.5f);
        slider.moveTurn = 1;
        Host.Run(0.5f);
        slider.moveTurn = 0;
        stepper.moveForward = slider.moveForward = 1;
        Host.Run(0.8f);
        Assert.True(stepper.GetComponent<Animator>().GetBool("JumpStupenka"));
        // The slider, turned right before walking, must stay short of the wall's near face at z 1
        // and pass x 5.5, so it slides along the wall, which covers x 3 to 7.
        Assert.True(slider.transform.position.z < 1);
        Assert.True(slider.transform.position.x > 5.5f);
    }

    [Fact]
    public void FallingPastLedgeHangsForwardPullsUpBackLetsGo()
    {
        var climber = Hanging(0);
        var dropper = Hanging(5);
        Assert.True(climber.GetBool("Zaceplenie"));
        // The ledge top is at 3, so hanging at 1.4 puts the character's origin 1.6 below it.
        Assert.Equal(1.4f, climber.transform.position.y, 2);
        climber.GetComponent<DZHumContr>().moveForward = 1;
        dropper.GetComponent<DZHumContr>().moveForward = -1;
        Host.Run(0.1f);
        Assert.True(climber.GetBool("Podtiagivanie"));
        Assert.True(dropper.GetBool("Otceplenie"));
        Host.Run(0.5f);
        Assert.True(dropper.transform.position.y < 1);
    }

    /// <summary>A character on a support at 2.5 before a ledge 3 high; the support goes and it falls.</summary>
    static Animator Hanging(float x)
    {
        // The ledge's near face is at z 0.3 and the support's top at 2.5; the calls use x 0 and 5,
        // so the two ledges, each 2 wide, stay apart.
        Scenes.Box("Ledge", new Vector3(x, 1.5f, 1.3f), new Vector3(2, 3, 2));
        var support = Scenes.Box("Support", new Vector3(x, 2.4f, 0), new Vector3(0.4f, 0.2f, 0.4f));
        var hum = Hum(new Vector3(x, 2.5f, 0));
        Host.Run(1.5f);
        Object.Destroy(support);
        Host.Run(0.5f);
        return hum.GetComponent<Animator>();
    }

    [Fact]
    public void UserKeysJumpKickAndRagdoll()
    {
        var hum = Hum(Vector3.zero);
        hum.gameObject.AddComponent<DZHumUser>();
        var animator = hum.GetComponent<Animator>();
        // The first Rigidbody among the children is taken as the hips; R must turn its isKinematic
        // off and then back on.
        var hips = hum.GetComponentsInChildren<Rigidbody>()[0];
        Host.Run(1.5f);
        Scenes.Hold(0.1f, KeyCode.Space);
        Assert.True(hum.transform.position.y > 0.2f);
        Host.Run(1);
        Scenes.Hold(0.1f, KeyCode.Mouse0);
        Scenes.Hold(0.1f, KeyCode.Mouse1);
        Assert.True(animator.GetBool("KickByHand"));
        Assert.True(animator.GetBool("KickByLeg"));
        Host.Press(KeyCode.W);
        Host.Run(0.5f);
        Assert.True(hum.transform.position.z > 1);
        Scenes.Hold(0.1f, KeyCode.Space);
        Assert.True(animator.GetBool("JumpRun"));
        Host.Release(KeyCode.W);
        Scenes.Hold(0.1f, KeyCode.R);
        Assert.False(hips.isKinematic);
        Scenes.Hold(0.1f, KeyCode.R);
        Assert.True(hips.isKinematic);
    }

    [Fact]
    public void AiWalksToUserAtHalfPaceWithinFiveAndStopsBeside()
    {
        var user = Hum(new Vector3(0, 0, 12));
        user.gameObject.AddComponent<DZHumUser>();
        var ai = Hum(Vector3.zero);
        ai.gameObject.AddComponent<DZHumAI>();
        Host.Run(2);
        Assert.Equal(1, ai.moveForward);
        float nearPace = 0;
        // Over 400 frames nearPace keeps the last non-zero moveForward seen within 4.5 of the
        // user; it must be 0.5, and the AI must end stopped within 1.5 of the user.
        for (int i = 0; i < 400; i++)
        {
            Host.Frame();
            float distance = Vector3.Distance(ai.transform.position, user.transform.position);
            if (distance < 4.5f && ai.moveForward > 0)
                nearPace = ai.moveForward;
        }
        Assert.Equal(0.5f, nearPace);
        Assert.Equal(0, ai.moveForward);
        Assert.True(Vector3.Distance(ai.transform.position, user.transform.position) < 1.5f);
    }

    [Fact]
    public void AiAnimatorStepsLessOftenFartherFromCamera()
    {
        Hum(new Vector3(0, 0, 10)).gameObject.AddComponent<DZHumUser>();
        var steps = new int[2];
        for (int i = 0; i < 2; i++)
        {
            // A for loop shares one i across all passes, so each lambda captures its own copy k
            // and counts into its own slot.
            int k = i;
            var ai = Hum(new Vector3(i * 100, 0, 0));
            ai.gameObject.AddComponent<DZHumAI>();
            // Each call to rootVelocity counts as one animator step; the AI at x 100 must step
            // less than a tenth as often as the one at x 0, near the camera.
            ai.GetComponent<Animator>().rootVelocity = a => { steps[k]++; return Vector3.zero; };
        }
        Host.Run(4);
        Assert.True(steps[0] > 10 * steps[1]);
    }

    /// <summary>A DZCharController whose feet stand at footHeight and footHeight + lift.</summary>
    static DZCharController Walker(float x, float footHeight, float lift)
    {
        var go = new GameObject("Walker");
        go.transform.position = new Vector3(x, 0, 0);
        go.AddComponent<Rigidbody>();
        Scenes.Animated(go, "Forward");
        for (int i = 0; i < 2; i++)
        {
            var foot = new GameObject("Foot");
            foot.transform.SetParent(go.transform);
            // Foot i sits 0.1·i to the side at footHeight + lift·i: with lift 0.3 the second foot
            // is 0.3 above the first, and with footHeight -0.2 both start sunk.
            foot.transform.localPosition = new Vector3(0.1f * i, footHeight + lift * i, 0);
            foot.AddComponent<FootPlacementData>();
        }
        return go.AddComponent<DZCharController>();
    }

    [Fact]
    public void BothFeetOnGroundHoldItAndRootMotionMovesIt()
    {
        var walker = Walker(0, 0, 0);
        Host.Run(1);
        Assert.Equal(0, walker.transform.position.y, 2);
        walker.GetComponent<Animator>().SetFloat("Forward", 1);
        Host.Run(1);
        Assert.Equal(4, walker.transform.position.z, 1);
        Assert.Equal(0, walker.transform.position.y, 2);
    }

    [Fact]
    public void FootInTheAirFallsAndSunkFeetRise()
    {
        var oneFootUp = Walker(0, 0, 0.3f);
        var sunk = Walker(2, -0.2f, 0);
        Host.Run(0.5f);
        // With one foot 0.3 up the walker must drop below -0.2 within 0.5, and with both feet at
        // -0.2 it must rise above 0.02.
        Assert.True(oneFootUp.transform.position.y < -0.2f);
        Assert.True(sunk.transform.position.y > 0.02f);
    }
}
