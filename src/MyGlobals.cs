/*
 * Holds shared static strings: a save slot name and a game identifier.
 */
using UnityEngine;

public class MyGlobals
{
	public static string SaveSlot = "asphaltdrift_final";
	public static string GameUrl = "com.example.xtremedriftasphalt";
}
