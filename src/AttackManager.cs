/*
 * Fires the area attack at the side SideManager reports as active, hitting enemies within
 * _aoeDistance of the player, and draws that radius as a scene gizmo.
 */
using DG.Tweening;
using UnityEngine;

public class AttackManager : MonoBehaviour
{
    [SerializeField] private SideManager _sideManager;
    [SerializeField] private float _aoeDistance;

    private Tweener _currentTween;

    public void Shoot()
    {
        // HitEnemies returns false when energy is too low, and then nothing else runs.
        if (_sideManager.GetSide().HitEnemies(_aoeDistance) == false)
        {
            return;
        }

        if (_currentTween != null && _currentTween.IsActive())
        {
            _currentTween.Kill();
        }


    }

    void OnDrawGizmos()
    {
        Gizmos.DrawWireSphere(transform.position, _aoeDistance);
    }
}
