/*
 * Shows exactly one of its mesh children, chosen by index.
 */
using UnityEngine;

public class clOceanTile : MonoBehaviour
{
    public GameObject[] meshObjects;
    public int currentMeshIndex;



    public void SetMeshIndex(int idx) {
        // An index past the end logs and falls back to 0. Then -1 picks a random mesh, since
        // Random.Range with ints excludes the upper bound.
        if (idx >= meshObjects.Length) {
            Debug.Log("Ocean tile -> Invalid mesh idx requested: " + idx);
            idx = 0;
        }

        if(idx == -1) {
            idx = Random.Range(0, meshObjects.Length);
        }

        currentMeshIndex = idx;

        for (int i = 0; i < meshObjects.Length; i++) {
            meshObjects[i].SetActive(idx == i);
        }
    }

    public void IncrementMeshIndex () {
        int nextIdx = currentMeshIndex + 1;

        // Wraps around to the first mesh after the last.
        if (nextIdx >= meshObjects.Length) {
            nextIdx = 0;
        }

        SetMeshIndex(nextIdx);
    }

}
