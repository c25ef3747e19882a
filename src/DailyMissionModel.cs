/*
 * Daily mission that builds its title and description from localization keys of the form
 * "mission-daily-<MissionName>-title" or "-desc". Names starting with ReceiveAction share one key
 * pair, and their extra string is an hour window read from ExtraParam. A few named missions pass
 * ExtraParam as a format argument, PlayGame picks a mode label from ExtraParam, and every other
 * name falls back to the target count plus the extra string. Daily missions are always unlocked.
 */
using System;

public class DailyMissionModel:BaseMission
{
	public DailyMissionModel ()
	{
	}

	public override string GetMissionTitle ()
	{
		// Every ReceiveAction variant, whatever its suffix, maps to one shared title key.
		if (MissionName.StartsWith ("ReceiveAction")) {
			return 	Localization.Get ("mission-daily-ReceiveAction-title");
		}

		return 	Localization.Get ("mission-daily-" + MissionName + "-title");
	}
	public override string GetMissionDesc ()
	{	
		if (MissionName.StartsWith ("ReceiveAction")) {
			// Only the reward amount is formatted in; the hour window is passed as empty here.
			return Localization.Format ("mission-daily-ReceiveAction-desc", RewardAction.ToString ("N0"),string.Empty);
		}else if(MissionName.Equals("FreeDiamonds")){
			return Localization.Format("mission-daily-FreeDiamonds-desc",ExtraParam,GetExtraString());
		}else if(MissionName.Equals("TestDiamonds")){
			return Localization.Format("mission-daily-TestDiamonds-desc",ExtraParam,GetExtraString());
		}else if(MissionName.Equals("TestAction")){
			return Localization.Format("mission-daily-TestAction-desc",ExtraParam,GetExtraString());
		}else if(MissionName.Equals("Iap")){
			return Localization.Format("mission-daily-Iap-desc",CompleteTag.ToString("N0"));
		}else if(MissionName.Equals("PlayGame")){
            // ExtraParam "0", "1" or "2" selects the normal, elite or dungeon label, and any other
            // value drops through to the generic format below.
            if (ExtraParam.Equals(0.ToString()))
            {
                return Localization.Format("mission-daily-" + MissionName + "-desc", CompleteTag.ToString("N0"), Localization.Get("map-lbl-tab-normal"));
            }
            else if(ExtraParam.Equals(1.ToString()))
            {
                return Localization.Format("mission-daily-" + MissionName + "-desc", CompleteTag.ToString("N0"), Localization.Get("map-lbl-tab-elite"));
            }
            else if (ExtraParam.Equals(2.ToString()))
            {
                return Localization.Format("mission-daily-" + MissionName + "-desc", CompleteTag.ToString("N0"), Localization.Get("lb-DungeonMode"));
            }
		}
		return Localization.Format ("mission-daily-" + MissionName + "-desc", CompleteTag.ToString ("N0"),GetExtraString());
	}
	
	public override string GetExtraString (){
		
		if (MissionName.StartsWith ("ReceiveAction")) {
			if (ExtraParam != null) {
				// ExtraParam "8-12" splits into ["8","12"] and becomes "8:00-12:00"; parts after
				// the second are ignored.
				string[] tags = ExtraParam.Split ("-".ToCharArray ());
				return tags [0] + ":00-" + tags [1] + ":00";
			}
		}else{
			return string.Empty;
		}
		// Reached only by a ReceiveAction mission whose ExtraParam is null.
		return string.Empty;
	}

	public override bool IsUnlock (){
		return true;
	}
	
	
}
