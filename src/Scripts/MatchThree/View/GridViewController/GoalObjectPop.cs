/*
 * A pooled goal icon that pops on the board and then flies to its goal panel. GoalObjectPool may
 * call SetAnimator, then calls Respawn, which copies the source position, rotation and scale, sets
 * the sprite and target panel, and triggers "Pop". OnAnimationEnd starts the flight: it waits
 * startDelay, moves along an arc while scaling toward the panel's size, and holds still while the
 * game is ON_PAUSE. At the end it fires goalRefreshSignal with the goal data, raises eventOnArrive
 * and deactivates itself.
 */
using System.Collections;
using System.Collections.Generic;
using TorveVik.Data.AAD;
using Fentaza.Dreamscapes;
using Fentaza.Dreamscapes.MatchThreeSignal;
using UnityEngine;
using System;
using Zenject;

public class GoalObjectPop : MonoBehaviour
{
    [Inject] GameController _gameController;

    public Transform goalObjectTransform;

    public SpriteRenderer spriteRenderer;
    public Animator additionalAnimator;

    /// <summary>
    /// Seconds to wait before the flight begins.
    /// </summary>
    public float startDelay;

    /// <summary>
    /// Added to the panel's lossyScale to give the final scale.
    /// </summary>
    public Vector3 scaleToUI;

    public AnimationCurve moveAnimationCurve;

    public event Action eventOnShow;

    public event Action eventOnArrive;

    [Header("Scaling Animation")]
    public Vector2 baseAdditionalScaleAlongMove;
    /// <summary>
    /// The curves, sampled at normalised flight time, scale each axis of
    /// baseAdditionalScaleAlongMove before it is added on top of the interpolated scale.
    /// </summary>
    public AnimationCurve additionalScaleXAlongMove, additionalScaleYAlongMove;

    [Header("Movement Animation")]
    public float yParabolicOffset = 1f;
    public float minTimeToArrive = 0.75f;
    /// <summary>
    /// Flight duration is picked at random between these bounds; with equal defaults, it is always
    /// 0.75 seconds.
    /// </summary>
    public float maxTimeToArrive = 0.75f;

    [Inject] private GoalRefreshSignal goalRefreshSignal;

    AbstractAssetData goalData;

    Transform _targetPanelTransform;

    Animator _animator;
    AudioSource _audioSource;

    // Use this for initialization
    void Awake()
    {
        _animator = GetComponent<Animator>();

        _audioSource = GetComponent<AudioSource>();
    }

    public void SetAnimator(RuntimeAnimatorController baseAnim,
        RuntimeAnimatorController addAnim)
    {
        if (_animator != null)
        {
            _animator.runtimeAnimatorController = baseAnim;
            // Rebind and one Update make the newly assigned controller take effect at once.
            _animator.Rebind();
            _animator.Update(Time.deltaTime);
        }

        if (additionalAnimator != null)
        {
            additionalAnimator.runtimeAnimatorController = addAnim;
            additionalAnimator.Rebind();
            additionalAnimator.Update(Time.deltaTime);
        }
    }

    public void Respawn(Transform trans, Sprite sprite,
        Transform targetPanel, AbstractAssetData aad)
    {
        transform.position = trans.position;

        goalObjectTransform.rotation = trans.rotation;
        goalObjectTransform.localScale = trans.localScale;

        goalData = aad;

        spriteRenderer.sprite = sprite;

        _targetPanelTransform = targetPanel;

        _animator.SetTrigger("Pop");

        if (eventOnShow != null)
        {
            eventOnShow();
        }
    }


    public void OnAnimationEnd()
    {
        StartCoroutine(MovingToTargetPanel());
    }

    IEnumerator MovingToTargetPanel()
    {
        float timer = 0;

        // This delay keeps counting while the game is paused, unlike the flight below.
        while (timer < startDelay)
        {
            timer += Time.deltaTime;
            yield return null;
        }

        _animator.applyRootMotion = true;

        timer = 0f;

        Vector3 originPos = transform.position;
        // The target is captured once, so later movement of the panel does not change the path.
        Vector3 targetPos = _targetPanelTransform.position;

        Vector3 originScale = goalObjectTransform.localScale;
        Vector3 targetScale = _targetPanelTransform.lossyScale
                              + scaleToUI;

        float timeToArrive = UnityEngine.Random.Range(minTimeToArrive,
            maxTimeToArrive);

        while (timer < 1f)
        {
            // While paused, the timer does not advance, so the icon holds its position and scale.
            if (_gameController.currentGameState != GameState.ON_PAUSE)
            {
                float h = Mathf.Sin(Mathf.PI * timer) * yParabolicOffset;
                // Position uses the eased value from moveAnimationCurve, while arc height and
                // scale use the raw timer.
                float degree = moveAnimationCurve.Evaluate(timer);
                transform.position = Vector3.Lerp(originPos, targetPos, degree) + Vector3.up * h;

                Vector3 bas = baseAdditionalScaleAlongMove;
                bas.x *= additionalScaleXAlongMove.Evaluate(timer);
                bas.y *= additionalScaleYAlongMove.Evaluate(timer);
                goalObjectTransform.localScale = Vector3.Lerp(originScale, targetScale, timer) + bas;

                // Advances by frame time over duration; for example, at 60 fps with 0.75 s, each
                // frame adds about 0.022.
                timer += Time.deltaTime / timeToArrive;
            }

            yield return null;
        }

        goalRefreshSignal.Fire(goalData);

        if (eventOnArrive != null)
        {
            eventOnArrive();
        }

        gameObject.SetActive(false);

        yield return null;
    }
}
