/*
 * Moves an isometric object from raw keyboard axes, at moveSpeed units per second.
 */
using Assets.UltimateIsometricToolkit.Scripts.Core;
using UnityEngine;

namespace Fentaza.Dreamscapes.Environment.Control
{
    [RequireComponent(typeof(IsoTransform))]
    public class SimplePlayerController : MonoBehaviour
    {
        IsoTransform isoTransform;
        [SerializeField] float moveSpeed = 2;
        void Awake()
        {
            isoTransform = GetComponent<IsoTransform>();
        }

        // Update is called once per frame
        void Update()
        {
            float newX = Input.GetAxisRaw("Horizontal") * moveSpeed * Time.deltaTime;
            float newY = Input.GetAxisRaw("Vertical") * moveSpeed * Time.deltaTime;

            // Vertical input drives the isometric z axis and height stays unchanged. At speed 2
            // and 60 frames per second, a held key moves about 0.033 units a frame.
            isoTransform.Translate(new Vector3(newX, 0, newY));

        }
    }
}
