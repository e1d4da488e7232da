// Scene Home: the home menu, garage, bank, loot, gifts, photo and settings.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    static void Home()
    {
    }
}
