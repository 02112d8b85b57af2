/*
 * Fills the game-over screen from GameData: the kill count, the name and taunt of the enemy that
 * reached the player, and a copy of its prefab. Test mode overwrites GameData with inspector
 * values so this scene can run on its own.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameOverScene : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI _killsText;
    [SerializeField] private TextMeshProUGUI _defeatedByText;
    [SerializeField] private TextMeshProUGUI _tauntText;
    [SerializeField] private GameObject _prefabSpawn;
    [SerializeField] private List<EnemyData> _flippedEnemies;

    [Header("Test")]
    [SerializeField] private bool _testMode;
    [SerializeField] private int _testKills = 666;
    [SerializeField] private EnemyData _slainEnemy;

    void Start()
    {
        if (_testMode)
        {
            GameData.Kills = _testKills;
            GameData.EnemyDataKilled = _slainEnemy;
        }

        _killsText.text = GameData.Kills.ToString();
        // GameData.EnemyDataKilled is expected to be set before this scene starts, as Side does at
        // game over.
        _defeatedByText.text = GameData.EnemyDataKilled.DisplayName ;
        _tauntText.text = GameData.EnemyDataKilled.Taunt;
        Instantiate(GameData.EnemyDataKilled.Prefab, _prefabSpawn.transform);

        // Listed enemies are mirrored by negating the x scale of the spawn parent.
        if (_flippedEnemies.Contains(GameData.EnemyDataKilled))
        {
            _prefabSpawn.transform.localScale = new Vector3(-_prefabSpawn.transform.localScale.x, _prefabSpawn.transform.localScale.y, _prefabSpawn.transform.localScale.z);
        }
    }

    public void Click()
    {
        // Loads the scene at build index 1, a fixed index rather than one relative to the current
        // scene.
        SceneManager.LoadScene(1);
    }
}
