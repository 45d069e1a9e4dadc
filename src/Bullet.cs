/*
 * Flies a projectile at 15 units per second along its local x axis, drifting down 1 per second
 * when attribute_2 is 1. It is destroyed once it is attribute_1 away from where Start found it.
 * Touching any character other than conjure gives that character a fire death.
 */
using UnityEngine;

public class Bullet : SkillManager
{
    Vector3 initPos;
    void Start()
    {
        initPos = transform.position;
        transform.parent = null;
    }


    void Update()
    {
        Vector3 length = transform.position - initPos;
        // This is the straight-line distance: an offset of (3,4,0) gives 5, so an attribute_1 of 5
        // destroys the bullet at that point.
        if ( Mathf.Sqrt(length.x * length.x + length.y * length.y + length.z * length.z)>=attribute_1)
        {
            Destroy(gameObject);
        }

        if (attribute_2 == 1)
        {
            transform.Translate(new Vector3(15, -1, 0) * Time.deltaTime);
        }
        else
        {
            transform.Translate(new Vector3(15, 0, 0) * Time.deltaTime);
        }
    }

    void OnTriggerEnter(Collider collision)
    {
        if (collision.CompareTag("character") && conjure != collision.transform )
        {
            collision.GetComponent<Character>().DeathEvent(DeathStyle.Fire, conjure,SkillName.TrackRain);
        }
    }

    public void Divorce()
    {
        transform.parent = null;
    }

    public override void CauseDamage()
    {
        
        Destroy(gameObject);
    }
}
