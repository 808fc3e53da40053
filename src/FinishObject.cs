/*
 * Handles objects tagged Collect entering this trigger: they play a destroy effect toward the
 * mouth, are reported to GamePlayManager, and start the eat animation.
 */
using UnityEngine;

public class FinishObject : MonoBehaviour
{
	[SerializeField] Animator anim;
	[SerializeField] Transform mouth;
	[SerializeField] ParticleSystem eatParticles;

	void Start ()
	{
	}

	private void OnTriggerEnter2D(Collider2D collider)
	{
		Debug.Log("Enter to collision with: " + collider.name);
		if (collider.gameObject.CompareTag("Collect"))
		{
			var collectable = collider.gameObject.GetComponent<CollectableItem>();
			collectable.PlayDestroyEffect(mouth, 1f, OnFinishEat);

			GamePlayManager.Instance.CollectElement(collider.gameObject);
			anim.SetTrigger("eat");
		}
	}

	private void OnFinishEat()
	{
		// Integer Random.Range excludes the upper bound, so 3 to 9 particles.
		eatParticles.Emit(Random.Range(3, 10));
	}
}
