/*
 * Two read-only static strings shared by name across the code.
 */
using UnityEngine;

public class TagConfig : MonoBehaviour
{
    public static readonly string LevelManager ="LevelManager";
    public static readonly string UIManager = "UIManager";
}
