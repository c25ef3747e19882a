/*
 * Holds one player's map progress for a chapter: ids, a chapter number and an ordered list of
 * sections, each kept in a private field behind a lowercase get/set property with no checks.
 */
using UnityEngine;
using System.Collections.Generic;

public class Map {
    private uint Id;
    private uint PlayerId;
    private uint GroupId;
    private int Chapter;
    /// <summary>
    /// Stays null until assigned; each Section carries one level's stars, lock flag, type and
    /// missions.
    /// </summary>
    private List<Section> Sections;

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

    public int chapter {
        get { return Chapter; }
        set { Chapter = value; }
    }

    public List<Section> sections {
        get { return Sections; }
        set { Sections = value; }
    }
}
