/*
 * Makes the object bob up and down in local space forever. Start records its resting Y, then
 * StartFloating runs a linear yoyo tween that rises by floatingDistance and falls back, each leg
 * taking 0.5 seconds.
 */
using UnityEngine;
using DG.Tweening;
using Vellaro.Extension;

public class FairyView : MonoBehaviour
{
    [SerializeField]
    private float floatingDistance = 0.1f;
    private Tweener tweenerFloat;
    private float initY;

    public void StartFloating()
    {
        transform.localPosition = transform.localPosition.WithY(initY);

        // A tween that is already playing is kept, so repeated calls never stack loops.
        if (tweenerFloat != null && tweenerFloat.IsPlaying())
        {
            return;
        }
        tweenerFloat = transform.DOLocalMoveY(initY + floatingDistance, 0.5f, false).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear);
        tweenerFloat.Play();
    }

    // Start is called before the first frame update
    void Start()
    {
        initY = transform.localPosition.y;
        StartFloating();
    }
}
