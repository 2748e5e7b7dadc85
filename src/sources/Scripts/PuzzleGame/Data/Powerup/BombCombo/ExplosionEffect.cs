/*
 * Destroys its GameObject destroyDelay seconds (0.25 by default) after Start.
 */
using UnityEngine;

public class ExplosionEffect : MonoBehaviour
{
    public float destroyDelay = 0.25f;

    void Start()
    {
        float startDelay = 0;
        Destroy(this.gameObject, startDelay + destroyDelay);
    }
}
