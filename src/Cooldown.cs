/*
 * Drives a UI bar that starts full and shrinks linearly to zero over a given duration, then calls
 * the supplied callback. Awake takes the bar's designed width as the full length and hides the bar
 * until StartCooldown runs.
 */
using System;
using System.Collections;
using UnityEngine;

public class Cooldown : MonoBehaviour
{
    [SerializeField] private RectTransform _cooldownBar;

    private float _cooldownStartTime;
    private float _maxBarLength;

    void Awake()
    {
        _maxBarLength = _cooldownBar.sizeDelta.x;
        _cooldownBar.sizeDelta = new Vector2(0, _cooldownBar.sizeDelta.y);
    }

    public void StartCooldown(float duration, Action onComplete)
    {
        _cooldownStartTime = Time.time;
        _cooldownBar.sizeDelta = new Vector2(_maxBarLength, _cooldownBar.sizeDelta.y);
        StartCoroutine(CooldownDuration(duration, onComplete));
    }

    private IEnumerator CooldownDuration(float duration, Action onComplete)
    {
        while (Time.time < _cooldownStartTime + duration)
        {
            // The width is the full length times the remaining fraction: with a full length of 200
            // and a duration of 3, the bar is 100 wide at 1.5 s.
            _cooldownBar.sizeDelta = new Vector2(_maxBarLength * (1- (Time.time-_cooldownStartTime) / duration), _cooldownBar.sizeDelta.y);
            yield return null;
        }
        _cooldownBar.sizeDelta = new Vector2(0, _cooldownBar.sizeDelta.y);
        onComplete();
    }
}
