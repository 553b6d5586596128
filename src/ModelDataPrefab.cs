/*
 * Holds a mesh, material and cap transform; ClothCostumeON reads the first two.
 */
using UnityEngine;

public class ModelDataPrefab : MonoBehaviour
{
    public Mesh Mesh;
    public Material Material;
    public Transform Cap;
}
