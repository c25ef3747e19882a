/*
 * Holds one player's ranking entry: rank, overall and attack/defend win-loss counts, last
 * challenge time, reward, name and profile, an embedded AccountGeneral and the previous rank as a
 * string. Each value is a get/set property over a private field. ServerData.userRanking holds this
 * type, and the static Instance slot lets one entry be shared.
 */
using System;
using UnityEngine;

public class Ranking {
    private uint Id;
    private uint PlayerId;
    private uint GroupId;
    /// <summary>
    /// Rank and the win/loss counts are uint, so they cannot go negative; pvpCount below is a
    /// signed int.
    /// </summary>
    private uint Rank;
    private uint Win;
    private uint Lose;
    private uint HeroId;
    /// <summary>
    /// Left unset, this is DateTime.MinValue.
    /// </summary>
    private DateTime LastChallenge;
    private string PlayerName;
    private string Reward;
    private string Profile;
    private AccountGeneral Accountgeneral;
    private uint DefendWin;
    private uint DefendLose;
    private uint AttackWin;
    private uint AttackLose;
    private int PvpCount;
    /// <summary>
    /// Exposed as LV, the same name PVPRank uses for level.
    /// </summary>
    private int lV;
    /// <summary>
    /// Stored as a string, unlike the numeric rank.
    /// </summary>
    private string PreRank;

    public uint id {
        get { return Id; }
        set { Id = value; }
    }

    public uint playerId {
        get { return PlayerId; }
        set { PlayerId = value; }
    }

    public uint groupId {
        get { return GroupId; }
        set { GroupId = value; }
    }

    public uint rank {
        get { return Rank; }
        set { Rank = value; }
    }

    public uint win {
        get { return Win; }
        set { Win = value; }
    }

    public uint lose {
        get { return Lose; }
        set { Lose = value; }
    }

    public uint heroId {
        get { return HeroId; }
        set { HeroId = value; }
    }

    public DateTime lastChallenge {
        get { return LastChallenge; }
        set { LastChallenge = value; }
    }

    public string playerName {
        get { return PlayerName; }
        set { PlayerName = value; }
    }

    public string reward {
        get { return Reward; }
        set { Reward = value; }
    }

    public string profile {
        get { return Profile; }
        set { Profile = value; }
    }

    public AccountGeneral accountgeneral {
        get { return Accountgeneral; }
        set { Accountgeneral = value; }
    }

    public uint defendWin {
        get { return DefendWin; }
        set { DefendWin = value; }
    }

    public uint defendLose {
        get { return DefendLose; }
        set { DefendLose = value; }
    }

    public uint attackWin {
        get { return AttackWin; }
        set { AttackWin = value; }
    }

    public uint attackLose {
        get { return AttackLose; }
        set { AttackLose = value; }
    }

    public int pvpCount {
        get { return PvpCount; }
        set { PvpCount = value; }
    }

    public int LV {
        get { return lV; }
        set { lV = value; }
    }

    public string preRank {
        get { return PreRank; }
        set { PreRank = value; }
    }

    /// <summary>
    /// Never assigned in this class: it stays null until other code sets it, and every reader then
    /// sees that same entry.
    /// </summary>
    public static Ranking Instance;
}
