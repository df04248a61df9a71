/*
 * Launches the bullet right at 400 units per second as soon as it is added. When it falls below a
 * random threshold, physics motion stops and its collider becomes an enabled trigger, so
 * ShuttleBullet's OnTriggerEnter can fire.
 */
using UnityEngine;

public class ShuttleBulletAI : MonoBehaviour
{
    private bool end = false;

    public void Awake()
    {
        end = false;
        rigidbody.velocity = new Vector3(400, 0, 0);
    }
	
	// Update is called once per frame
	void Update () 
    {
        if (!end)
        {
            // The integer Random.Range returns 0 to 79, so the threshold is between 560 and 639
            // and is rolled again each frame.
            if ((transform.position.y < 560 + UnityEngine.Random.Range(0, 80)))
            {
                end = true;
                collider.enabled = true;
                collider.isTrigger = true;
                rigidbody.velocity = Vector3.zero;
                rigidbody.useGravity = false;
                rigidbody.isKinematic = true;
            }
        }	
    }
}
