/// <summary>
/// Static run results read by the game-over scene; Reset clears them.
/// </summary>
public static class GameData
{
    public static EnemyData EnemyDataKilled;
    public static int Kills;

    public static void Reset()
    {
        EnemyDataKilled = null;
        Kills = 0;
    }

}
