using System.Linq;
using HeadlessPlayer;
using UnityEngine;
using Xunit;

public class StationTests : PlayerTest
{
    static void MouseOn(CrewModule m, int slot)
    {
        Vector3 p = m.ConnectedCrewModulePanel.transform.position;
        Commands.Run(System.FormattableString.Invariant($"mouse {p.x + 32 + 64 * slot} {p.y - 32}"));
        Commands.Frames(1);
    }

    // The trader's crew eats its food, is renamed through the info panel, is dragged to the crew module, starves; respawn.
    [Fact]
    public void CrewEatsIsRenamedAndMovesBetweenSlots()
    {
        Run("call GUIMenu GUIMenu.OpenMenuForSingleplayer true", "type WorldName Alpha",
            "call createNewWorldWindow CreateNewWorldWindow.CreateNewWorld", "frames 5", "call Trader Button.OnSubmit null", "frames 2",
            "call GameGUI GameGUI.SetShowCrew true", "frames 2");
        ShipCore ship = ShipSwitcher.Global.ActiveShipCore;
        Storage food = ship.Storages.First(s => s.ContentID == 19);
        CrewModule command = ship.GetComponentInChildren<CommandModule>().GetComponent<CrewModule>();
        CrewModule cabin = ship.GetComponentsInChildren<CrewModule>().First(c => c != command);
        CrewMember member = command.Slots[0];
        Assert.True(food.ContentVolume < 200);

        MouseOn(command, 0);
        Run("click 1", "call CrewMemberInfoPanel CrewMemberInfoPanel.EditName", "frames 1", "type inputField Jane Doe", "key Return");
        Assert.Equal("Jane Doe", member.Name);
        Assert.Equal("100%", CrewMemberInfoPanel.Global.FoodPercent.text);

        MouseOn(command, 0);
        Run("hold Mouse0", "frames 1");
        MouseOn(cabin, 1);
        Run("frames 1");
        MouseOn(cabin, 1);
        Run("release Mouse0", "frames 1");
        Assert.Same(member, cabin.Slots[1]);
        Assert.Null(command.Slots[0]);

        // With the food gone, a crew member near the end of their food dies with a notification; with none left, the respawn panel.
        food.ContentVolume = 0;
        float morale = member.CurrentMorale;
        Run("call \"Ship of faction 1000/Crew Module/CrewMemberPrefab(Clone)\" CrewMember.SendChangeStatus", "frames 5");
        Assert.True(member.CurrentMorale < morale);
        foreach (CrewMember c in ShipSwitcher.Global.AllCrewMembers) c.Food = 0.00001f;
        Run("frames 6");
        Assert.Contains(NotificationManager.Global.Shown, n => n.Text.StartsWith(member.Name));
        Assert.True(Scene.Get<PlayerRespawner>().RespawnLabel.gameObject.activeSelf);
        Run("call Trader Button.OnSubmit null", "frames 3");
        Assert.False(Scene.Get<PlayerRespawner>().RespawnLabel.gameObject.activeSelf);
        Assert.Equal(2, ShipSwitcher.Global.AllCrewMembers.Count);
    }
}
