/*
 * Drives crew and station interactions through scripted input. The crew tests cover eating,
 * renaming, moving between slots, starving and respawn. The station tests cover the dialog's
 * buttons, repairs, module sales, and a repair that keeps its own bay. The two MouseOn overloads
 * aim at a crew slot on its panel or at a module's screen position, each followed by one frame.
 * The station tests place the ship 8 units out from the engineering bay's arm with the station's
 * velocity so it is within the bay's reach.
 */
using System.Linq;
using HeadlessPlayer;
using UnityEngine;
using Xunit;

public class StationTests : PlayerTest
{
    static void MouseOn(CrewModule m, int slot)
    {
        Vector3 p = m.ConnectedCrewModulePanel.transform.position;
        // Slots are 64 pixels apart, and each one's middle is 32 pixels right of and below the
        // panel's position. Invariant formatting keeps a dot as the decimal separator in the
        // command.
        Commands.Run(System.FormattableString.Invariant($"mouse {p.x + 32 + 64 * slot} {p.y - 32}"));
        Commands.Frames(1);
    }

    // The trader's crew eats its food, is renamed through the info panel, is dragged to the crew module, starves; respawn.
    [Fact]
    public void CrewEatsIsRenamedAndMovesBetweenSlots()
    {
        ShipCore ship = NewWorldWith("Trader");
        Run("call GameGUI GameGUI.SetShowCrew true", "frames 2");
        // The food storage is picked by its ContentID.
        Storage food = ship.Storages.First(s => s.ContentID == 19);
        CrewModule command = ship.GetComponentInChildren<CommandModule>().GetComponent<CrewModule>();
        CrewModule cabin = ship.GetComponentsInChildren<CrewModule>().First(c => c != command);
        CrewMember member = command.Slots[0];
        Assert.True(food.ContentVolume < 200);

        MouseOn(command, 0);
        // A right click opens the member's info panel. The name is typed into its input field and
        // confirmed with Return.
        Run("click 1", "call CrewMemberInfoPanel CrewMemberInfoPanel.EditName", "frames 1", "type inputField Jane Doe", "key Return");
        Assert.Equal("Jane Doe", member.Name);
        Assert.Equal("100%", CrewMemberInfoPanel.Global.FoodPercent.text);

        MouseOn(command, 0);
        // The cursor rests on the target slot for two frames before the release, so the drop is
        // seen over that slot.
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
        // The member's status update is called by its hierarchy path, with five frames for the
        // morale change.
        Run("call \"Ship of faction 1000/Crew Module/CrewMemberPrefab(Clone)\" CrewMember.SendChangeStatus", "frames 5");
        Assert.True(member.CurrentMorale < morale);
        // Every crew member is left with almost no food, so all of them starve within the next six
        // frames.
        foreach (CrewMember c in ShipSwitcher.Global.AllCrewMembers) c.Food = 0.00001f;
        Run("frames 6");
        Assert.Contains(NotificationManager.Global.Shown, n => n.Text.StartsWith(member.Name));
        Assert.True(Scene.Get<PlayerRespawner>().RespawnLabel.gameObject.activeSelf);
        Run("call Trader Button.OnSubmit null", "frames 3");
        Assert.False(Scene.Get<PlayerRespawner>().RespawnLabel.gameObject.activeSelf);
        Assert.Equal(2, ShipSwitcher.Global.AllCrewMembers.Count);
    }

    static void MouseOn(ModuleCore m)
    {
        Vector3 p = Camera.main.WorldToScreenPoint(m.transform.position);
        Commands.Run(System.FormattableString.Invariant($"mouse {p.x} {p.y}"));
        Commands.Frames(1);
    }

