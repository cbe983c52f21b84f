/*
 * Applies the inspector-set sorting layer name and order to this object's MeshRenderer once, in
 * Awake.
 */
using UnityEngine;

public class CustomSortingLayer : MonoBehaviour
{
    MeshRenderer myMesh;
    public string SortingLayerName;
    public int SortingLayerInt;
    private void Awake()
    {
        myMesh = GetComponent<MeshRenderer>();

        myMesh.sortingLayerName = SortingLayerName;
        myMesh.sortingOrder = SortingLayerInt;
    }
}
