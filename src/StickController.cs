/*
 * Moves, rotates and scales its object from touch events, in one of two states chosen through
 * SetState. OnDown records the start values and marks the touch as down. Move then either puts the
 * object at the touch point or, in RotateScale, runs OnScale and then OnRotate. OnUp ends the
 * touch, so later moves are ignored until the next OnDown.
 */
using UnityEngine;

public class StickController : MonoBehaviour
{
    public RotateScaleTouch rotateScaleController;
    public MoveTouch moveController;
    public Transform center;
    public enum State
    {
        Move,
        RotateScale
    }
    State m_state;
    float originScale;
    float m_lastCenterDis;
    Vector3 m_lastFramePos;
    GameObject touchTarget;
    public void SetState(State state)
    {
        m_state = state;
    }
    public void OnDown(SpriteLayerInputManager.TouchEvent evt)
    {
        originScale = this.transform.localScale.z;
        // The distance from the touch to center's local position serves as the reference for the
        // first OnScale.
        m_lastCenterDis = Vector3.Distance(evt.position, center.localPosition);
        // The previous touch point, which OnRotate needs to measure the angle moved.
        m_lastFramePos = evt.position;
        touchTarget = evt.pressObject;
        isDown = true;
    }
    //evt.position:Press drag end position 
    //evt.pressPosition:Press start position
    //evt.lastPosition: Last Frame Position

    bool isDown = false;
    public void Move(SpriteLayerInputManager.TouchEvent evt)
    {
        if (!isDown)
        {
            return;
        }
        switch (m_state)
        {
            case State.Move:
                // The object follows the finger directly, with z fixed at 1.
                this.transform.position = new Vector3(evt.position.x, evt.position.y, 1);
                break;
            case State.RotateScale:
                OnRotateScale(evt);
                break;
            default:
                break;
        }

    }
    public void OnUp(SpriteLayerInputManager.TouchEvent evt)
    {
        isDown = false;
    }

    void OnRotateScale(SpriteLayerInputManager.TouchEvent evt)
    {
        OnScale(evt);
        OnRotate(evt);
    }

    void OnRotate(SpriteLayerInputManager.TouchEvent evt)
    {
        var direct = evt.position - evt.pressPosition;
        var dis = Vector3.Distance(evt.position, center.localPosition);

        var c1 = m_lastFramePos;
        var c2 = evt.position;
        // The sign of the cross product's z gives the direction: it is positive when c2 lies
        // counter-clockwise from c1 around the world origin, and that turns the object the
        // positive way.
        var cross = Vector3.Cross(c1, c2);
        m_lastFramePos = c2;
        var sign = cross.z > 0 ? 1 : -1;
       // Vector3.Angle is unsigned, from 0 to 180, so the sign is applied separately. The angle is
       // also multiplied by 10, so 1.5° between events turns the object 15°.
       var rotateAngle =  sign *Vector3.Angle(c1, evt.position)*10;
        //转动1 因为angle永远是0~180度，所以需要取反处理
		this.transform.Rotate(0, 0, rotateAngle);

    }



    void OnScale(SpriteLayerInputManager.TouchEvent evt)
    {
        var direct = evt.position - evt.pressPosition;
        var dis = Vector3.Distance(evt.position, evt.pressPosition);
        var scale = evt.detal.magnitude;
        // The scale becomes the 2D distance from the touch to the object's local position, clamped
        // to 0.3..2; for example, a distance of 1.2 gives 1.2 and a distance of 5 gives 2.
        var newDis = Vector2.Distance(evt.position, this.transform.localPosition);
        int sign =  newDis > m_lastCenterDis ? 1 : -1;
        originScale = newDis;

        originScale = Mathf.Clamp(originScale, 0.3f, 2);
		this.transform.localScale = new Vector3(originScale, originScale, originScale);

        m_lastCenterDis = newDis;
    }
}
