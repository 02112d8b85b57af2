/*
 * Controls which side the player faces. A switch is allowed only outside the cooldown. It
 * deactivates the other Side, activates the chosen one and moves the camera there, and when the
 * camera arrives, AttackManager fires at that side. Each switch also swaps to the one-button UI,
 * hides the start screen, changes the audio snapshot and starts a cooldown that blocks further
 * switches until the bar empties.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Audio;

public class SideManager : MonoBehaviour
{
    public enum SideType
    {
        /// <summary>
        /// None is -1 until the first switch; Left and Right double as indices into _sides.
        /// </summary>
        None = -1,
        Left = 0,
        Right = 1,
    }

    [SerializeField] private Transform _camera;
    [SerializeField] private Transform _cameraLeftPosition;
    [SerializeField] private Transform _cameraRightPosition;
    [SerializeField] private float _cameraTweenDuration = 0.3f;
    [SerializeField] private Side[] _sides;
    [SerializeField] private GameObject _defaultUI;
    [SerializeField] private GameObject _oneButtonUI;
    [SerializeField] private float _cooldownDuration = 3f;
    [SerializeField] private Cooldown _cooldown;

    private Tweener _currentTween;
    
    private int _activeSide = (int)SideType.None;

    private bool _isCooldown;

    [SerializeField] private AttackManager _attackManager;



    [SerializeField] private AudioMixerSnapshot _audioLeftSnapshot;

    [SerializeField] private AudioMixerSnapshot _audioRightSnapshot;

    [SerializeField] private GameObject _startScreen;

    void Awake()
    {
        for (int i = 0; i < _sides.Length; i++)
        {
            _sides[i].SetActive(false);
        }

        _defaultUI.SetActive(true);
        _oneButtonUI.SetActive(false);
        _startScreen.SetActive(true);
        StartCoroutine(RemoveStartScreen());

        // Clears kill data left over from a previous run.
        GameData.Reset();
    }

    private System.Collections.IEnumerator RemoveStartScreen()
    {
        // The start screen hides after 5 s, or sooner if the first switch happens before then.
        yield return new WaitForSeconds(5f);
        
        _startScreen.SetActive(false);
    }

    public void SwitchLeft()
    {
        if (_isCooldown)
        {
            return;
        }

        _sides[(int)SideType.Right].SetActive(false);
        // The side index is set before the tween, so the attack on arrival targets the new side.
        _activeSide = (int)SideType.Left;
        SwitchGeneric();

        _currentTween = _camera.DOMove(_cameraLeftPosition.position, _cameraTweenDuration)
            .OnComplete(() => { _attackManager.Shoot(); });
       

        _sides[(int)SideType.Left].SetActive(true);

        _audioRightSnapshot.TransitionTo(0f);

    }

    public void SwitchRight()
    {
        if (_isCooldown)
        {
            return;
        }

        _sides[(int)SideType.Left].SetActive(false);
        _activeSide = (int)SideType.Right;
        SwitchGeneric();

        _currentTween = _camera.DOMove(_cameraRightPosition.position, _cameraTweenDuration).OnComplete(() => { _attackManager.Shoot(); });

        _sides[(int)SideType.Right].SetActive(true);

        _audioLeftSnapshot.TransitionTo(0f);

    }

    public void SwitchGeneric()
    {
        // Kills an unfinished camera move so that its OnComplete shot does not fire.
        if (_currentTween != null && _currentTween.IsActive())
        {
            _currentTween.Kill();
        }

        _defaultUI.SetActive(false);
        _oneButtonUI.SetActive(true);
        _isCooldown = true;
        // The callback clears the flag when the Cooldown bar reaches zero.
        _cooldown.StartCooldown(_cooldownDuration, () => { _isCooldown = false; });
        _startScreen.SetActive(false);

    }

    public SideType GetSideType()
    {
        return (SideType)_activeSide;
    }

    public Side GetSide()
    {
        return _sides[_activeSide];
    }
}
