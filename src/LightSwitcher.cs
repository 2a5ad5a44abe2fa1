/*
 * Toggles a light by interaction: one press tweens the switch to its start Z and lights it after a
 * random delay, a press during that wait cancels it, and a press while lit turns it off.
 * _enableCoroutine marks a pending enable and _isEnabled the lit state, and Interact picks its
 * branch from both.
 */
using System.Collections;
using UnityEngine;

public class LightSwitcher : MonoBehaviour, I_Interactable
{
    [Header("Settings")]
    [SerializeField] private Light _light;
    [SerializeField] GameObject _ligthSwitch;
    [SerializeField] float _duration;

    [Header("Delay")]
    [SerializeField, Min(0f)] private float _delayMin;
    [SerializeField, Min(0f)] private float _delayMax;
    [SerializeField] float _ZStartPosition;
    [SerializeField] float _ZEndPosition;

    [SerializeField] private bool _isEnabled;

    private Coroutine _enableCoroutine;

    public void Interact(Transform playerTransform)
    {
        if (!_isEnabled)
        {
            // A running coroutine means the light is still waiting to come on, so this press
            // cancels it and moves the switch back.
            if(_enableCoroutine != null)
            {
                StopCoroutine(_enableCoroutine);
                _enableCoroutine = null;

                if(_ligthSwitch != null)
                {
                    LeanTween.moveLocalZ(_ligthSwitch, _ZEndPosition, _duration);
                }
            }
            else
            {
                if (_ligthSwitch != null)
                {
                    LeanTween.moveLocalZ(_ligthSwitch, _ZStartPosition, _duration);
                }

                _enableCoroutine = StartCoroutine(EnableLightWithRandomDelay());
            }

            return;
        }

        if (_enableCoroutine != null)
        {
            StopCoroutine(_enableCoroutine);
            _enableCoroutine = null;
        }

        _isEnabled = false;

        if (_light != null)
        {
            _light.enabled = false;
        }

        if (_ligthSwitch != null)
        {
            LeanTween.moveLocalZ(_ligthSwitch, _ZEndPosition, _duration);
        }
    }

    private IEnumerator EnableLightWithRandomDelay()
    {
        // Ordering the bounds keeps the range valid if the inspector values are swapped, e.g. min
        // 2, max 0.5 still gives a delay from 0.5 to 2.
        var minDelay = Mathf.Min(_delayMin, _delayMax);
        var maxDelay = Mathf.Max(_delayMin, _delayMax);
        var delay = Random.Range(minDelay, maxDelay);

        if (delay > 0f)
        {
            yield return new WaitForSeconds(delay);
        }

        // Clearing the handle makes the next Interact take the switch-off path, not the cancel
        // path.
        _enableCoroutine = null;
        _isEnabled = true;

        if (_light != null)
        {
            _light.enabled = true;
        }
    }
}
