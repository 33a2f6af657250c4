/*
 * Lets the player grab one clock hand and steer it with the view-centre ray. While grabbed, the
 * hand's angle follows the point where that ray meets the hand's own rotation plane. Releasing the
 * accept button snaps the angle to the nearest 30 degrees. Any angle within 5 degrees of 180 locks
 * the hand, ends the grab and notifies the owning Clock.
 */
using UnityEngine;

public class ClockHand : Widget {
    const int hourSegmentDegrees = 30;
    
    public float Angle;

    internal Clock clock;
    
    bool isGrabbed;
    
    protected void LateUpdate() {
        if (!isGrabbed)
            return;

        // The plane passes through the hand, with its normal on the hand's local right, the axis
        // it turns about.
        var plane = new Plane(transform.right, transform.position);
        var ray = Camera.main.ViewportPointToRay(new Vector3(0.5f, 0.5f));
        var enter = 1f;
        if (!plane.Raycast(ray, out enter))
            return;

        var hitPoint = ray.GetPoint(enter);
        var dirVec = hitPoint - transform.position;
        // Atan2(z, y) gives the angle in that plane, and wrapping keeps it comparable with 180.
        Angle = MathEsc.WrapAngle360(Mathf.Atan2(dirVec.z, dirVec.y) * Mathf.Rad2Deg);
        if (Game.instance.Input.IsAcceptButtonUp) {
            isGrabbed = false;
            OnManipulateEnd();
            // For example, 47 degrees becomes 47/30 = 1.57, rounds to 2 and snaps to 60.
            var segment = Angle / hourSegmentDegrees;
            var wholeSegment = Mathf.RoundToInt(segment);
            Angle = wholeSegment * hourSegmentDegrees;
        }

        // The check also runs after a release snap, so releasing at 170 snaps to 180 and locks in
        // the same frame.
        if (Mathf.Abs(Angle - 180f) < 5f) {
            Angle = 180f;
            isGrabbed = false;
            
            if (clock != null) {
                clock.OnManualPositionLocked(this);
            }
            OnManipulateEnd();
        }
        
        transform.localRotation = Quaternion.Euler(Angle, 0f, 0f);
    }

    public override bool CanBeUsedByHeld(UseContext useContext) {
        return false;
    }

    public override bool CanUse(UseContext context) {
        return true;
    }

    public override void Use(UseContext context) {
        isGrabbed = true;
        OnManipulateBegin();
    }
}
