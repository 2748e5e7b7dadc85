/*
 * Makes the Button on this object unclickable when it starts, then clickable again after delayTime
 * seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DelayedEnableButton : MonoBehaviour
{
    private Button _button;
    public float delayTime = 3.0f;

    void Awake()
    {
        _button = GetComponent<Button>();
    }

    void Start()
    {
        _button.interactable = false;
        StartCoroutine(EnablingButton());
    }

    System.Collections.IEnumerator EnablingButton () {
        // WaitForSeconds uses scaled time, so a time scale of zero keeps the button disabled.
        yield return new WaitForSeconds (delayTime);

        _button.interactable = true;
    }
}
