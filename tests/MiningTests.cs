using System.Linq;
using HeadlessPlayer;
using UnityEngine;
using Xunit;

public class MiningTests : PlayerTest
{
    [Fact]
    public void MiningLaserFillsTheCargoWithTheHitSectorsOreUntilItIsFull()
    {
        Run("call GUIMenu GUIMenu.OpenMenuForSingleplayer true", "type WorldName Alpha", "type AsteroidsAmount 8",
            "call createNewWorldWindow CreateNewWorldWindow.CreateNewWorld", "frames 5", "call Miner Button.OnSubmit null", "frames 5");
        Assert.DoesNotContain(WorldCreator.Global.Areas, a => a.ResourcesID.Contains(-1));

        // Flown up to the nearest large asteroid: the mining laser 8 units off its centre, facing it, at its speed.
        ShipCore ship = ShipSwitcher.Global.ActiveShipCore;
        MiningLaser mining = ship.GetComponentInChildren<MiningLaser>();
        AsteroidMineral rock = Object.FindObjectsOfType<AsteroidMineral>().Where(r => !r.Small)
            .OrderBy(r => Vector3.Distance(r.transform.position, ship.transform.position)).First();
        Vector3 dir = (rock.transform.position - ship.transform.position).normalized;
        ship.transform.rotation = Quaternion.LookRotation(dir);
        ship.transform.position = rock.transform.position - dir * 8 - ship.transform.rotation * mining.transform.localPosition;
        ship.GetComponent<Rigidbody>().velocity = rock.GetComponent<Rigidbody>().velocity;

        Run("key L", "frames 5");
        int sector = mining.MinedSector, ore = rock.Id[sector];
        string name = ResourcesList.Global.AllResources[ore].Name;
        Storage cargo = ship.GetComponentsInChildren<Storage>().Single(s => s.ContentID == ore);
        Assert.Equal(ContentTypes.Solid, cargo.ForContentType);
        Assert.Equal(name + " 10 / s", GameGUI.Global.PointLabelHolder.GetComponentInChildren<PointLabel>().TextLabel.text);
        float left = rock.Amount[sector], held = cargo.ContentVolume;
        Run("frames 10");
        Assert.Equal(2f, left - rock.Amount[sector], 1);
        Assert.Equal(held + 2f, cargo.ContentVolume, 3);

        // At four times the speed until the cargo takes no more of what the beam hits: a second later the laser is off.
        Laser laser = mining.GetComponent<Laser>();
        Run("key RightBracket", "key RightBracket");
        for (int n = 0; n < 100 && laser.KeepTryToFire; n++) Run("frames 5");
        Assert.False(laser.KeepTryToFire);
        Assert.False(ship.GetComponentInChildren<CargoManager>().ModifyResource(mining.ExtractedOre, mining.ExtractedAmount, true));
        Assert.Contains("No free space: " + ResourcesList.Global.AllResources[mining.ExtractedOre].Name, NotificationManager.Global.Label.text);
    }

    // The radar reveals an asteroid whose collider sits on a child, so the cursor finds it: its sector's ore and amount show.
    [Fact]
    public void HoveringAnAsteroidInRadarRangeShowsTheSectorsOre()
    {
        Run("call GUIMenu GUIMenu.OpenMenuForSingleplayer true", "type WorldName Alpha", "type AsteroidsAmount 8",
            "call createNewWorldWindow CreateNewWorldWindow.CreateNewWorld", "frames 5", "call Miner Button.OnSubmit null", "frames 5");
        ShipCore ship = ShipSwitcher.Global.ActiveShipCore;
        AsteroidMineral rock = Object.FindObjectsOfType<AsteroidMineral>().Where(r => r.Small)
            .OrderBy(r => Vector3.Distance(r.transform.position, ship.transform.position)).First();
        ship.transform.position = rock.transform.position + new Vector3(0, 0, -6);
        ship.GetComponent<Rigidbody>().velocity = rock.GetComponent<Rigidbody>().velocity;
        Assert.False(rock.GetComponent<ModuleCore>().GetIsVisible());
        Run("hold Period", "frames 50", "release Period", "frames 100");
        Assert.True(rock.GetComponent<ModuleCore>().GetIsVisible());

        Vector3 at = Camera.main.WorldToScreenPoint(rock.transform.position + new Vector3(-0.5f, 0, -0.3f));
        Run($"mouse {at.x} {at.y}", "frames 2");
        int sector = rock.GetSector(SelectionManager.CursorHit.point);
        Assert.Contains(ResourcesList.Global.AllResources[rock.Id[sector]].Name + "</color></size>\n" + Mathf.RoundToInt(rock.Amount[sector]) + " ", OnHoverInfoDisplayer.Global.Label.text);
    }

    // A block asteroid drawn from a map of two pieces (white pixels are full blocks) keeps every block through an
    // integrity check, and mining a block takes from what it holds.
    [Fact]
    public void ABlockAsteroidKeepsItsContentThroughAnIntegrityCheck()
    {
        Texture2D map = new Texture2D(32, 32);
        map.SetPixel(3, 4, Color.white); map.SetPixel(3, 5, Color.white); map.SetPixel(20, 20, Color.white);
        Asteroid2 rock = new GameObject("Block Asteroid").AddComponent<Asteroid2>();
        rock.Map = map;
        rock.BlockPrefab = new GameObject("Block").transform;
        Run("frames 1");
        rock.CheckIntegrity();
        rock.GatherCell(3, 5, 400);
        Assert.Equal(1000, rock.ContentArray[3, 4]);
        Assert.Equal(600, rock.ContentArray[3, 5]);
        Assert.Equal(1000, rock.ContentArray[20, 20]);
        Assert.Equal(0.6f, rock.RenderBlocks[3, 5].localScale.x, 3);
    }
}
