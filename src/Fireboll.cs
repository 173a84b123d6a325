/*
 * Moves a projectile forward in world space each frame and sphere-casts ahead of it to find a hit.
 * On a hit it deals damage, plays an explosion and deactivates itself. It also deactivates itself
 * after ten seconds without a hit.
 */
using UnityEngine;

public class Fireboll : MonoBehaviour
{
	private float timer = 10;
	public float speed = 10;
	public float power;
	private RaycastHit hit;

	public ParticleSystem Explosion;

	void OnEnable()
	{
		// Resetting here lets a reused, re-enabled instance live its full ten seconds again.
		timer = 10;
	}

	void Disable()
	{
		gameObject.SetActive (false);
	}
	void Update ()
	{
		timer -= Time.deltaTime;
		if (timer <= 0) {
			Disable ();
		}

		transform.Translate(transform.forward * Time.deltaTime*speed,Space.World);
		// Radius 1 over twice this frame's travel distance. With speed 10 and a 0.02 s frame, the
		// ball moves 0.2 and checks 0.4 ahead.
		if (Physics.SphereCast (transform.position,1, transform.forward, out hit, Time.deltaTime * speed*2))
		{
			Debug.Log("popali: "+hit.transform.name);

			MyPlayer.instance.Attack (hit.transform, (int)power, string.Empty, string.Empty);
			// The explosion is set one frame's travel ahead of the ball.
			Explosion.transform.position = transform.position + transform.forward * Time.deltaTime * speed;
			Explosion.Play();
			Disable();
		}
	}
}
