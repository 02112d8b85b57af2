/*
 * Asset for one kind of enemy, holding its prefab, speed, hit points, energy reward and game-over
 * text.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Brinofen/Enemy Data")]
public class EnemyData : ScriptableObject
{
    public GameObject Prefab;
    public float Speed;
    public int EnergyGain;
    public int HitPoints;
    public string DisplayName;
    public string Taunt;
}
