/*
 * Holds the index that RoadManager.InitRefreshTrigger gives each spawned refresh trigger.
 */
using UnityEngine;

public class RefreshTrigger : MonoBehaviour
{
    public int tag;

}
