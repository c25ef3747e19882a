/*
 * Mirrors one player's PVP standing as auto-properties: attack and defend tallies, overall wins
 * and losses, score, rank and coins, with a derived win percentage.
 */
using UnityEngine;

public class PVPRank
{
    public uint id { get; set; }
    public uint groupId { get; set; }
    public uint playerId { get; set; }
    public int pvpGroup { get; set; }
    public int defendWin { get; set; }
    public int defendLose { get; set; }
    public int attackWin { get; set; }
    public int attackLose { get; set; }
    public int victoryScore { get; set; }
    public int rank { get; set; }
    public int score { get; set; }
    public int win { get; set; }
    public int lose { get; set; }
    public string playerName { get; set; }
    public string profile { get; set; }
    public int LV { get; set; }
    public int pvpCoins { get; set; }

    /// <summary>
    /// Returns a percent, not a fraction: win=3 and lose=1 give 1.0f*3/4*100 = 75. The 1.0f forces
    /// float division, and with no games played it returns 0 instead of dividing by zero.
    /// </summary>
    public float VictoryRate {
        get {
            if (win + lose > 0) {
                return 1.0f * win / (win + lose) * 100f;
            }
            else {
                return 0.0f;
            }
        }
    }
}
