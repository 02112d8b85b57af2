/*
 * Floating reward label that rises by _distance while its text and icon fade out over _duration,
 * then destroys itself when the rise ends.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;

public class EnergyUi : MonoBehaviour
{
    [SerializeField] private TextMeshPro _text;
    [SerializeField] private SpriteRenderer _icon;
    [SerializeField] private float _distance;
    [SerializeField] private float _duration;
    void Start()
    {
        transform.DOMoveY(transform.position.y + _distance, _duration).OnComplete(() =>  Destroy(gameObject));
        _text.DOFade(0, _duration);
        _icon.DOFade(0, _duration);
    }

    public void SetEnergyNum(int energy)
    {
        _text.text = $"+{energy}";
    }
}
