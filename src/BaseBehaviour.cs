/*
 * MonoBehaviour base class whose properties fetch the transform, game object, rigidbody and
 * collider on first access and store them, so later reads return the stored reference instead of
 * looking it up again.
 */
using UnityEngine;

public class BaseBehaviour : MonoBehaviour {

	private Transform mTransform;
	private GameObject mGameObject;
	private Rigidbody mRigidbody;
	private Collider mCollider;
	
	public Transform CacheTransform {
		get{
			if(mTransform == null) 
				mTransform = transform;
			return mTransform;}}
	
	public GameObject CacheGameObject {
		get{
			if(mGameObject == null)
				mGameObject = gameObject;
			return mGameObject;}}

	public Rigidbody CacheRigidbody {
		get{
			if(mRigidbody == null)
			{
				mRigidbody = rigidbody;
			}
			return mRigidbody;}}
    public Collider CacheCollider
	{
		get
		{
			if(mCollider == null)
			{
				mCollider = collider;
			}
			return mCollider;}}
}
