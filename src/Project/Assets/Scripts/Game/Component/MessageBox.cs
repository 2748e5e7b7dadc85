/*
 * Pop-up message panel: Show resets colours and scale, plays a scale pop and schedules Hide after
 * lifeTime seconds; Hide fades text and image out and deactivates the object when the image fade
 * ends.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class MessageBox : MonoBehaviour
{
    private Image uiImage;
    private Text uiText;

    private Color originalTextColor;
    private Color originalImageColor;

    [SerializeField]
    private float lifeTime = 2.0f;

    private void Awake()
    {
        uiText = GetComponentInChildren<Text>();
        uiImage = GetComponentInChildren<Image>();

        // Colours are captured once so that ResetUi can undo the alpha fades of an earlier Hide.
        originalTextColor = uiText.color;
        originalImageColor = uiImage.color;
    }


    #region Public Functions

    public void Show()
    {
        gameObject.SetActive(true);
        ResetUi();
        // Scale grows from 1 to 2 over 0.3 s, then the delayed tween settles it at 1.6 over 0.2 s,
        // ending 0.5 s after Show.
        transform.DOScale(new Vector3(2, 2, 1), .3f).Play();
        transform.DOScale(new Vector3(1.6f,1.6f,1), .2f).SetDelay(0.3f).Play();
        // With the default lifeTime of 2, the fade starts 2 s after Show and the object
        // deactivates about 1 s later.
        StartCoroutine(WaitForHide(lifeTime));
    }

    public void Hide()
    {
        uiText.DOFade(0, 1f).Play();
        uiImage
            .DOFade(0, 1f)
            .Play()
            .OnComplete(() =>
            {
                gameObject.SetActive(false);
            });
    }

    public void SetText(string text)
    {
        uiText.text = text;
    }

    #endregion

    #region Private Functions

    private void ResetUi()
    {
        transform.localScale = Vector3.one;
        uiText.color = originalTextColor;
        uiImage.color = originalImageColor;
    }

    private IEnumerator WaitForHide(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        Hide();
    }

    #endregion
}
