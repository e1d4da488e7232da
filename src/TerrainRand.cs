/*
 * Edit-mode component declaring a prefab, a count of 1000 and three rotation values.
 */
using UnityEngine;

[ExecuteInEditMode]
public class TerrainRand : MonoBehaviour {

    public GameObject prefab;
    public int count=1000;
    public float randomRotationX;
    public float randomRotationY;
    public float randomRotationZ;
    
}
