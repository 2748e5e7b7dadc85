/*
 * Grid decoration that, when sent to a new position, aims a particle trail along the move and
 * plays it during the base movement. The trail stops lotusDelayDisable seconds after arrival,
 * using a wait object built once in Start.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class Lotus : GridDecoration {
    WaitForSeconds waitLotusEffect;

    public ParticleSystem lotusMoveEffect;
    public Transform lotusMoveTransform;
    public float lotusDelayDisable = 0.2f;
    public float offset = 0.2f;



    // Use this for initialization
    void Start() {
        lotusMoveEffect.gameObject.SetActive(false);
        waitLotusEffect = new WaitForSeconds(lotusDelayDisable);
    }

    void RotateParticle(Vector3 targetPosition) {
        var main = lotusMoveEffect.main;

        Vector3 direction = targetPosition - transform.position;

        // Angle of the move in degrees: a target straight above gives 90 and straight left gives
        // 180. The particle start rotation takes the same angle in radians.
        float angleOffsetFloat = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;


        Quaternion angleOffset = Quaternion.AngleAxis(angleOffsetFloat, Vector3.forward);
        float rot = angleOffset.eulerAngles.z * Mathf.Deg2Rad;
        main.startRotation = rot;
        lotusMoveTransform.rotation = angleOffset;
    }

    public override void MoveToTargetPosition(Vector3 targetPosition) {
        RotateParticle(targetPosition);
        lotusMoveEffect.gameObject.SetActive(true);
        lotusMoveEffect.Play();
        base.MoveToTargetPosition(targetPosition);
    }

    protected override IEnumerator Coroutine_MoveToPosition(Vector3 targetPosition) {
        yield return base.Coroutine_MoveToPosition(targetPosition);
        yield return waitLotusEffect;
        lotusMoveEffect.Stop();
    }
}
