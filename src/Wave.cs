/*
 * Drives a projectile skill. On Start it attaches a 3D sound, plays its trail particles, offsets
 * its spawn point, reads its range from the caster's skill level and registers itself in
 * CharacterMessage.intance.skillLibrary. Each frame it moves along its local right axis until the
 * counted distance reaches that range, then Over plays an explosion sound and effect and destroys
 * it. If a target is found behind the caster, the Track coroutine steers toward it; otherwise
 * FlyToUpper tilts it upward. Touching a "character" other than the caster calls DeathEvent on it,
 * and touching an "end" object finishes it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Wave : SkillManager {
    int identity;
    float distance;
	bool isover;
    private Transform target;

    public ParticleSystem Track_BoyFire;
    float maxDistance;
    float precision;
    int level;
    int OnlyID;
    GameObject source;

	// Use this for initialization
	void Start () {
        source = SoundManager.intance.Play3DAudioClip(ResourceLoading.GetInstance().audioClip["Wave"], transform.position, 1f, false, 0f);
        source.transform.parent = transform;

        Track_BoyFire.Play();
        distance = 0;
        isover = false;
        transform.position += new Vector3(-0.5f, 0.3f, 0);
        // Skill levels are 1-based, so slot 2 must be at least 1 for the skilldata[level - 1]
        // lookup on the next line.
        level = conjure.gameObject.GetComponent<CharacterAttribute>().skillLevels[2];
        // The range is the first skill attribute string of that level, parsed as a float.
        maxDistance = float.Parse(Singleton<LoadingResources>.Instance.skillData[SkillName.Wave].skilldata[level - 1].skillAttribute[0]);

        //这个是放技能的动作
        conjure.gameObject.GetComponent<Character>().AnimOfReleseSkill(SkillName.TrackingMissile);

        // Track runs only when a target exists, because it reads target.position on every step.
        target = CharacterMessage.intance.GetBehindTarget(conjure,1);
        
        if (target == null)
        {
            StartCoroutine("FlyToUpper");
        }
        else
        {
            StartCoroutine("Track");
        }
        // The registry key is the current registry size plus one. It is also passed to DeathEvent
        // so a hit can be tied to this projectile.
        OnlyID = CharacterMessage.intance.skillLibrary.Count + 1;
        CharacterMessage.intance.skillLibrary.Add(OnlyID, gameObject);
	}
	
	// Update is called once per frame
	void Update () {
        if (!isover)
        {
            // Position advances 12 units per second, but distance counts only 10 per second. A
            // maxDistance of 10 therefore ends after one second and about 12 units of travel.
            transform.Translate(Vector3.right * 12 * Time.deltaTime);
            distance += 10.0f * Time.deltaTime;
            if (distance >= maxDistance)
            {
                Over();
            }
        }
        if (transform.eulerAngles.z>180)
        {
            transform.eulerAngles -= new Vector3(0, 0, 360);
        }
	}

    void OnTriggerEnter(Collider collision)
    {
        
        if (collision.gameObject.tag == "end")
        {
            Over();
        }
        if (collision.gameObject.tag == "character" && conjure != null && collision.transform != conjure.transform)
        {
            // DeathStyle.Boom and this projectile's OnlyID go to the hit character. The caster
            // itself is excluded by the transform check.
            collision.gameObject.GetComponent<Character>().DeathEvent(DeathStyle.Boom, conjure, SkillName.TrackingMissile,0,OnlyID);
        }
    }

    public override void CauseDamage()
    {
        // Over runs after a 0.02 s delay instead of immediately.
        Invoke("Over", 0.02f);
    }

    public void Over()
    {
        Track_BoyFire.Stop();
        SoundManager.intance.Play3DAudioClip(ResourceLoading.GetInstance().audioClip["Boom_2"], transform.position, 1f, false, 0f);
        isover = true;
        // The collider is disabled first so no more triggers arrive before the deferred Destroy at
        // the end of the frame. Setting isover stops Update's movement.
        gameObject.collider.enabled = false;
        Instantiate(Resources.Load("Effect/Missile_Explode") as GameObject, transform.position, Quaternion.identity);
        Destroy(gameObject);
    }

    IEnumerator Track()
    {
        // Steering continues only while the projectile is still left of the target; once it
        // passes, the coroutine stops.
        if (transform.position.x < target.position.x)
        {
            // Atan2 gives -180..180 degrees; adding 360 to negatives maps the result to 0..360.
            float angle_z = Mathf.Atan2(target.position.y - transform.position.y, target.position.x - transform.position.x) * Mathf.Rad2Deg;
            if (angle_z < 0)
            {
                angle_z += 360;
            }
            // Clamps the wanted heading to -45..45. For example, 60 becomes 45, 250 becomes -45,
            // and 340 becomes -20.
            if (angle_z > 180 && angle_z < 315)
            {
                angle_z = -45;
            }
            else if (angle_z > 45 && angle_z < 180)
            {
                angle_z = 45;
            }
            else if (angle_z > 315)
            {
                angle_z -= 360;
            }

            // The current z angle is shifted into roughly -270..270 so it compares with the
            // clamped heading. For example, 350 becomes -10.
            Vector3 eulerAngles = transform.eulerAngles;
            if (eulerAngles.z < -270)
            {
                eulerAngles.z += 360;
            }
            if (eulerAngles.z > 270)
            {
                eulerAngles.z -= 360;
            }
            // The turn step shrinks with the gap: 4 degrees when the gap is over 4, then 1, then
            // 0.2. A gap of 10 goes 4, 4, then 1 and 1 for the remaining 2.
            if (Mathf.Abs(angle_z - eulerAngles.z) > 4)
            {
                if (angle_z > eulerAngles.z)
                {
                    eulerAngles.z += 4;
                }
                else
                {
                    eulerAngles.z -= 4;
                }
            }
            else
            {
                if (Mathf.Abs(angle_z - eulerAngles.z) > 1)
                {
                    if (angle_z > eulerAngles.z)
                    {
                        eulerAngles.z += 1;
                    }
                    else
                    {
                        eulerAngles.z -= 1;
                    }
                }
                else
                {
                    if (Mathf.Abs(angle_z - eulerAngles.z) > 0.2f)
                    {
                        if (angle_z > eulerAngles.z)
                        {
                            eulerAngles.z += 0.2f;
                        }
                        else
                        {
                            eulerAngles.z -= 0.2f;
                        }
                    }
                }
            }
            transform.eulerAngles = eulerAngles;
            yield return new WaitForSeconds(0.02f);
            // Each call makes one step and restarts itself by name after 0.02 s, so the turn rate
            // is at most 4 degrees per 0.02 s.
            StartCoroutine("Track");
        }
        else
        {
            StopCoroutine("Track");
        }

    }

    IEnumerator FlyToUpper()
    {
        yield return new WaitForSeconds(0.1f);
        // Adds 2 degrees every 0.1 s until z reaches 30. Starting from 0, that takes 15 steps,
        // about 1.5 s, while Update keeps moving the projectile along its new heading.
        if (transform.eulerAngles.z < 30)
        {
            transform.eulerAngles += new Vector3(0, 0, 2);
            StartCoroutine("FlyToUpper");
        }
        else
        {
            StopCoroutine("FlyToUpper");           
        }
    }
}
