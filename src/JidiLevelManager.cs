using System.Collections.Generic;
using System.Linq;

/// <summary>
/// A base level: its enemy points, in forts numbered from 1, each with points numbered from 1.
/// </summary>
public class JidiLevelManager : LevelManager
{
    public List<JidiEnemyPoint> JidiEnemyPoints = new List<JidiEnemyPoint>();

    public int GetTotalFortPointNumber()
    {
        return JidiEnemyPoints.Count > 0 ? JidiEnemyPoints.Max(point => point.FortNumber) : 0;
    }

    public List<JidiEnemyPoint> GetJidiEnemyPointsByPointNumber(int fortNumber, int pointNumber)
    {
        return JidiEnemyPoints.FindAll(point => point.FortNumber == fortNumber && point.PointNumber == pointNumber);
    }
}
