using UnityEngine;

/// <summary>
/// Holds no behaviour.
/// </summary>
public class Level : MonoBehaviour
{
    #region 行为
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }
    #endregion
}
