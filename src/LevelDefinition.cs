using UnityEngine;

/// <summary>
/// Has no fields or logic yet, so attaching it changes nothing.
/// </summary>
public class LevelDefinition : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
