// Scene MultiGameScene: the online match (it loads Map_0).
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    static void MultiGameScene()
    {
    }
}
