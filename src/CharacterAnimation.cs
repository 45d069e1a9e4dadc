/*
 * Extends CharacterAnimationOP so that one component re-exposes the inherited animation setters
 * and adds extra states played through a CharacterSpriteAnimationHelperLWF found on the same
 * GameObject. Most public methods hide a base member with new and simply forward to it. Because
 * new hides rather than overrides, a call made through a CharacterAnimationOP-typed reference runs
 * the base member directly and never reaches these. The LWF-backed setters rely on Start having
 * cached the helper, so calling them before Start dereferences null.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharacterAnimation : CharacterAnimationOP
{
	
	/// <summary>
	/// Set in Start only when still null; since this class is itself a CharacterAnimationOP,
	/// GetComponent can return this very component.
	/// </summary>
	private CharacterAnimationOP characterAnimationOP;
	/// <summary>
	/// Cached by Start; stays null if the GameObject has no such component, and then each method
	/// that uses it throws.
	/// </summary>
	private CharacterSpriteAnimationHelperLWF mCharacterSpriteAnimationHelperLWF;
	
	void Start () 
	{
		if(characterAnimationOP == null)
		{
			characterAnimationOP = GetComponent<CharacterAnimationOP>();
		}
		mCharacterSpriteAnimationHelperLWF = GetComponent<CharacterSpriteAnimationHelperLWF>();
	}
	
	public new void SetAnimationToIdle()
	{
		base.SetAnimationToIdle();
	}
	
	/// <summary>
	/// Not a base forward: this goes straight to the LWF helper cached in Start.
	/// </summary>
	public void SetAnimationToReady()
	{
		mCharacterSpriteAnimationHelperLWF.SetAnimationToReady();
	}
	

	public new void SetAnimationToMounted()
	{
		base.SetAnimationToMounted();
	}

	public new void SetAnimationToRun()
	{
		base.SetAnimationToRun();
	}

	public new void SetAnimationToStartJump()
	{
		base.SetAnimationToStartJump();
	}

	public new void SetAnimationToFallJump()
	{
		base.SetAnimationToFallJump();
	}
	public new void SetAnimationToStartDoubleJump()
	{
		base.SetAnimationToStartDoubleJump();
	}
	public new void SetAnimationToEndJump()
	{
		base.SetAnimationToEndJump();
	}
	public new void SetAnimationToSoftEndJump()
	{
		base.SetAnimationToSoftEndJump();
	}

	public new void SetAnimationToCrestJump()
	{
		base.SetAnimationToCrestJump();
	}
	
	public new void SetAnimationToSuperdash()
	{
		base.SetAnimationToSuperdash();
	}

	public new void SetAnimationToGooWalk()
	{
		base.SetAnimationToGooWalk();
	}

	public new void SetAnimationToGooWalkDiagonal()
	{
		base.SetAnimationToGooWalkDiagonal();
	}

	public new void SetAnimationToCast()
	{
		base.SetAnimationToCast();
	}

	public new void SetAnimationToHoverBoard()
	{
		base.SetAnimationToHoverBoard();
	}

	public new void SetAnimationToCrushed()
	{
		base.SetAnimationToCrushed();
	}

	public new void SetAnimationToDogRun()
	{
		base.SetAnimationToDogRun();
	}

	public new void SetAnimationToDogJump()
	{
		base.SetAnimationToDogJump();
	}

	public new void SetAnimationToItemRun()
	{
		base.SetAnimationToItemRun();
	}
	
	public new void SetAnimationToItemCrestJump()
	{
		base.SetAnimationToItemCrestJump();
	}
	
	public new void CrashIntoScreen()
	{
		base.CrashIntoScreen();
	}
	
	public new void LaunchOffScreen()
	{
		base.LaunchOffScreen();
	}

	/// <summary>
	/// Reuses the helper's diagonal goo-walk animation for this state.
	/// </summary>
	public void SetAniamtionToTriedRun()
	{
		mCharacterSpriteAnimationHelperLWF.SetAnimationToGooWalkDiagonal();
	}

	/// <summary>
	/// Calls the inherited SetAnimationToTiedUpRun; the next method does the same for the tied-up
	/// jump.
	/// </summary>
	public void SetAniamtionToTiedRun()
	{
		SetAnimationToTiedUpRun();
	}

	public void SetAniamtionToTiedJump()
	{
		SetAnimationToTiedUpJump();
	}

	public void SetAniamtionToElectric()
	{
		// The second argument is true here and for TreadmillRun, and false for the crash, trip and
		// launch states below.
		mCharacterSpriteAnimationHelperLWF.SetAnimation(CharacterAnimations.Electrocuted,true);
	}
	
	public void SetAnimationToCrashedBlood()
	{
		mCharacterSpriteAnimationHelperLWF.SetAnimation(CharacterAnimations.CrashedBlood,false);
	}
	
	public void SetAniamtionToScreenCrash()
	{
		mCharacterSpriteAnimationHelperLWF.SetAnimation(CharacterAnimations.ScreenCrash,false);
	}
	
	public void SetAniamtionToTridForward()
	{
		mCharacterSpriteAnimationHelperLWF.SetAnimation(CharacterAnimations.TripForward,false);
	}
	
	public void SetAniamtionToTreadmillRun()
	{
		mCharacterSpriteAnimationHelperLWF.SetAnimation(CharacterAnimations.TreadmillRun, true);
	}
	
	public void SetAniamtionToLaunchBack()
	{
		mCharacterSpriteAnimationHelperLWF.SetAnimation(CharacterAnimations.LaunchBack, false);
	}
	public new float UpdateRunSpeed(float currentSpeed, float topSpeed)
	{

		return base.UpdateRunSpeed(currentSpeed,topSpeed);
	}
	

	/// <summary>
	/// The place-loop setters call the inherited characterSpriteAnimationHelper directly instead of
	/// the base method they hide.
	/// </summary>
	public new void SetAnimationToFirstPlaceLoop()
	{
		characterSpriteAnimationHelper.SetAnimationToFirstPlaceLoop();
	}
	public new void SetAnimationToSecondPlaceLoop()
	{
		characterSpriteAnimationHelper.SetAnimationToSecondPlaceLoop();
	}
	public new void SetAnimationToThirdPlaceLoop()
	{
		characterSpriteAnimationHelper.SetAnimationToThirdPlaceLoop();
	}
	public new void SetCharacterOpacity(float opacity)
	{
		base.SetCharacterOpacity(opacity);
	}
	public new void SetAnimationToFourthPlaceLoop()
	{
		characterSpriteAnimationHelper.SetAnimationToFourthPlaceLoop();
	}
	
	/// <summary>
	/// Does nothing each frame; animation changes happen only when one of the setters above is
	/// called.
	/// </summary>
	void Update()
	{
	}
}
