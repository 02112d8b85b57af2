/*
 * Shows a splash logo that tweens to white over 3 s after _delay, then loads the next scene
 * _timeToContinue later. Pressing Escape loads it at once.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Splash : MonoBehaviour
{
    [SerializeField] private float _delay = 2f;
    [SerializeField] private float _timeToContinue = 6f;
    [SerializeField] private Image _logo;
    /// <summary>
    /// Making Start a coroutine lets Unity run the timed sequence without per-frame bookkeeping.
    /// </summary>
    IEnumerator Start()
    {
        yield return new WaitForSeconds(_delay);
        _logo.DOColor(Color.white, 3f);
        yield return new WaitForSeconds(_timeToContinue);
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);
        }
    }
}
