/*
 * Base class for skill objects. Init stores the caster in conjure, the target in attribute_4 and
 * an optional parameter list, while Fire and CauseDamage are empty hooks for subclasses. The Cache
 * properties look up a component on first use and keep it. CacheCharacter and
 * CacheCharacterSpriteAnimationHelperLWF read from the caster, so conjure must be set before they
 * are used.
 */
using UnityEngine;
using System.Collections.Generic;

public class SkillManager : MonoBehaviour
{
    public Transform conjure;
	public float attribute_1;
	public float attribute_2;
	public float attribute_3;
	public Transform attribute_4;
	public List<string> skillParam;
	
	#region 缓存
	Transform mTransform;
	GameObject mGameObject;
	Rigidbody mRigidbody;
	Collider mCollider;
	Character mCharacter;
	CharacterSpriteAnimationHelperLWF mCharacterSpriteAnimationHelperLWF;
	tk2dSpriteAnimator mTK2dSpriteAnimator;
	tk2dSprite mTk2dSprite;

	public virtual void Init(Transform owner, Transform target, List<string> skillParam = null, string extraParam = null)
	{
		this.conjure = owner;
		this.attribute_4 = target;
		// A null list keeps any skillParam already assigned, so a subclass that loaded its own
		// list is not cleared.
		if(skillParam != null)
			this.skillParam = skillParam;
	}
	
	public virtual void Fire()
	{
	}
	
	public virtual void CauseDamage()
	{
	}


	public Transform CacheTransform
	{
		get
		{
			// Unity's overloaded null check also treats a destroyed object as null, so the lookup
			// is repeated in that case.
			if(mTransform == null)
			{
				mTransform = transform;
			}
			return mTransform;
		}
	}
	
	public GameObject CacheGameObject
	{
		get
		{
			if(mGameObject == null)
			{
				mGameObject = gameObject;
			}
			return mGameObject;
		}
	}
	
	public Rigidbody CacheRigidbody
	{
		get
		{
			if(mRigidbody == null)
			{
				mRigidbody = rigidbody;
			}
			return mRigidbody;
		}
	}
	
	public Collider CacheCollider
	{
		get
		{
			if(mCollider == null)
			{
				mCollider = collider;
			}
			return mCollider;
		}
	}

	public Character CacheCharacter
	{
		get
		{
			if(mCharacter == null)
			{
				// When conjure is missing, the error is logged and null returned, and because the
				// field stays null the next access tries again.
				if(conjure != null)
				{
					mCharacter = conjure.GetComponent<Character>();
				}
				else
				{
					mCharacter = null;
					Debuger.LogError("conjure is null. can not get character compoent");
				}
			}
			return mCharacter;
		}
	}

    public CharacterSpriteAnimationHelperLWF CacheCharacterSpriteAnimationHelperLWF
    {
        get
        {
            if (mCharacterSpriteAnimationHelperLWF == null)
            {
                if (conjure != null)
                {
                    mCharacterSpriteAnimationHelperLWF = conjure.GetComponent<CharacterSpriteAnimationHelperLWF>();
                }
                else
                {
                    mCharacterSpriteAnimationHelperLWF = null;
                    Debuger.LogError("conjure is null. can not get CharacterSpriteAnimationHelperLWF compoent");
                }
            }
            return mCharacterSpriteAnimationHelperLWF;
        }
    }
	
	
	public tk2dSpriteAnimator Cachetk2dSpriteAnimator
	{
		get
		{
			if(mTK2dSpriteAnimator == null)
			{
				// These two read components on this object itself, unlike the caster-based
				// properties above.
				mTK2dSpriteAnimator = GetComponent<tk2dSpriteAnimator>();
			}
			return mTK2dSpriteAnimator;
		}
	}

	public tk2dSprite Cachetk2dSprite
	{
		get
		{
			if(mTk2dSprite == null)
			{
				mTk2dSprite = GetComponent<tk2dSprite>();
			}
			return mTk2dSprite;
		}
	}
	#endregion
}
