/*
 * Runs one half of the battlefield. It spawns enemies of one type at its spawn points, moves them
 * toward the player with a speed multiplier that grows over time, and ends the run when any enemy
 * gets within _gameOverDistance. While this side is active, the shooter sprite shows. After
 * _enemyStopTimeWhenActive has passed, this side's enemies halt, and spawning and the clock pause.
 * HitEnemies spends energy and damages every enemy in range, removing dead ones from the list.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Random = UnityEngine.Random;

public class Side : MonoBehaviour
{
    [SerializeField] private Enemy.EnemyType _enemyType;
    [SerializeField] private GameObject _enemyPrefab;
    [SerializeField] private float _timeToSpawn = 5f;
    [SerializeField] private float _timeToSpawnMulPerSecond = 0.99f;
    [SerializeField] private EnemyData[] _enemyData;
    [SerializeField] private Transform[] _spawnPoints;
    [SerializeField] private Transform _enemyParent;
    [SerializeField] private int _hitEnergyCost = 20;
    [SerializeField] private float _enemyStopTimeWhenActive = 0.5f;
    [SerializeField] private float _knockback = 1f;
    [SerializeField] private float _speedMultiplierIncreasePerSecond = 0.05f;

    [SerializeField] private Energy _energy;

    [SerializeField] private GameObject _gameOverScreen;
    [SerializeField] private float _gameOverDistance;

    [SerializeField] private GameObject _bob;
    [SerializeField] private GameObject _bobShoot;
    [SerializeField] private AudioSource _bobShootAudio;
    [SerializeField] private float _bobShootDelay = 0.1f;
    [SerializeField] private float _bobShootDuration = 0.3f;


    private bool _isActive;
    /// <summary>
    /// A value of -1 means nothing has spawned yet, so the first pick is unrestricted.
    /// </summary>
    private int _lastSpawnPoint = -1;
    private float _timePassed;
    /// <summary>
    /// Counts only time when the side is not frozen, and drives the speed multiplier.
    /// </summary>
    private float _totalTime;
    private float _activeTime;

    private List<Enemy> _enemies = new List<Enemy>();

    private bool _isStopped;

    void Start()
    {
        _bobShoot.SetActive(false);
        _bob.SetActive(false);
        _gameOverScreen.SetActive(false);
        SpawnEnemy();
    }

    public void SetActive(bool isActive)
    {
        _bob.SetActive(isActive);
        _isActive = isActive;
        if (_isActive)
        {
            // The freeze in Update begins _enemyStopTimeWhenActive after this moment.
            _activeTime = Time.time;
            StartCoroutine(ShootAnim());
        }

    }

    private void Update()
    {
        // Returning here skips time accumulation, spawning and movement, so this side's difficulty
        // does not grow while the player faces it.
        if (_isActive && Time.time > _activeTime + _enemyStopTimeWhenActive)
        {
            if (!_isStopped)
            {
                foreach (Enemy enemy in _enemies)
                {
                    enemy.Stop();
                }
            }
            else
            {
                _isStopped = true;
            }

            return;
        }

        _isStopped = false;

        _totalTime += Time.deltaTime;

        SpawnEnemies();
        TickEnemies();
    }

    private void SpawnEnemies()
    {
        _timePassed += Time.deltaTime;
        if (_timePassed >= _timeToSpawn)
        {
            _timePassed -= _timeToSpawn;
            // The interval shrinks once per spawn: 5, 4.95, then 4.9005 s with the defaults.
            _timeToSpawn *= _timeToSpawnMulPerSecond;
            SpawnEnemy();
        }
    }

    private void TickEnemies()
    {
        foreach (Enemy enemy in _enemies)
        {
            // The multiplier is 1 + total time × rate, so after 60 s at 0.05 it is 4.
            enemy.Tick(1f + _totalTime * _speedMultiplierIncreasePerSecond);

            if ((enemy.transform.position - PlayerLocator.Instance.transform.position).magnitude < _gameOverDistance)
            {
                // Records which enemy reached the player, for the game-over scene to show.
                GameData.EnemyDataKilled = enemy.Data;
                GameOver();
            }
        }
    }

    private void GameOver()
    {
        // A visible screen means game over has already started, so further triggers during the 2 s
        // delay start no more scene loads.
        if (_gameOverScreen.activeInHierarchy)
        {
            return;
        }

        _gameOverScreen.SetActive(true);
        StartCoroutine(DelayedGoToScene());
    }

    private IEnumerator DelayedGoToScene()
    {
        yield return new WaitForSeconds(2f);
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);
    }

    public void SpawnEnemy()
    {
        int spawnPoint;
        // Rerolls until the index differs from the previous spawn's.
        do
        {
            spawnPoint = Random.Range(0, _spawnPoints.Length);

        } while (_lastSpawnPoint == spawnPoint);

        _lastSpawnPoint = spawnPoint;
        var spawnPos = _spawnPoints[spawnPoint].position;

        var enemyObj = Instantiate(_enemyPrefab, spawnPos, Quaternion.identity, _enemyParent);
        var enemy = enemyObj.GetComponent<Enemy>();
        enemy.Init(_enemyData[Random.Range(0, _enemyData.Length)], _enemyType);

        _enemies.Add(enemy);

        enemy.name = enemy.Data.name;
    }

    public bool HitEnemies(float distance)
    {
        if (_energy.ReduceEnergy(_hitEnergyCost))
        {
            // Walks the list backward so that RemoveAt does not shift enemies not yet visited.
            for (int i = _enemies.Count - 1; i >= 0; i--)
            {
                var enemy = _enemies[i];
                if ((enemy.transform.position - PlayerLocator.Instance.transform.position).magnitude <= distance)
                {
                    // Hit returns true when the enemy died. Survivors are pushed by _knockback,
                    // left if blue and right if red.
                    if (enemy.Hit())
                    {
                        _enemies.RemoveAt(i);
                    }
                    else
                    {
                        enemy.transform.Translate((enemy.Type == Enemy.EnemyType.Blue ? Vector3.left : Vector3.right) * _knockback);
                    }
                }
            }

            // Returns true whenever the energy was paid, even if no enemy was in range.
            return true;
        }

        return false;
    }

    private IEnumerator ShootAnim()
    {
        // After _bobShootDelay, plays the shot sound and shows _bobShoot for _bobShootDuration.
        yield return new WaitForSeconds(_bobShootDelay);
        _bobShootAudio.Play();
        _bobShoot.SetActive(true);
        yield return new WaitForSeconds(_bobShootDuration);
        _bobShoot.SetActive(false);
    }
}
