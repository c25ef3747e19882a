/*
 * Holds an opponent's display data, PVP rank and equipment list, plus max HP and armor values that
 * are stored and returned without any checks.
 */
using System.Collections.Generic;

public class PVPPlayer
{
  public string name { get; set; }
  public string profile { get; set; }
  public int level { get; set; }
  public PVPRank pvpRank { get; set; }
  public List<Equipment> equipments { get; set; }

  const float DefaultMaxHP = 100000f;

  float _MaxHP;
  public float MaxHP {
    set {
      _MaxHP = value;
    }
    get {
      return _MaxHP;
    }
  }

  float _MaxArmor;
  public float MaxArmor {
    set {
      _MaxArmor = value;
    }
    get {
      return _MaxArmor;
    }
  }
}
