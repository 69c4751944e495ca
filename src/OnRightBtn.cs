/*
 * Pointer enter on the right button sets GameData.isRight and clears isLeft; leaving clears
 * isRight. Both happen only during an unpaused run.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class OnRightBtn : EventTrigger
{
    public override void OnPointerExit(PointerEventData eventData)
    {
        base.OnPointerExit(eventData);

        // An exit while paused is ignored, leaving isRight set.
        if (GameData.isStart && !GameData.isPause)
        {
            GameData.isRight = false;
        }
    }
    public override void OnPointerEnter(PointerEventData eventData)
    {
        base.OnPointerEnter(eventData);

        if (GameData.isStart && !GameData.isPause)
        {
            GameData.isRight = true;
            GameData.isLeft = false;
        }
    }
}
