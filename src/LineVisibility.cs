/*
 * Tracks whether this object's renderer is currently seen by any camera, starting as visible.
 */
using UnityEngine;

public class LineVisibility : MonoBehaviour
{
    public bool isVisible = true;

    void OnBecameVisible()
    {
        isVisible = true;
    }

    void OnBecameInvisible()
    {
        isVisible = false;
    }
}
