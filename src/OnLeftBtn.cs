/*
 * Pointer enter on the left button sets GameData.isLeft and clears isRight; leaving clears isLeft.
 * Both happen only during an unpaused run.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class OnLeftBtn : EventTrigger
{
    public override void OnPointerExit(PointerEventData eventData)
    {
        base.OnPointerExit(eventData);
        // An exit while paused is ignored, leaving isLeft set.
        if (GameData.isStart && !GameData.isPause)
        {
            GameData.isLeft = false;
        }
    }
    public override void OnPointerEnter(PointerEventData eventData)
    {
        base.OnPointerEnter(eventData);
        if (GameData.isStart && !GameData.isPause)
        {
            GameData.isLeft = true;
            GameData.isRight = false;
        }
    }
}
