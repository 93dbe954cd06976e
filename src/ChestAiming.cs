/*
 * Rotates an aim bone on the chest while either rotate key is held, turning faster the longer the
 * key is held and slowing again after release. Turning past the forward or back limit flips the
 * character and mirrors the angle back inside the range. Each key press restarts a timer; when it
 * runs out, the bone is levelled and the aiming flag on the chest animator is cleared.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ChestAiming : MonoBehaviour {
    [SerializeField]
    private Player player;
    //chest rotation stuff
    [SerializeField]
    private float maxViewRotSpeed = 200;
    [SerializeField]
    private float minViewRotSpeed = 2;
    /// <summary>
    /// Current turn rate in degrees per second, clamped by Update between minViewRotSpeed and
    /// maxViewRotSpeed.
    /// </summary>
    private float currViewRotSpeed;
    [SerializeField]
    private float viewRotSpeedUp = 10;
    [SerializeField]
    private float viewRotSlowDown = 1;
    [SerializeField]
    private float aimResetTime = 3;
    [SerializeField]
    private float maxTiltBack = 90;
    [SerializeField]
    private float maxTiltForward = 90;
    [SerializeField]
    private Transform aimBone;
    //--setup--
    [SerializeField] [Header("Setup")]
    private KeyCode rotateRight = KeyCode.E;
    [SerializeField]
    private KeyCode rotateLeft = KeyCode.Q;

    void Start () {
        currViewRotSpeed = minViewRotSpeed;
    }

	void Update () {
        if (Input.GetKey(rotateLeft)) {
            player.chestAnimator.SetBool("isAiming", true);
            // Stopping all coroutines cancels the pending reset, so the reset delay always counts
            // from the latest frame a key was held.
            StopAllCoroutines();
            StartCoroutine(AimResetter());
            // The sign follows facing because Flip mirrors the x scale, so the same key turns the
            // same screen direction either way.
            RotateChest((currViewRotSpeed * Time.deltaTime) * (player.controller.m_FacingRight ? 1 : -1));
            currViewRotSpeed += viewRotSpeedUp * Time.deltaTime;
        } else if (Input.GetKey(rotateRight)) {
            player.chestAnimator.SetBool("isAiming", true);
            StopAllCoroutines();
            StartCoroutine(AimResetter());
            RotateChest((-currViewRotSpeed * Time.deltaTime) * (player.controller.m_FacingRight ? 1 : -1));
            currViewRotSpeed += viewRotSpeedUp * Time.deltaTime;
        } else {
            currViewRotSpeed -= viewRotSlowDown * Time.deltaTime;
        }
        currViewRotSpeed = Mathf.Clamp(currViewRotSpeed, minViewRotSpeed, maxViewRotSpeed);
    }

    private void RotateChest(float addRot) {
        aimBone.localRotation = Quaternion.Euler(0, 0, aimBone.localRotation.eulerAngles.z + addRot);
        float currRot = aimBone.localRotation.eulerAngles.z;
        // Euler z reads back between 0 and 360, so values just under 360 are forward tilts. With
        // maxTiltForward 90, anything between 180 and 270 is past the limit.
        if(currRot < (360 - maxTiltForward) && currRot > 180) {
            player.controller.Flip();
            // The overshoot is mirrored: at 250 degrees targetRot is -160, so the bone is set to
            // -70, which is 290 and inside the forward limit.
            float targetRot = maxTiltForward - currRot;
            aimBone.localRotation = Quaternion.Euler(0, 0, maxTiltForward + targetRot);
        }else if(currRot > maxTiltBack && currRot <= 180) {
            player.controller.Flip();
            // At 100 degrees with maxTiltBack 90 the overshoot is 10, so the bone is set to 80.
            float targetRot = currRot - maxTiltBack;
            aimBone.localRotation = Quaternion.Euler(0, 0, maxTiltBack - targetRot);
        }
        else {
            aimBone.localRotation = Quaternion.Euler(0, 0, currRot);
        }
    }
    private IEnumerator AimResetter() {
        yield return new WaitForSeconds(aimResetTime);
        aimBone.localRotation = Quaternion.Euler(0, 0, 0);
        player.chestAnimator.SetBool("isAiming", false);
    }
}
