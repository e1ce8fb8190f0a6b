using System;
using System.Linq;
using HeadlessPlayer;
using UnityEngine;
using Xunit;

public class MiningTests : PlayerTest
{
    static ShipCore Ship => ShipSwitcher.Global.ActiveShipCore;
    static Rigidbody Body => Ship.GetComponent<Rigidbody>();
    static string held = "";

    static void Hold(string key)
    {
        if (held == key) return;
        if (held != "") Run("release " + held);
        if (key != "") Run("hold " + key);
        held = key;
    }

    // One frame of turning `from` toward `dir`: hold the key until the stabilizer's run-out covers the rest; true when it faces it at rest.
    static bool Turn(Transform from, Vector3 dir, string also = "")
    {
        float a = Utility.AngleBetweenVector3(from.forward, dir), w = Body.angularVelocity.y, aw = Mathf.Abs(w);
        bool coast = Mathf.Abs(a) < 1f || (Mathf.Sign(a) == Mathf.Sign(w) && (20 * aw + 13 * aw * aw >= Mathf.Abs(a) || aw > 2));
        Hold(coast ? also : a > 0 ? "D" : "A");
        Run("frames 1");
        if (Time.frameCount < 260) Console.WriteLine($"T a {a} w {w} held {held} f {Ship.GetComponentInChildren<ReactionWheel>().CurrentFactor}");
        return Mathf.Abs(a) < 1f && aw < 0.01f;
    }

    // Point-and-burn: thrust toward the wanted relative velocity (closing at up to 6 u/s, 0 at `stop`), then face the target.
    static void FlyTo(Transform from, Rigidbody target, float stop)
    {
        for (int n = 0; n < 3000; n++)
        {
            Vector3 to = target.position - from.position, rel = Body.velocity - target.velocity;
            float d = to.magnitude - stop;
            Vector3 dv = to.normalized * Mathf.Min(6f, Mathf.Sqrt(Mathf.Max(0, d))) - rel;
            if (n % 50 == 0) Console.WriteLine($"f {Time.frameCount} d {d} rel {rel} dv {dv}");
            if (d < 1f && dv.magnitude < 0.3f) break;
            if (dv.magnitude < 0.3f) { Turn(Ship.transform, to); continue; }
            bool aligned = Vector3.Angle(Ship.transform.forward, dv) < 15;
            Turn(Ship.transform, dv, aligned ? "W" : "");
        }
        Hold("");
        for (int n = 0; n < 500 && !Turn(from, target.position - from.position); n++) { }
        Hold("");
    }

    [Fact]
    public void Debug()
    {
        var sw = System.Diagnostics.Stopwatch.StartNew();
        Run("call GUIMenu GUIMenu.OpenMenuForSingleplayer true", "type WorldName Alpha", "type AsteroidsAmount 8",
            "call createNewWorldWindow CreateNewWorldWindow.CreateNewWorld", "frames 5", "call Miner Button.OnSubmit null", "frames 5", "key R");
        foreach (float ang in new[] { 180f, 30f, -90f, 5f, -120f })
        {
            Vector3 dir = Quaternion.Euler(0, ang, 0) * Ship.transform.forward; int f0 = Time.frameCount;
            int n = 0; while (n++ < 600 && !Turn(Ship.transform, dir)) { }
            Hold("");
            Console.WriteLine($"turn {ang} frames {Time.frameCount - f0} err {Utility.AngleBetweenVector3(Ship.transform.forward, dir)}");
        }
        Run("frames 1");
    }
    void X() { var sw = System.Diagnostics.Stopwatch.StartNew();
        MiningLaser laser = Ship.GetComponentInChildren<MiningLaser>();
        AsteroidMineral rock = UnityEngine.Object.FindObjectsOfType<AsteroidMineral>().Where(r => !r.Small).OrderBy(r => Vector3.Distance(r.transform.position, laser.transform.position)).First();
        Console.WriteLine($"rock d {Vector3.Distance(rock.transform.position, laser.transform.position)} R {rock.Radius} mass {Body.mass} t {sw.ElapsedMilliseconds} f {Time.frameCount}");
        FlyTo(laser.transform, rock.GetComponent<Rigidbody>(), 12);
        Console.WriteLine($"arrived d {Vector3.Distance(rock.transform.position, laser.transform.position)} rel {Body.velocity - rock.GetComponent<Rigidbody>().velocity} t {sw.ElapsedMilliseconds} f {Time.frameCount}");
        Run("key L", "frames 10");
        var l = laser.GetComponent<Laser>();
        Console.WriteLine($"laser {l.KeepTryToFire} pf {l.PowerFactor} hit {l.HitSomething} {l.LaserRayHit.collider} sector {laser.MinedSector} ore {laser.ExtractedOre} {laser.ExtractedAmount}");
        Commands.Texts();
        Run("key RightBracket", "key RightBracket", "key RightBracket", "frames 100");
        Commands.Texts();
        foreach (Storage s in Ship.GetComponentsInChildren<Storage>()) Console.WriteLine($"storage {s.name} {s.ContentID} {s.ContentVolume}");
        Console.WriteLine($"laser {l.KeepTryToFire} pf {l.PowerFactor} hit {l.HitSomething} {l.LaserRayHit.collider} sector {laser.MinedSector} ore {laser.ExtractedOre} {laser.ExtractedAmount} t {sw.ElapsedMilliseconds} f {Time.frameCount}");
    }
}
