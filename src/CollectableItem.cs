/*
 * A pickup that shows a random sprite and tracks whether any camera sees it. When collected it
 * turns off its physics and shrinks to zero while moving to a target, then calls back; ResetState
 * turns the physics back on so the pickup can be reused.
 */
using DG.Tweening;
using UnityEngine;

public class CollectableItem : MonoBehaviour
{	
	[SerializeField] 
	private Sprite[] sprites;
	[SerializeField] 
	private SpriteRenderer image;
	[SerializeField] 
	private Rigidbody2D myBody;
	[SerializeField] 
	private CircleCollider2D myCollider;
    public bool isVisible = true;

    private Transform myTrans;
	
    void Awake()
    {
        myTrans = GetComponent<Transform>();
    }

	void Start()
	{
		SetRandomSprite();
	}
	
	void SetRandomSprite()
	{
		// Random.Range with ints excludes the upper bound, so three sprites give index 0, 1 or 2;
		// an empty array throws.
		image.sprite = sprites[Random.Range(0, sprites.Length)];
    }

	public void ResetState()
	{
		myCollider.enabled = true;
		myBody.simulated = true;
    }

	public void PlayDestroyEffect(Transform pt, float time, System.Action onFinish)
	{
		SFX.CakeAte();
		
		myBody.simulated = false;
		myCollider.enabled = false;		
		myTrans.DOScale(0.0f, time);
		myTrans.DOMove(pt.position, time).OnComplete(()=>
		{
            if (onFinish != null) onFinish();
		});
    }

    private void OnBecameVisible()
    {
        isVisible = true;
    }

    private void OnBecameInvisible()
    {
        isVisible = false;
    }
}
