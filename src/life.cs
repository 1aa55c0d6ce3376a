using UnityEngine;

/// <summary>
/// Destroys its own GameObject once more than 10 seconds of frame time have accumulated.
/// </summary>
public class life : MonoBehaviour {
    private float lifeCounter;

    // Use this for initialization
    void Start()
    {
    
    }
    
    // Update is called once per frame
    void Update()
    {
        lifeCounter += Time.deltaTime;
        if (lifeCounter > 10)
        {
            Destroy(gameObject);
        }
    }
}
