/// <summary>
/// Messages to HUD widgets; each name is also the Messenger message that carries the value.
/// </summary>
public enum UIMsg
{
    None,
    AllyHeadHp,
    PlayerHeadHp,
    GamingPlayerHP,
    GamingPlayerArmor,
    GamingAlly1HP,
    GamingAlly2HP,
}
