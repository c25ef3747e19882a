/*
 * Tests for the level missions, the daily and main missions, and stamina, each run against scene
 * objects and a FrameDriver that steps frames. Relaunch between steps checks that progress,
 * claimed rewards and stamina survive a restart. The level test builds its MissionManager through
 * PrepareLevel, which gives the manager fresh copies of the level 1-1-0 missions from
 * LevelMissions. Collect feeds the DataCollector one event at a time. The daily test sets
 * GameManager.ExtraDayCount to move to the next day and resets it at the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using belranex.UI;
using GameDataEditor;
using UnityEngine;
using Xunit;
using Group = MissionController.MissionGroup;
using Name = MissionController.MissionName;

public class MissionTests : EngineTest
{
    /// <summary>The missions of level 1-1 as the map page builds them each time it shows.</summary>
    static List<Mission> LevelMissions()
    {
        // Each call builds new Mission objects, so progress counted on an earlier list does not
        // carry into a list assigned later, as when the map page rebuilds it.
        return new List<Mission>
        {
            new Mission(MissionCategory.OneGame, 10, new List<MissionReward> { new MissionReward(MissionReward.Type.Coin, string.Empty, 50) }) { Type = MissionType.KillEnemy, ID = string.Empty },
            new Mission(MissionCategory.OneGame, 3, new List<MissionReward> { new MissionReward(MissionReward.Type.Diamond, string.Empty, 2) }) { Type = MissionType.HeadshotEnemy, ID = string.Empty }
        };
    }

    /// <summary>
    /// Gives a new MissionManager the 1-1-0 missions and makes 1-1-0 the current level. The
    /// missions must be stored under "1-1-0" before AddCurrentLevelMissions reads them under
    /// CurrentPlayingLevelId, so that id has to be "1-1-0".
    /// </summary>
    static MissionManager PrepareLevel()
    {
        var manager = SceneObject<MissionManager>("MissionManager", m => m.Stats = new List<Mission>());
        GDEMapLevelData level;
        ItemsDataBase.Instance.GetAllItems();
        GDEDataManager.DataDictionary.TryGetCustom("MapLevel_1_1_0", out level);
        GameManager.CurrentPlayingLevel = level;
        manager.AllLevelMissions["1-1-0"] = LevelMissions();
        manager.AddCurrentLevelMissions(GameManager.CurrentPlayingLevelId);
        return manager;
    }

    /// <summary>
    /// Reports each event as its own Add of 1, so per-event handling runs `times` times instead of
    /// once for the whole amount.
    /// </summary>
    static void Collect(DataType type, int times)
    {
        for (int i = 0; i < times; i++)
        {
            DataCollector.Collect(type, 1, DataOperate.Add);
        }
    }

    [Fact]
    public void LevelMissionsCountTheGamesKillsAndHeadshotsAndPayOnce()
    {
        var manager = PrepareLevel();
        // The player goes back to the map and opens the level again.
        manager.AllLevelMissions["1-1-0"] = LevelMissions();
        manager.AddCurrentLevelMissions("1-1-0");
        uint cash = GameManager.PlayerCash, diamonds = GameManager.PlayerDiamond;

        // 10 kills reach the kills target of 10, while 2 headshots stay below the target of 3.
        // Finishing twice and then finishing the total must still pay the 50 coins only once.
        manager.StartOneGame();
        Collect(DataType.KillEnemy, 10);
        Collect(DataType.HeadshotEnemy, 2);
        manager.FinishOneGame();
        manager.FinishOneGame();
        manager.FinishTotal();

        Assert.Equal(cash + 50, GameManager.PlayerCash);
        Assert.Equal(diamonds, GameManager.PlayerDiamond);
        Assert.Equal(MissionState.Reward, manager.CurrentLevelMission[0].CurrentState());
        Assert.Equal(MissionState.Idle, manager.CurrentLevelMission[1].CurrentState());

        // Another level's game starts its own missions only.
        var headshots = manager.CurrentLevelMission[1];
        GDEMapLevelData next;
        GDEDataManager.DataDictionary.TryGetCustom("MapLevel_1_2_0", out next);
        GameManager.CurrentPlayingLevel = next;
        manager.AllLevelMissions["1-2-0"] = new List<Mission> { LevelMissions()[0] };
        manager.AddCurrentLevelMissions("1-2-0");
        // Starting a game on level 1-2-0 must leave the 1-1-0 headshot mission untouched and Idle.
        manager.StartOneGame();
        Assert.Equal(MissionState.Idle, headshots.CurrentState());

        // The next game counts its own headshots only; the kills mission is not paid again.
        Relaunch();
        // After the restart the kills mission is still done and the kill count of 10 is kept. The
        // next 2 headshots only put that mission in Progress, and the third reaches 3, so only the
        // 2 diamonds are paid.
        manager = PrepareLevel();
        Assert.True(manager.CurrentLevelMission[0].IsDoneSelf("1-1-0"));
        Assert.Equal(10, DataCollector.Query(DataType.KillEnemy).Value);
        manager.StartOneGame();
        Collect(DataType.KillEnemy, 10);
        Collect(DataType.HeadshotEnemy, 2);
        Assert.Equal(MissionState.Progress, manager.CurrentLevelMission[1].CurrentState());
        Collect(DataType.HeadshotEnemy, 1);
        manager.FinishOneGame();

        Assert.Equal(cash + 50, GameManager.PlayerCash);
        Assert.Equal(diamonds + 2, GameManager.PlayerDiamond);
    }

    [Fact]
    public void DailyAndMainMissionsAdvanceMarkTheirRewardsAndDailyOnesRestartEachDay()
    {
        bool answered = false;
        NetworkTime.Run(time => answered = time.HasValue);
        // Waits up to 500 frames for the network clock to answer, then expects it to be within a
        // minute of the local clock.
        Assert.True(FrameDriver.StepUntil(() => answered, 500));
        Assert.InRange((NetworkTime.UtcNow.Value - DateTime.UtcNow).TotalSeconds, -60, 60);
        // A mission made for a later window waits for it.
        var later = new Mission(MissionCategory.Total, 5, new List<MissionReward>(), DateTime.UtcNow.AddDays(1), DateTime.UtcNow.AddDays(2)) { Type = MissionType.KillEnemy };
        later.Init();
        Assert.Equal(MissionState.NotStarted, later.CurrentState());

        var missions = SceneObject<MissionController>("Missions");
        FrameDriver.Step();
        missions.Collect(Group.Daily, Name.UpgradeEquipment, 1);
        missions.Collect(Group.Daily, Name.UpgradeEquipment, 1);
        // The test expects 2 here, not the sum of 3, so the last argument changes what counts.
        missions.Collect(Group.Daily, Name.PlayGame, 1, "1");
        missions.Collect(Group.Daily, Name.PlayGame, 2, "0");
        missions.Collect(Group.Main, Name.Star, 4);
        missions.Collect(Group.Main, Name.Star, 2);

        Assert.True(missions.GetDailyMission("UpgradeEquipment").IsComplete());
        Assert.Equal(2, missions.GetDailyMission("PlayGame").CurrentComplete);
        Assert.Equal(2, ReddotManager.Instance.CheckMissionReddot(0));
        var sorted = missions.DailyMissionMap.Values.Cast<BaseMission>().ToList();
        sorted.Sort();
        // OrderBy is stable, so this equality holds only if Sort already places incomplete
        // missions before complete ones.
        Assert.Equal(sorted.OrderBy(mission => mission.IsComplete()), sorted);

        // The rewards are taken.
        missions.Collect(Group.Daily, Name.UpgradeEquipment, -1);
        missions.Collect(Group.Main, Name.Star, -1, string.Empty, 0);
        missions.Collect(Group.Daily, Name.UpgradeEquipment, 1);
        Assert.Equal(-1, missions.GetDailyMission("UpgradeEquipment").CurrentComplete);
        Assert.Equal(0, ReddotManager.Instance.CheckMissionReddot(0));
        Assert.Equal(1, missions.MainMissionStageMap["Stage_Star"].Stage);

        // The level mission moves on to its next stage.
        missions.Collect(Group.Main, Name.Level, -1, string.Empty, 0);
        Assert.False(missions.GetMainMission("Level", 0).IsUnlock());
        Assert.True(missions.GetNextStageMission("Level", 0, string.Empty).IsUnlock());

        GameManager.ExtraDayCount++;
        FrameDriver.Step(30);
        Assert.Equal(0, missions.GetDailyMission("UpgradeEquipment").CurrentComplete);
        Assert.Equal(0, missions.GetDailyMission("PlayGame").CurrentComplete);
        Assert.Equal(-1, missions.GetMainMission("Star", 0).CurrentComplete);

        Relaunch();
        missions = SceneObject<MissionController>("Missions");
        FrameDriver.Step();
        Assert.Equal(0, missions.GetDailyMission("UpgradeEquipment").CurrentComplete);
        Assert.Equal(-1, missions.GetMainMission("Star", 0).CurrentComplete);
        Assert.Equal(1, missions.MainMissionStageMap["Stage_Level"].Stage);
        GameManager.ExtraDayCount = 0;
    }

    [Fact]
    public void StaminaIsSpentRecoversUpToItsCapAndIsBoughtWithDiamonds()
    {
        var popup = PopupScene();
        SceneObject<MissionController>("Missions");
        var stamina = ActionManager.Instance;
        FrameDriver.Step();
        int max = ActionManager.CurrentMaxStamina;

        Assert.True(stamina.UseStamina(10));
        // There are only max - 10 points left, so spending max fails and leaves stamina unchanged.
        Assert.False(stamina.UseStamina(max));
        Assert.Equal(max - 10, stamina.Stamina);
        Assert.Equal(10, MissionController.Instance.GetDailyMission("SpendAction").CurrentComplete);

        // One point every four minutes while the game runs.
        stamina.StaminaStartingRecoveryTime = DateTime.UtcNow.AddSeconds(-ActionManager.STAMINE_RECOVERY_TIME_IN_SECONDS);
        FrameDriver.Step();
        Assert.Equal(max - 9, stamina.Stamina);

        // And the points due while it was closed, up to the cap.
        stamina.StaminaStartingRecoveryTime = DateTime.UtcNow.AddSeconds(-3 * ActionManager.STAMINE_RECOVERY_TIME_IN_SECONDS - 5);
        Relaunch();
        Assert.Equal(max - 6, ActionManager.Instance.Stamina);
        ActionManager.Instance.StaminaStartingRecoveryTime = DateTime.UtcNow.AddDays(-1);
        Relaunch();
        Assert.Equal(max, ActionManager.Instance.Stamina);

        popup = PopupScene();
        SceneObject<MissionController>("Missions");
        ActionManager.Instance.ShowPurchaseStamina();
        Assert.Equal("msg-NotEnoughPower-Diamond", popup.MessageLabel.text);
        UIPopup.KillAll();
        // This gives the player exactly the price. Spending it returns the balance to its start,
        // which the test expects to be 10.
        GameManager.PlusOrMinusPlayerDiamond(ActionManager.STAMINE_DIAMOND_PRICE);
        ActionManager.Instance.ShowPurchaseStamina();
        popup.OnOKClick();
        Assert.Equal(max + ActionManager.PURCHASE_STAMINA, ActionManager.Instance.Stamina);
        Assert.Equal(10u, GameManager.PlayerDiamond);

        // Bought stamina spent below the cap a day later starts a fresh clock.
        ActionManager.Instance.StaminaStartingRecoveryTime = DateTime.UtcNow.AddDays(-1);
        // Spending PURCHASE_STAMINA + 10 from max + PURCHASE_STAMINA leaves max - 10. The day-old
        // clock must not refill it on the next frame.
        ActionManager.Instance.UseStamina(ActionManager.PURCHASE_STAMINA + 10);
        FrameDriver.Step();
        Assert.Equal(max - 10, ActionManager.Instance.Stamina);

        // The server's stamina and clock become the game's, and a cost is sent from them.
        ServerData.generalInstance = new AccountGeneral { actions = 20, apRecoverTimePoint = (int)(DateTime.UtcNow.AddSeconds(-250) - new DateTime(1970, 1, 1)).TotalSeconds };
        ActionManager.Instance.resetActionManager();
        Assert.Equal(21, ActionManager.Instance.Stamina);
        Assert.Equal(15, ActionManager.Instance.costAction(5).actions);
    }
}
