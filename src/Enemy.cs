/*
 * Runs one enemy. Init copies stats from an EnemyData asset and spawns its visual prefab as a
 * child. Tick walks the enemy toward the player each time it is called, and Hit removes one hit
 * point, triggering death at zero. Death raises GameEvents.EnemyDead, counts a kill, flings the
 * enemy sideways with spinning tweens and destroys it after three seconds.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Rendering;

public class Enemy : MonoBehaviour
{
    public enum EnemyType
    {
        Blue,
        Red,
    }

    public EnemyData Data { get; private set; }
    public EnemyType Type { get; private set; }
    public AudioSource AudioSource { get; private set; }
    public Animator Animator { get; private set; }

    private float _speed;
    private int _hp;

    private SortingGroup _sortingGroup;

    public void Init(EnemyData enemyData, EnemyType type)
    {
        Data = enemyData;
        _speed = enemyData.Speed;
        _hp = enemyData.HitPoints;
        Type = type;
        Instantiate(enemyData.Prefab, transform);
        AudioSource = GetComponentInChildren<AudioSource>();
        Animator = GetComponentInChildren<Animator>();
        _sortingGroup = GetComponent<SortingGroup>();

        if (AudioSource != null)
        {
            // Looping audio starts at a random offset within the clip.
            AudioSource.time = Random.Range(0, AudioSource.clip.length);
        }
    }

    public void Stop()
    {
        Animator.SetBool("Walk", false);
    }

    public void Tick(float speedMultiplier)
    {
        // Once hit points reach zero, the enemy no longer moves.
        if (_hp <= 0)
        {
            return;
        }

        Animator.SetBool("Walk", true);
        var direction = PlayerLocator.Instance.transform.position - transform.position;
        var normDirection = direction.normalized;
        transform.Translate(normDirection * _speed * Time.deltaTime * speedMultiplier);
    }
    void Update()
    {

        // Lower enemies draw in front: a y of 1.2345 gives floor(-1234.5) = -1235.
        _sortingGroup.sortingOrder = Mathf.FloorToInt(transform.position.y * -1000);
    }

    public bool Hit()
    {
        _hp--;
        if (_hp <= 0)
        {
            Die();
        }

        return _hp <= 0;
    }

    private void Die()
    {
        GameEvents.EnemyDead.Invoke(this);
        Animator.SetBool("Dead", true);

        // Twenty yoyo loops of 0.1 s give a 2 s spin. Blue enemies fly left and red ones right,
        // tilted by 0 to 44 degrees, travelling 25 units over 2.5 s.
        transform.DORotate(new Vector3(0, 0, Type == EnemyType.Blue ? 90f : -90f), 0.1f).SetLoops(20, LoopType.Yoyo).SetEase(Ease.Linear);
        transform.DOMove(transform.position + Quaternion.AngleAxis(Random.Range(0, 45), Vector3.forward) * (Type == EnemyType.Blue ? Vector3.left : Vector3.right) * 25, 2.5f);
        GameData.Kills++;
        StartCoroutine(Cleanup());
    }

    private IEnumerator Cleanup()
    {
        yield return new WaitForSeconds(3f);
        transform.DOKill();
        Destroy(gameObject);
    }
}
