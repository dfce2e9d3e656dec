/*
 * Lets the player sit on a planet and jump off it. Land parents the player to the planet at its
 * rim with gravity and velocity off, then notifies Game. A tap while seated, running and unpaused
 * detaches the player and launches it outward at jumpSpeed under gravity.
 */
using UnityEngine;

public class Player : MonoBehaviour {
	public float jumpSpeed = 9f;
	private Planet planet;

	public void Init(){
		this.planet = null;
		transform.SetParent(null);
	}

	void Update(){
		if(this.planet == null || !Game.instance._IsRunning || Game.instance.paused || !Input.GetMouseButtonDown(0)){
			return;
		}
		Vector2 outward = ((Vector2)transform.position - this.planet.GetPosition()).normalized;
		// The outward direction is taken before Init clears the planet it depends on.
		this.Init();
		Rigidbody2D body = GetComponent<Rigidbody2D>();
		body.gravityScale = 1f;
		body.velocity = outward * jumpSpeed;
	}

	public void Land(Planet _planet){
		this.planet = _planet;
		transform.SetParent(_planet.transform);
		Rigidbody2D body = GetComponent<Rigidbody2D>();
		body.gravityScale = 0f;
		body.velocity = Vector2.zero;
		Vector2 centre = _planet.GetPosition();
		transform.position = centre + ((Vector2)transform.position - centre).normalized * _planet.radius;
		Game.instance.OnPlanetLand();
		Game.instance.UpdateCamera();
	}
}
