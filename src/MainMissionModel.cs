/*
 * Main mission whose title and description come from "mission-main-<MissionName>-" localization
 * keys. UnlockLevel is formatted with ExtraParam, and PlayGame with a mode label chosen by
 * ExtraParam. A mission is unlocked when its MissionStage equals the stage recorded for its name
 * in MissionController's stage map, or, when no stage is recorded, only at stage 0.
 */
using System;

public class MainMissionModel:BaseMission
{
	public MainMissionModel ()
	{
	}
	public override string GetMissionTitle ()
	{
		return 	Localization.Get ("mission-main-" + MissionName + "-title");
	}

	public override string GetMissionDesc ()
	{	
		
		if(MissionName.Equals("UnlockLevel")){
			return Localization.Format("mission-main-UnlockLevel-desc",ExtraParam);
		}else if(MissionName.Equals("PlayGame")){
			// Values other than "0", "1" or "2" fall through to the generic format below.
			if (ExtraParam.Equals(0.ToString()))
			{
				return Localization.Format("mission-main-" + MissionName + "-desc", CompleteTag.ToString("N0"), Localization.Get("map-lbl-tab-normal"));
			}
			else if(ExtraParam.Equals(1.ToString()))
			{
				return Localization.Format("mission-main-" + MissionName + "-desc", CompleteTag.ToString("N0"), Localization.Get("map-lbl-tab-elite"));
			}
			else if (ExtraParam.Equals(2.ToString()))
			{
				return Localization.Format("mission-main-" + MissionName + "-desc", CompleteTag.ToString("N0"), Localization.Get("lb-DungeonMode"));
			}
		}
		return Localization.Format ("mission-main-" + MissionName + "-desc", CompleteTag.ToString ("N0"),GetExtraString());
	}

	public override string GetExtraString ()
	{
		return string.Empty;
	}

	public override bool IsUnlock (){
		// For example, a PlayGame mission looks up "Stage_PlayGame"; a recorded stage of 2 unlocks
		// only the stage-2 mission.
		if (MissionController.Instance.MainMissionStageMap.ContainsKey ("Stage_" + MissionName)) {
			if(MissionController.Instance.MainMissionStageMap["Stage_" + MissionName].Stage == MissionStage){
				return true;
			}
			return false;
		}else{
			if(MissionStage == 0){
				return true;
			}
		}
		return false;
	}
}
