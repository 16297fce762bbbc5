/*
 * Relays a UGUIRotate's rotate and end-rotate callbacks to two UnityEvents set in the inspector.
 * It subscribes in Start, unsubscribes in OnDestroy, and exposes the rotator's angle.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class TemperatureController : MonoBehaviour
{
    public UGUIRotate rotate_controller;

    public UnityEvent OnRotateEvent;
    public UnityEvent OnRotateEndEvent;

    void Start()
    {
        if(rotate_controller)
        {
            rotate_controller.OnRotateAction +=  OnRotate;
            rotate_controller.OnEndRotateAction +=  OnRotateEnd;
        }
    }

    private void OnRotateEnd(UGUIRotate rota, PointerEventData eventData)
    {
        if(OnRotateEndEvent != null)
        {
            OnRotateEndEvent.Invoke();
        }
    }

    private void OnRotate(UGUIRotate rota, PointerEventData eventData)
    {
        if(OnRotateEvent != null)
            OnRotateEvent.Invoke();
    }

    public float GetAngle()
    {
        // Throws if rotate_controller is unassigned, unlike Start and OnDestroy, which both check
        // it first.
        return rotate_controller.GetAngle();
    }

    /// <summary>
    /// Unsubscribing stops the rotator from calling handlers on a destroyed component.
    /// </summary>
    void OnDestroy()
    {
        if(rotate_controller)
        {
            rotate_controller.OnRotateAction -=  OnRotate;
            rotate_controller.OnEndRotateAction -=  OnRotateEnd;
        }
    }

    void Update()
    {

    }
}
