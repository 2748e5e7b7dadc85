using UnityEngine;

public class RotateObjectOverTime : MonoBehaviour
{

    public float minRotationSpeed;
    public float maxRotationSpeed;

    Vector3 rotation;

    // Use this for initialization
    void Start()
    {
        rotation = Vector3.zero;

        rotation.z = Random.Range(minRotationSpeed, maxRotationSpeed);
    }

    // Update is called once per frame
    void Update()
    {
        transform.Rotate(rotation * Time.deltaTime);
    }
}
