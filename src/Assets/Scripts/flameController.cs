/*
 * Burns for 0.4 seconds, destroying enemies it touches and the player unless bombProof is nonzero,
 * through trigger and collision contacts.
 */
using UnityEngine;

public class flameController : MonoBehaviour {

	// Use this for initialization
	void Start () 
	{
		Destroy(gameObject, 0.4f);
	}

	void OnTriggerEnter2D(Collider2D other)
	{
		makeCollision(other.gameObject);
	}

	void OnCollisionEnter2D(Collision2D other)
	{
		makeCollision(other.gameObject);
	}

	void makeCollision(GameObject other)
	{
		if(other.tag == "Player" && BuildBackground.bombProof == 0)
		{
			Destroy(other);
		}
		else if(other.tag == "Enemy")
		{
			Destroy(other);
		}
	}
}
