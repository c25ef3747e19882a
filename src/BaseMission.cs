/*
 * Abstract mission record that the daily and main mission models derive from. Subclasses supply
 * the title, description, unlock check and extra text. Progress, target and rewards are plain
 * settable properties, and comparison looks only at completion state.
 */
using System;

public abstract class BaseMission : IComparable
{
	public enum MissionTypes{
		None=-1,
		Daily=0,
		Main =1,
	}
	
	public abstract string GetMissionTitle ();
	public abstract string GetMissionDesc ();
	public abstract bool IsUnlock ();

	public abstract string GetExtraString();

	public MissionTypes MissionType { get; set; }
	public int MissionId { get; set; }
	public string MissionName { get; set; }
	public string MissionIcon {get;set;}
	public int CompleteTag { get; set; }
	public int CurrentComplete { get; set; }
	public string ExtraParam { get; set; }
	public int MissionStage{get;set;}
	
	public bool IsComplete ()
	{
		
		// Progress at or past the target counts as done. For example, CurrentComplete 5 with
		// CompleteTag 3 is complete, and a CompleteTag of 0 or less is complete from the start.
		if (CurrentComplete >= CompleteTag) {
			return true;
		}
		return false;
	}
	
	public bool IsReceive { get; set; }
	
	public int RewardCoin { get; set; }
	public int RewardDiamond { get; set; }
	public int RewardExpr { get; set; }
	public int RewardAction { get; set; }

	/// <summary>
	/// Complete missions compare greater, so an ascending sort puts them after unfinished ones.
	/// </summary>
	public int CompareTo (object obj)
	{
		BaseMission item = obj as BaseMission;
		if (IsComplete () != item.IsComplete ()) {
			return IsComplete () ? 1 : -1;
		}
		// Two missions in the same completion state compare equal, so this method does not decide
		// their order relative to each other.
		return 0;
	}
}
