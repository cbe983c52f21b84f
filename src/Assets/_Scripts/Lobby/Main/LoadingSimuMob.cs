/*
 * Holds a loading-screen mob's target scale and its body and shadow renderers, filling unset
 * renderers from its first and second children when enabled.
 */
using UnityEngine;

public class LoadingSimuMob : MonoBehaviour {

    public Vector3 myScale;
    public SpriteRenderer myRender;
    public SpriteRenderer myShadowRender;

    private void OnEnable()
    {
        if (myRender == null)
        {
            myRender = transform.GetChild(0).GetComponent<SpriteRenderer>();
        }

        if (myShadowRender == null)
        {
            myShadowRender = transform.GetChild(1).GetComponent<SpriteRenderer>();
        }
    }
}
