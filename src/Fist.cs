/*
 * Runs one pooled ground trap. On enable it resets its box, layer and physics and registers itself
 * in skillLibrary under a new id. It falls until it hits an earth object, then sticks to it,
 * widens its box, and a frame later becomes a trigger on layer 14. Characters other than conjure
 * for whom GetIsNormalNoProtected holds are launched back when they enter. CauseDamage swaps the
 * sprite, raises the fist child over five frames, and about 2.1 seconds later lowers it over seven
 * frames and re-enables the collider.
 */
using UnityEngine;
using System.Collections;

public class Fist : SkillManager
{
    GameObject fist;
    tk2dSprite sprite;
    private bool isEarthDown = false;
    private bool isEarthUp = false;
    private int count = 0;
    private Vector3 pos;
    int OnlyID;
    BoxCollider box;
    void Awake()
    {
        fist = transform.FindChild("fist").gameObject;
        sprite = GetComponent<tk2dSprite>();
        box = GetComponent<BoxCollider>();
    }

    void OnEnable()
    {
        box.size = new Vector3(0.1f, 0.59f, 1);
        gameObject.layer = 11;
        collider.enabled = true;
        rigidbody.useGravity = true;
        collider.isTrigger = false;
        isEarthDown = false;
        isEarthUp = false;
        count = 0;
        // The id is the current count plus one, and it is registered again every time the object
        // is enabled.
        OnlyID = CharacterMessage.intance.skillLibrary.Count + 1;
        CharacterMessage.intance.skillLibrary.Add(OnlyID, gameObject);
    }
    void Update()
    {
        if (isEarthDown)
        {
            // Seven steps of 0.165 lower the fist by 1.155, then it snaps back to pos. The rise is
            // five steps of 0.23, or 1.15. Both are counted in frames, not time.
            fist.transform.localPosition = new Vector3(pos.x, fist.transform.localPosition.y-0.165f, -0.1f);
            ++count;
            if (count >= 7)
            {
                isEarthDown = false;
                count = 0;
                fist.transform.localPosition = pos;
            }
        }
        if (isEarthUp)
        {
            fist.transform.localPosition = new Vector3(pos.x, fist.transform.localPosition.y + 0.23f, -0.1f);
            ++count;
            if (count >= 5)
            {
                isEarthUp = false;
                count = 0;
            }
        }
    }

    void OnTriggerEnter(Collider collision)
    {
        if (collision.CompareTag("character")&&collision.transform!=conjure&&collision.GetComponent<Character>().GetIsNormalNoProtected())
        {
            collision.GetComponent<Character>().DeathEvent(DeathStyle.LaunchBack, conjure,SkillName.Null,1.5f,OnlyID);
        }
    }
    //调用伤害
    public override void CauseDamage()
    {
        SoundManager.intance.Play3DAudioClip(ResourceLoading.GetInstance().audioClip["Fist"], transform.position, 1f);
        sprite.SetSprite("_0001_组-264-拷贝");
        isEarthUp = true;
        collider.enabled = false;
        rigidbody.useGravity = false;
        StartCoroutine(WaitFist());
    }
    void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.tag == "earth")
        {
            box.size = new Vector3(0.74f, 0.59f, 1);
            transform.parent = collision.transform;
            // pos is the fist child's resting offset, which is restored after each lowering.
            pos = fist.transform.localPosition;
            StartCoroutine(WaitOneFrame());
        }
    }

    private IEnumerator WaitFist()
    {
        Instantiate(ResourceLoading.GetInstance().specialEffects["HitLight"], transform.position + new Vector3(0, 1.3f, -2), Quaternion.identity);
        yield return new WaitForSeconds(0.1f);
        yield return new WaitForSeconds(2.0f);
        isEarthDown = true;
        yield return new WaitForSeconds(0.2f);
        sprite.SetSprite("_0003_惊奇陷阱");
        collider.enabled = true;
        StopAllCoroutines();
    }

    IEnumerator WaitOneFrame()
    {
        // Yielding 1 resumes on the next frame. Stopping all coroutines afterwards also cancels a
        // WaitFist still in progress.
        yield return 1;
        StopAllCoroutines();
        rigidbody.velocity = Vector3.zero;
        rigidbody.useGravity = false;
        collider.isTrigger = true;
        gameObject.layer = 14;
    }
}
