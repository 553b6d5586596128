/*
 * Places four corner markers on screen around the target, framing the target's capsule collider as
 * seen by combatCam. Each frame, Update projects the target onto the screen. A width or height
 * offset of zero means the capsule has not yet been measured. When the target is cleared, the
 * offsets drop back to zero and the markers hide. ImageMarkers must hold no more than four
 * entries, because both ImageAnimation and the corner array have four slots.
 */
using UnityEngine;

public class NewTargeter : MonoBehaviour
{
    public Camera combatCam;
    public GameObject target;
    public RectTransform[] ImageMarkers;
    /// <summary>
    /// Filled in Start from the markers themselves, so any values assigned in the Inspector are
    /// overwritten.
    /// </summary>
    public ColorAnimation[] ImageAnimation = new ColorAnimation[4];

    private RectTransform rect;
    public bool highlighted;
    private float offset_w;
    private float offset_h;
    private CapsuleCollider capsule;

    private void Awake() {
        rect = GetComponent<RectTransform>();
    }

    private void Start() {
        offset_h = offset_w = 0F;
        for (int i = 0; i < ImageMarkers.Length; i++) {
            ImageMarkers[i].gameObject.SetActive(false);
            ImageAnimation[i] = ImageMarkers[i].GetComponent<ColorAnimation>();
            if (ImageAnimation[i]) {
                ImageAnimation[i].enabled = false;
            }
        }
    }
    private void Update() {
        if (target != null) {
            rect.position = combatCam.WorldToScreenPoint(target.transform.position);
            // If no CapsuleCollider is found in the target's parents, the lookup repeats every
            // frame and the markers stay hidden, as Start left them.
            if (offset_h == 0F || offset_w == 0F) {
                if (!capsule) { capsule = target.GetComponentInParent<CapsuleCollider>(); }
                if (capsule) {
                    // The offsets are the capsule's radius and height enlarged by 5%. Markers
                    // appear only once these are known, with their animation enabled to match
                    // highlighted.
                    offset_w = capsule.radius * 1.05F;
                    offset_h = capsule.height * 1.05F;
                    for (int i = 0; i < ImageMarkers.Length; i++) {
                        ImageMarkers[i].gameObject.SetActive(true);
                        if (ImageAnimation[i]) { ImageAnimation[i].enabled = highlighted; }
                    }
                }
            }
            SetCornerPositions();
        }
        else if (offset_h != 0F || offset_w != 0F) {
            offset_h = offset_w = 0F;
            capsule = null;
            SetImageAnimation(false);
        }
    }

    public void SetImageAnimation(bool isActive) {
        for (int i = 0; i < ImageMarkers.Length; i++) {
            // False disables the animation and hides each marker; true shows each marker and
            // enables its animation.
            if (!isActive) {
                if (ImageAnimation[i]) { ImageAnimation[i].enabled = false; }
                ImageMarkers[i].gameObject.SetActive(false);
            }
            else {
                ImageMarkers[i].gameObject.SetActive(true);
                if (ImageAnimation[i]) { ImageAnimation[i].enabled = isActive; }
            }
        }
    }

    private void SetCornerPositions() {
        Transform player = target.transform;
        Vector3 playerUp = Vector3.up;
        // The cross product of the camera-to-target direction with world up is horizontal, so the
        // markers spread sideways to the view and not along it.
        Vector3 right = Vector3.Cross(player.position - combatCam.transform.position, playerUp).normalized;
        Vector3[] corners = new Vector3[4];

        // Markers 0 and 1 sit 0.3 of the capsule height above the target position, and 2 and 3 sit
        // 0.4 below it.
        corners[0] = combatCam.WorldToScreenPoint(player.position - right * offset_w + playerUp * offset_h * 0.3F);
        corners[1] = combatCam.WorldToScreenPoint(player.position + right * offset_w + playerUp * offset_h * 0.3F);
        corners[2] = combatCam.WorldToScreenPoint(player.position - right * offset_w - playerUp * offset_h * 0.4F);
        corners[3] = combatCam.WorldToScreenPoint(player.position + right * offset_w - playerUp * offset_h * 0.4F);

        // These swaps square off the frame. Markers 0 and 2 share the larger x, 1 and 3 the
        // smaller x, 0 and 1 the larger y, and 2 and 3 the smaller y.
        if (corners[0].x < corners[2].x) corners[0].x = corners[2].x;
        else corners[2].x = corners[0].x;
        if (corners[1].x > corners[3].x) corners[1].x = corners[3].x;
        else corners[3].x = corners[1].x;
        if (corners[0].y < corners[1].y) corners[0].y = corners[1].y;
        else corners[1].y = corners[0].y;
        if (corners[2].y < corners[3].y) corners[3].y = corners[2].y;
        else corners[2].y = corners[3].y;

        for (int i = 0; i < ImageMarkers.Length; i++) {
            ImageMarkers[i].position = corners[i];
        }
    }
}
