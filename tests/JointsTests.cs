using HeadlessPlayer;
using UnityEngine;
using Xunit;

public class JointsTests : PlayerTest
{
    // The rigger's rope keys do nothing before the hook is fired; the hook flies out with the ship's velocity and its rope
    // shortens to nothing and lengthens again; the hinge and the piston follow their keys and keep their second parts, at
    // their angle and extension, after the world is saved and loaded.
    [Fact]
    public void HookHingeAndPistonFollowTheirKeysAndKeepTheirPartsOverALoad()
    {
        NewWorldWith("Rigger");
        Run("hold U", "hold J", "frames 3", "release U", "release J");
        GrapplingHook launcher = Object.FindObjectOfType<GrapplingHook>();
        Rigidbody ship = launcher.transform.root.GetComponent<Rigidbody>();
        Assert.Null(launcher.DeployedHook);
        Run("key Y");
        Rigidbody hook = launcher.DeployedHook.GetComponent<Rigidbody>();
        Assert.Equal(launcher.EjectionVelocity, (hook.velocity - ship.velocity).magnitude, 1);
        float Rope() => (hook.position - launcher.transform.position).magnitude;
        Run("frames 50");
        Assert.InRange(Rope(), 2.9f, 3.05f);
        Run("hold U", "frames 50");
        Assert.InRange(Rope(), 1.9f, 2.05f);
        Run("frames 125", "release U", "hold J", "frames 25", "release J");
        Assert.Equal(0.5f, launcher.DeployedHook.configurableJoint.linearLimit.limit, 2);

        Run("hold O", "frames 25", "release O", "hold I", "frames 25", "release I", "frames 3");
        Hinge hinge = Object.FindObjectOfType<Hinge>();
        Piston piston = Object.FindObjectOfType<Piston>();
        float angle = hinge.Angle, extension = piston.pistonAnimator.ExtendLength;
        Assert.InRange(angle, -30f, -20f);
        Assert.InRange(extension, 0.4f, 0.5f);

        GameManager before = GameManager.Global;
        Run("key Escape", "call GameGUI GameGUI.OpenSaveMenuFromIngameMenu", "type InputFieldSaveFileName Rig", "call SelectWorldWindow SelectWorldWindow.Save",
            "frames 1", "call GameGUI GameGUI.OpenLoadMenuFromIngameMenu", "frames 1", "call Rig SaveFileIcon.Click", "call SelectWorldWindow SelectWorldWindow.Load");
        for (int i = 0; i < 200 && (GameManager.Global == before || !GameManager.Global.GameStarted); i++) Commands.Frames(1);
        Run("frames 2");
        hinge = Object.FindObjectOfType<Hinge>();
        piston = Object.FindObjectOfType<Piston>();
        Assert.NotEqual(hinge.transform.root, hinge.ConnectedHingeTip.transform.root);
        Assert.NotEqual(piston.transform.root, piston.ConnectedPistonTip.transform.root);
        Assert.Equal(angle, hinge.Angle, 0);
        Assert.Equal(extension, piston.pistonAnimator.ExtendLength, 1);
        Run("hold P", "frames 25", "release P", "hold M", "frames 40", "release M", "frames 1");
        Assert.InRange(hinge.Angle - angle, 20f, 30f);
        Assert.InRange(piston.pistonAnimator.ExtendLength, -0.05f, 0.01f);
    }
}
