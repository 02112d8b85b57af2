/*
 * Global callback notified with each enemy as it dies.
 */
using System;

public static class GameEvents
{
    public static Action<Enemy> EnemyDead;
}
