/*
 * Times a corpse: after time/20 seconds it takes the colour passed to color(), after a random 1 to
 * 3.9 seconds its collider is disabled once, and at 10 seconds it is destroyed.
 */
using UnityEngine;

public class corpse : MonoBehaviour {

    private float life = 0;
    private bool done = false;
    private float time;
    private Color col;
    void Start()
    {
        time = Random.Range(1.0f, 3.9f);
    }

    void Update()
    {
        life += Time.deltaTime;
        if(life > time && !done)
        {
            gameObject.GetComponent<Collider2D>().enabled = false;
            done = true;
        }
        if(life > 10)
        {
            GameObject.Destroy(gameObject);
        }
        if(life > time/20)
        {
            gameObject.GetComponent<SpriteRenderer>().color = col;
        }
    }
    public void color(Color c)
    {
        col = c;
    }
}
