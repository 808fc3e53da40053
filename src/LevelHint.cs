/*
 * Keeps a static handle to this hint object so other code can show or hide it.
 */
using UnityEngine;

public class LevelHint : MonoBehaviour
{
    public static LevelHint Instance { get; private set; }

    private void Awake()
    {
        Instance = this;

        // The hint starts hidden until SwitchHint(true) is called through Instance.
        SwitchHint(false);
    }

    public void SwitchHint(bool active)
    {
        gameObject.SetActive(active);
    }


    private void OnDestroy()
    {
        Debug.Log("hint destroy");
        Instance = null;
    }
}
