/*
 * Lets the player spin a 3D model around its vertical axis by dragging a UI element; the model
 * then coasts and snaps to the nearest quarter turn. InitEventsSystem wires pointer down, drag and
 * up on UI_Element to PressEvent, DragEvent and ReleaseEvent. These rotate the model directly and
 * record the speed and direction of the last move. While no pointer is held, Update lowers that
 * speed by DeclerationSpeed each frame and, once it falls below 1, tweens the model to the angle
 * from GetClosestRotationFromInput. That method also broadcasts the current facing as an index
 * from 0 to 3.
 */
using DG.Tweening;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Panel_RotateCharacters3D : MonoBehaviour
{
    public Graphic UI_Element;
    public Transform ElementToSpin;
    public float DeclerationSpeed = 0.2f;

    private bool _inputDown;
    private bool _isTweening;

    /// <summary>
    /// Stores the negated x of the previous drag delta, and is 0 right after a press.
    /// </summary>
    private float _lastPointerDeltaX = 0;
    /// <summary>
    /// Speed of the last move, applied as speed / 10 degrees of turn per drag event or per coasting
    /// frame.
    /// </summary>
    private float _lastPointerDifferenceX = 0.5f;
    /// <summary>
    /// This is 1 or -1 while the model is moving or coasting, and 0 once a snap has started.
    /// </summary>
    private int _lastMoveDirection = 0;

    private void Start()
    {
        InitEventsSystem();
    }

    private void Update()
    {
        if(_inputDown)
        {
        }
        else
        {
            // Example of coasting with speed 10 and DeclerationSpeed 0.2: the model turns 1
            // degree, then 0.98, and so on each frame. After about 45 frames the speed falls below
            // 1 and the snap branch runs.
            if(_lastPointerDifferenceX > 0.5f && _lastMoveDirection == 1 && _isTweening == false)
            {
                _lastPointerDifferenceX = _lastPointerDifferenceX - DeclerationSpeed;
            }
            else if (_lastPointerDifferenceX > 0.5f && _lastMoveDirection == -1 && _isTweening == false)
            {
                _lastPointerDifferenceX = _lastPointerDifferenceX - DeclerationSpeed;
            }

            if ((_lastPointerDifferenceX < 1f && _lastMoveDirection == 1) || (_lastPointerDifferenceX < 1f && _lastMoveDirection == -1))
            {
                // Resetting the direction to 0 makes the snap start only once. On later frames the
                // else branch rotates by 0 degrees.
                _lastMoveDirection = 0;

                float rotateTo = GetClosestRotationFromInput();
                
                ElementToSpin.DOKill();
                _isTweening = true;
                // The 1 s tween sets _isTweening back to false when it finishes. A new press kills
                // the tween early.
                ElementToSpin.DORotate(new Vector3(0, rotateTo), 1).OnComplete(delegate ()
                {
                    _isTweening = false;
                });
            }
            else if(_isTweening == false)
            {
                ElementToSpin.DOKill();
                ElementToSpin.Rotate(Vector3.up, (_lastPointerDifferenceX / 10f) * _lastMoveDirection);
            }
        }
    }
    
    private void InitEventsSystem()
    {
        // Reuses an EventTrigger already on the element or adds one. Entries are appended, so each
        // call registers one more set of handlers.
        EventTrigger trigger = UI_Element.gameObject.GetComponent<EventTrigger>();
        if (trigger == null)
        {
            trigger = UI_Element.gameObject.AddComponent<EventTrigger>();
        }
        if (trigger.triggers == null)
        {
            trigger.triggers = new List<EventTrigger.Entry>();
        }

        //Add Events
        EventTrigger.Entry entry = new EventTrigger.Entry();
        EventTrigger.TriggerEvent PressEventAction = new EventTrigger.TriggerEvent();
        UnityEngine.Events.UnityAction<BaseEventData> PressEventActionEvent = new UnityEngine.Events.UnityAction<BaseEventData>(PressEvent);
        PressEventAction.AddListener(PressEventActionEvent);
        entry.eventID = EventTriggerType.PointerDown;
        entry.callback = PressEventAction;
        trigger.triggers.Add(entry);

        entry = new EventTrigger.Entry();
        EventTrigger.TriggerEvent DragEventAction = new EventTrigger.TriggerEvent();
        UnityEngine.Events.UnityAction<BaseEventData> DragEventActionEvent = new UnityEngine.Events.UnityAction<BaseEventData>(DragEvent);
        DragEventAction.AddListener(DragEventActionEvent);
        entry.eventID = EventTriggerType.Drag;
        entry.callback = DragEventAction;
        trigger.triggers.Add(entry);

        entry = new EventTrigger.Entry();
        EventTrigger.TriggerEvent ReleaseEventAction = new EventTrigger.TriggerEvent();
        UnityEngine.Events.UnityAction<BaseEventData> ReleaseEventActionEvent = new UnityEngine.Events.UnityAction<BaseEventData>(ReleaseEvent);
        ReleaseEventAction.AddListener(ReleaseEventActionEvent);
        entry.eventID = EventTriggerType.PointerUp;
        entry.callback = ReleaseEventAction;
        trigger.triggers.Add(entry);
    }

    public void PressEvent(BaseEventData eventData)
    {
        // Clears the coast speed and the previous delta and cancels any snap tween, so a press stops
        // the model at once and the next drag starts afresh.
        _lastPointerDifferenceX = 0;
        _lastPointerDeltaX = 0;
        _inputDown = true;
        _isTweening = false;
        ElementToSpin.DOKill();
    }

    public void DragEvent(BaseEventData eventData)
    {
        Vector2 pointerDelta = ((PointerEventData)eventData).delta;

        // Compares the new x delta with the stored negated previous one. For example, after a
        // press has stored 0, a delta of +6 gives speed 6, direction -1 and a turn of -0.6
        // degrees. If the values are equal, neither branch runs and the direction stays unchanged.
        _lastPointerDifferenceX = Mathf.Abs(_lastPointerDeltaX - pointerDelta.x);

        if (_lastPointerDeltaX < pointerDelta.x)
        {
            _lastMoveDirection = -1;
            ElementToSpin.Rotate(Vector3.up, -(_lastPointerDifferenceX / 10f));
        }
        if (_lastPointerDeltaX > pointerDelta.x)
        {
            _lastMoveDirection = 1;
            ElementToSpin.Rotate(Vector3.up, (_lastPointerDifferenceX / 10f));
        }

        _lastPointerDeltaX = -pointerDelta.x;
        // Called only for its broadcast, so listeners see the facing change during the drag.
        GetClosestRotationFromInput();
    }

    public void ReleaseEvent(BaseEventData eventData)
    {
        // The final pointer delta is handled as a drag first, so coasting starts with the speed
        // and direction of that last movement.
        DragEvent(eventData);
        _inputDown = false;
    }

    private float GetClosestRotationFromInput()
    {
        // Euler y is mapped into (-180, 180], so 300 becomes -60.
        float currentRotation = ElementToSpin.transform.rotation.eulerAngles.y;

        if(currentRotation > 180)
        {
            currentRotation -= 360;
        }
        if(currentRotation < -180)
        {
            currentRotation += 360;
        }

        List<float> possibleRotations = new List<float>(){ 0, 90, 180, -90, -180};

        // Because the comparison is strict, the later candidate wins a tie. For example, 45 is as
        // near to 0 as to 90 and returns 90. An angle of -60 returns -90 and broadcasts index 3.
        float closestRotation = possibleRotations.Aggregate((x, y) => Mathf.Abs(x - currentRotation) < Mathf.Abs(y - currentRotation) ? x : y);

        int index = 0;

        if (Mathf.RoundToInt(closestRotation) == 0)
            index = 0;
        else if (Mathf.RoundToInt(closestRotation) == 90)
            index = 1;
        else if (Mathf.RoundToInt(closestRotation) == 180 || Mathf.RoundToInt(closestRotation) == -180)
            index = 2;
        else if (Mathf.RoundToInt(closestRotation) == -90)
            index = 3;

        Messenger.Broadcast(Constants.Messages.Interface_3DSpin_PositionUpdated.ToString(), new GenericMessage() { IntValue = index });

        return closestRotation;
    }
}
