/*
 * Keeps an orthographic camera centred between two followed transforms. As they move apart it
 * widens the view and the background's scale with them, and it never shrinks below the minimum
 * size.
 */
using UnityEngine;

public class CameraFollowController : MonoBehaviour
{
    [SerializeField]
    private Transform background;
    [SerializeField]
    private float maxDeltaX = 20;
    [SerializeField]
    private float maxDeltaY = 15;
    [SerializeField]
    private float minCamScale = 10;
    [SerializeField]
    private float minBGScale = 2;
    [SerializeField]
    private float followSpeed = 0.5f;
    public Transform gregg;
    public Transform alice;
    Camera cam;
    void Start()
    {
        cam = transform.gameObject.GetComponent<Camera>();
    }
    void Update()
    {
        if (gregg == null || alice == null) { return; }
        // The target is the midpoint of both players in x and y. The camera keeps its own z so it
        // stays in front of the scene.
        Vector3 targetPos = new Vector3((gregg.position.x + alice.position.x) / 2, (gregg.position.y + alice.position.y) / 2, transform.position.z);
        // Each frame the camera lerps a fixed fraction of the way, so at 0.5 it closes half the
        // remaining gap per frame and the follow rate depends on frame rate.
        transform.position = Vector3.Lerp(transform.position, targetPos, followSpeed);
        //scale cam to players distance
        float camScaleX = minCamScale * (Mathf.Abs(gregg.position.x - alice.position.x) / maxDeltaX);
        // Each axis gives a size proportional to its separation: with minCamScale 10 and maxDeltaX
        // 20, players 30 apart in x give size 15.
        float camScaleY = minCamScale * (Mathf.Abs(gregg.position.y - alice.position.y) / maxDeltaY);
        // The larger axis decides the zoom. If that axis does not exceed minCamScale, the camera
        // falls back to the minimum size.
        if (camScaleX > camScaleY)
        {
            if (camScaleX > minCamScale)
            {
                cam.orthographicSize = camScaleX;
                // The background grows with the camera size: at size 15 with minBGScale 2 it
                // becomes (15*2)/10 = 3.
                background.localScale = new Vector3((camScaleX * minBGScale) / 10, (camScaleX * minBGScale) / 10, 1);
                return;
            }
            cam.orthographicSize = minCamScale;
            background.localScale = Vector3.one * minBGScale;
            return;
        }
        if (camScaleY > minCamScale)
        {
            cam.orthographicSize = camScaleY;
            background.localScale = new Vector3((camScaleY * minBGScale) / 10, (camScaleY * minBGScale) / 10, 1);
            return;
        }
        cam.orthographicSize = minCamScale;
        background.localScale = Vector3.one * minBGScale;
    }
}
