/*
 * Destroys its object when hit at a relative speed above √5000, about 70.7.
 */
using UnityEngine;

public class ToughBlock : MonoBehaviour 
{
	void OnCollisionEnter2D(Collision2D collision) 
	{
		if (collision.relativeVelocity.sqrMagnitude > 5000f)
			Destroy(this.gameObject);
	}
}
