using UnityEngine;

public class Wheel : MonoBehaviour
{
	public float initialX;	//x offset of the wheel from the car body's centre
	private PlayerMovement playerMvmt;

	void Start()
	{
		GameObject player = GameObject.FindGameObjectWithTag("Player");
		playerMvmt = player.GetComponent<PlayerMovement>();
		GameObject carBody = GameObject.FindGameObjectWithTag("CarBody");
		initialX = transform.position.x - carBody.transform.position.x;
	}

	/** a hole is the trigger box of a ground object */
	void OnTriggerEnter2D(Collider2D collider)
	{
		if (collider.gameObject.tag.Equals("Ground") && collider is BoxCollider2D)
		{
			playerMvmt.wheelHitHole(gameObject, (BoxCollider2D)collider);
		}
	}
}