    // The builder by a station selects it by its icon: the buttons its parts allow, its missions, the quest marker. A repair
    // is refused without the credits, else the clicked module is healed for half the price of its lost hit points; then sold.
    [Fact]
    public void TheStationDialogRepairsAndSellsModules()
    {
        ShipCore ship = NewWorldWith("Builder");
        QuestsHolder quests = Object.FindObjectOfType<QuestsHolder>();
        ShipCore station = quests.GetComponent<ModuleCore>().PartOf;
        Transform arm = station.GetComponentInChildren<EngineeringBay>().ArmBase;
        Rigidbody stationBody = station.GetComponent<Rigidbody>();
        // The ship is put 8 units outward from the arm, measured from the station's centre of
        // mass, and given the station's velocity so the gap holds.
        ship.transform.position = arm.position + (arm.position - stationBody.worldCenterOfMass).normalized * 8;
        ship.GetComponent<Rigidbody>().velocity = stationBody.velocity;
        station.shipIcon.Press();
        Run("frames 2");
        NpcDialogCore dialog = NpcDialogCore.Global;
        GameObject[] buttons = { dialog.ButtonDock, dialog.ButtonTrade, dialog.ButtonMissions, dialog.ButtonShipyard, dialog.ButtonRepair, dialog.ButtonSell };
        Assert.All(buttons, b => Assert.True(b.activeSelf));
        Assert.True(station.shipIcon.QuestIndicator.activeSelf);
        Assert.Equal(quests.AvailableQuests.Count, dialog.questsPanel.CreatedLines.Count);
        Assert.StartsWith(ResourcesList.Global.GetName(quests.AvailableQuests[0].ResourceID) + " x", dialog.questsPanel.CreatedLines[0].text);

        ModuleCore port = ship.GetComponentInChildren<DockingPort>().GetComponent<ModuleCore>();
        port.hitPoints.TakingDamage(60, true, 0);
        // Taking 60 damage leaves the port at 40 of 100. Repair costs 3, which is half of the 60
        // lost points priced at 0.1 each. With 498 credits removed, the 2 left cannot pay; once
        // they are restored, 500 minus 3 leaves 497.
        PlayersDatabase.Global.ModifyCreditsForFaction(GameManager.Global.MyFactionID, -498);
        Run("call NpcDialogCore NpcDialogCore.BeginRepairPhase");
        MouseOn(port);
        Assert.Contains("Repair (3 $)", OnHoverInfoDisplayer.Global.Label.text);
        Run("click 0");
        Assert.Contains(NotificationManager.Global.Shown, n => n.Text == "Not enough credits");
        Assert.Equal(40, port.hitPoints.CurHP);
        PlayersDatabase.Global.ModifyCreditsForFaction(GameManager.Global.MyFactionID, 498);
        Run("click 0");
        Assert.Equal(100, port.hitPoints.CurHP);
        Assert.Equal(497, GameManager.Global.Credits);

        Run("click 1");
        station.shipIcon.Press();
        Run("frames 1", "call NpcDialogCore NpcDialogCore.BeginSellModuleMode");
        MouseOn(port);
        // The sale pays 10, so the credits go from 497 to 507. The comparison with null uses the
        // component's overloaded equality, so it holds once the module is destroyed.
        Assert.Contains("Sell (10 $)", OnHoverInfoDisplayer.Global.Label.text);
        Run("click 0");
        Assert.True(port == null);
        Assert.Equal(507, GameManager.Global.Credits);
        // Selling the port must leave the rest of the ship, including its command module, in
        // place.
        Assert.NotNull(ship.GetComponentInChildren<CommandModule>());
    }

    // With no ship yet, selecting a station stopped at the missing command module and left its buttons hidden.
    [Fact]
    public void WithNoShipAStationShowsItsButtonsButNotDock()
    {
        // A new world is created without respawning, so there is no player ship when the station
        // is selected.
        Run("call GUIMenu GUIMenu.OpenMenuForSingleplayer true", "type WorldName Alpha", "call createNewWorldWindow CreateNewWorldWindow.CreateNewWorld", "frames 5");
        Object.FindObjectOfType<QuestsHolder>().GetComponent<ModuleCore>().PartOf.shipIcon.Press();
        Run("frames 2");
        Assert.True(NpcDialogCore.Global.ButtonTrade.activeSelf && NpcDialogCore.Global.ButtonRepair.activeSelf);
        Assert.False(NpcDialogCore.Global.ButtonDock.activeSelf);
    }

    // A repair begun at one station went through the bay of whatever station was selected next, out of its range.
    [Fact]
    public void ARepairStaysWithTheBayItBeganAtWhenAnotherStationIsSelected()
    {
        ShipCore ship = NewWorldWith("Builder");
        ShipCore station = Object.FindObjectOfType<QuestsHolder>().GetComponent<ModuleCore>().PartOf;
        Transform arm = station.GetComponentInChildren<EngineeringBay>().ArmBase;
        Rigidbody stationBody = station.GetComponent<Rigidbody>();
        ship.transform.position = arm.position + (arm.position - stationBody.worldCenterOfMass).normalized * 8;
        ship.GetComponent<Rigidbody>().velocity = stationBody.velocity;
        station.shipIcon.Press();
        Run("frames 2", "call NpcDialogCore NpcDialogCore.BeginRepairPhase");
        // Another station with an engineering bay and first-module faction 2 is selected after the
        // repair phase begins, and before the click on the damaged port.
        Object.FindObjectsOfType<EngineeringBay>().Select(b => b.moduleCore.PartOf).First(s => s != station && s.ConsistOfModules[0].Faction == 2).shipIcon.Press();
        ModuleCore port = ship.GetComponentInChildren<DockingPort>().GetComponent<ModuleCore>();
        port.hitPoints.TakingDamage(60, true, 0);
        MouseOn(port);
        Run("click 0");
        Assert.Equal(100, port.hitPoints.CurHP);
        // The heal and the 3-credit charge must still go through the first station's bay, which is
        // in range of the ship.
        Assert.Equal(497, GameManager.Global.Credits);
    }
}
