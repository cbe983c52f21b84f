/*
 * Keeps its GameObject alive across later scene loads once Start runs.
 */
using UnityEngine;

public class DonDestroy : MonoBehaviour
{
    void Start()
    {
        DontDestroyOnLoad(this.gameObject);
    }
}
