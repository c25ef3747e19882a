/// <summary>
/// The kinds of items. The numbers index arrays and are sent to the server: the primary weapon is
/// slot 0 and the secondary slot 1 of the equipped guns, and Armor, Ally and Item are the server's
/// group numbers 2, 3 and 4.
/// </summary>
public enum ItemTypes
{
    Undefine = -1,
    PrimaryWeapon = 0,
    SecondaryWeapon = 1,
    Armor = 2,
    Ally = 3,
    Item = 4,
    MainWeapon = PrimaryWeapon,
    Secondary = SecondaryWeapon,
    Gadget = Item
}
