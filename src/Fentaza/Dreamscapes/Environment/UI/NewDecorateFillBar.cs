/*
 * Drives a world-anchored progress bar built on a Filled UI Image. Awake hides the bar and caches
 * its RectTransform. Callers then position it, either over a scene Transform via the injected
 * canvas or directly, show it with Activate(true), and run TweenSlider to fill it linearly to
 * full. Activate(false) hides it again, stops any running tween and resets the fill to zero, ready
 * for the next use.
 */
using AdvancedInspector;
using DG.Tweening;
using Vellaro.UI;
using System;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Fentaza.Dreamscapes.Environment.UI
{
    public class NewDecorateFillBar : MonoBehaviour
    {
        /// <summary>
        /// Only shown in the inspector while FillImageIsValid passes, because fillAmount has a
        /// visible effect only on a Filled image.
        /// </summary>
        [Inspect("FillImageIsValid"), RangeValue(0f, 1f)]
        public float FillAmount { get { return fillImage.fillAmount; } set { fillImage.fillAmount = value; } }

        /// <summary>
        /// Lazily fetched so callers such as SetTarget still work if they run before Awake has
        /// cached it.
        /// </summary>
        public RectTransform RectTransform
        {
            get
            {
                if (rectTransform == null)
                {
                    rectTransform = GetComponent<RectTransform>();
                }
                return rectTransform;
            }
        }

        /// <summary>
        /// Canvas used to convert a target's position into this bar's anchored canvas coordinates.
        /// </summary>
        [Inject(Id = "EnvironmentConstant")]
        private Canvas canvas;

        [SerializeField, Help("FillImageHelp")]
        private Image fillImage;
        
        private RectTransform rectTransform;
        private Tweener sliderTweener;

        /// <summary>
        /// Deactivation kills the tween without completing it, so a pending completion callback
        /// does not fire, and then resets the fill so the next TweenSlider starts from empty.
        /// </summary>
        public void Activate(bool isActive)
        {
            gameObject.SetActive(isActive);

            if (!isActive)
            {
                if (sliderTweener != null)
                {
                    sliderTweener.Kill();
                }

                FillAmount = 0f;
            }
        }

        public void SetTarget(Transform target)
        {
            RectTransform.anchoredPosition = UguiUtils.GetCanvasSpacePosition(canvas, target);
        }

        /// <summary>
        /// Drops z and writes x and y to the transform's position, so z becomes zero.
        /// </summary>
        public void SetPosition(UnityEngine.Vector3 position)
        {
            UnityEngine.Vector2 pos = new UnityEngine.Vector2(position.x, position.y);
            transform.position = pos;
        }
        
        public void SetPosition(UnityEngine.Vector2 position)
        {
            transform.position = position;
        }

        /// <summary>
        /// Tweens from the current fill to 1 at a constant rate. For example, from 0 with the
        /// default 0.5 s duration, the fill is 0.5 at 0.25 s. The callback runs only if the tween
        /// reaches its end.
        /// </summary>
        public void TweenSlider(float duration = 0.5f, Action onCompleteCallback = null)
        {
            sliderTweener = fillImage.DOFillAmount(1f, duration);
            sliderTweener.SetEase(Ease.Linear);

            if (onCompleteCallback != null)
            {
                sliderTweener.OnComplete(()
                    =>
                {
                    onCompleteCallback();
                });
            }

            sliderTweener.Play();
        }

        /// <summary>
        /// Starts hidden, so the bar appears only after Activate(true).
        /// </summary>
        private void Awake()
        {
            rectTransform = GetComponent<RectTransform>();
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Inspector help: an error message for a missing image or a non-Filled image, and an empty
        /// message otherwise.
        /// </summary>
        private HelpItem FillImageHelp()
        {
            if (fillImage == null)
            {
                return new HelpItem(HelpType.Error, "Assign fill image");
            }

            if (fillImage.type != Image.Type.Filled)
            {
                return new HelpItem(HelpType.Error, "Image type must be 'Filled'");
            }

            return new HelpItem(HelpType.None, string.Empty);
        }

        private bool FillImageIsValid()
        {
            if (fillImage == null)
            {
                return false;
            }

            return fillImage.type == Image.Type.Filled;
        }
    }
}
