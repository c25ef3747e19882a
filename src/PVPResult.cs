/*
 * Body that NetManager.uploadPvpResult sends: the players involved, the result, the rewards and an
 * int updateTime.
 */
using UnityEngine;

public class PVPResult
{
	public uint playerId { get; set; }
	public uint groupId { get; set; }
	public int updateTime { get; set; }
	public uint srcId { get; set; }
	public uint againstId { get; set; } 
	public int result { get; set; }
	public int rewards { get; set; }
}
