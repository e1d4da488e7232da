// Scene LevelSelection: modes, track cards, the multiplayer panel and the bank.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    static void LevelSelection()
    {
    }
}
