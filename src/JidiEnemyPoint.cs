/// <summary>
/// Plain data for one enemy entry at a fort point. JidiWaveManager gets a list of these per point
/// and joins the first SpawnPoint and every JidiEnemyName into one attack-point list.
/// </summary>
public class JidiEnemyPoint
{
    public int FortNumber;
    public int PointNumber;
    public int AttackNumber;
    public bool IsJidiPlayer;
    public string SpawnPoint;
    public string JidiEnemyName;

    public JidiEnemyPoint()
    {
    }
    public JidiEnemyPoint(int fortNumber, int pointNumber, int attackNumber, bool isJidiPlayer, string spawnPoint, string jidiEnemyName)
    {
        FortNumber = fortNumber;
        PointNumber = pointNumber;
        AttackNumber = attackNumber;
        IsJidiPlayer = isJidiPlayer;
        SpawnPoint = spawnPoint;
        JidiEnemyName = jidiEnemyName;
    }
}
