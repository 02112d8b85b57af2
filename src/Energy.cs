/*
 * Keeps one side's energy pool, which starts full at _maxEnergy and is shown as text. Killing an
 * enemy whose type differs from _type refills the pool by that enemy's EnergyGain and spawns a
 * floating +N label. Spending succeeds only when enough energy remains.
 */
using TMPro;
using UnityEngine;

public class Energy : MonoBehaviour
{
    [SerializeField] private Enemy.EnemyType _type;
    [SerializeField] private int _maxEnergy;

    [SerializeField] private TextMeshProUGUI _energyText;

    [SerializeField] private float _energyUiOffsetY = 1f;
    [SerializeField] private GameObject _energyUiPrefab;

    public int CurrentEnergy { get; private set; }

    void Awake()
    {
        GameEvents.EnemyDead += OnEnemyDead;
        CurrentEnergy = _maxEnergy;
        UpdateVisuals();
    }

    void OnDestroy()
    {
        GameEvents.EnemyDead -= OnEnemyDead;
    }

    private void OnEnemyDead(Enemy enemy)
    {
        if (enemy.Type == _type)
        {
            return;
        }

        IncreaseEnergy(enemy.Data.EnergyGain);
        Instantiate(_energyUiPrefab, enemy.transform.position + Vector3.up * _energyUiOffsetY, Quaternion.identity)
            .GetComponent<EnergyUi>().SetEnergyNum(enemy.Data.EnergyGain);
    }

    public bool ReduceEnergy(int amount)
    {
        // With 15 energy, a cost of 20 fails and leaves energy unchanged, while a cost of exactly
        // 15 succeeds and leaves 0.
        if (CurrentEnergy - amount < 0)
        {
            return false;
        }

        CurrentEnergy -= amount;
        UpdateVisuals();
        return true;
    }

    public void IncreaseEnergy(int amount)
    {
        CurrentEnergy = Mathf.Clamp(CurrentEnergy + amount, 0, _maxEnergy);
        UpdateVisuals();
    }

    public void UpdateVisuals()
    {
        _energyText.text = CurrentEnergy.ToString();
    }
}
