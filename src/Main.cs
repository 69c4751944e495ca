using UnityEngine;

/// <summary>
/// The start: sets up sound, tracks and the game, then runs the game every frame.
/// </summary>
public class Main : MonoBehaviour
{
    void Start()
    {
        SoundManager.instance.InitSoundManager();
        CreateLevel.instance.InitCreateObstacle();
        GameManager.instance.OnInit();
    }

    void Update()
    {
        GameManager.instance.OnUpdate();
    }
}
