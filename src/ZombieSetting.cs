using GameDataEditor;
/// <summary>
/// Record of a zombie (schema "Zombie"): the fields of an enemy.
/// </summary>
public class ZombieSetting : EnemySetting
{
    public ZombieSetting()
    {
    }
    public ZombieSetting(string key) : base(key)
    {
    }
}
