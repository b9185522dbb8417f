using UnityEngine;

/// <summary>
/// Derives from MonoBehaviour, not AIBase, so it cannot use AIState.
/// </summary>
public class MonsterAI : MonoBehaviour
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
