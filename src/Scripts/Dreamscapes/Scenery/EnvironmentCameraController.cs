/*
 * Inspector test that tweens a camera over half a second to a target's x and y, keeping its own z,
 * while changing its orthographic size to 8.
 */
using UnityEngine;
using DG.Tweening;
using AdvancedInspector;

public class EnvironmentCameraController : MonoBehaviour
{
    [SerializeField] Camera cam;
    [SerializeField] Transform testTarget;

    [Inspect]
    public void Test()
    {
        Vector3 newPosition = new Vector3(testTarget.transform.position.x, testTarget.transform.position.y, cam.transform.position.z);
        cam.gameObject.transform.DOMove(newPosition, 0.5f).Play();
        cam.DOOrthoSize(8, 0.5f).Play();
    }
}
