// Scene GameScene and the maps it loads: Map_0..Map_8 and InfinityMap.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    static void GameScene()
    {
    }

    static void Map(int number)
    {
    }

    static void InfinityMap()
    {
    }
}
