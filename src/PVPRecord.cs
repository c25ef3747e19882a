/*
 * Describes one past PVP fight in a player's record list: source and target ids, role, result,
 * rank change, and the opponent's name, profile and level, with updateTime held as a long.
 */
using UnityEngine;

public class PVPRecord {
    public uint id { get; set; }
    public uint groupId { get; set; }
    public uint srcPlayerId { get; set; }
    public uint targetPlayerId { get; set; }
    public int role { get; set; }
    public int result { get; set; }
    public int rankChange { get; set; }
    public string fightName { get; set; }
    public string fightProfile { get; set; }
    public int fightLevel { get; set; }

	public long updateTime { get; set; }
}
