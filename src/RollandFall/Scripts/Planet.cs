/*
 * A planet that spins clockwise at 60° per second unless paused, with a radius used for landing.
 */
using UnityEngine;

public class Planet : MonoBehaviour {
	public float radius;
	private bool paused;

	void Update(){
		if(!this.paused){
			transform.Rotate(0, 0, -60f * Time.deltaTime);
		}
	}

	public void PauseRotation(){
		this.paused = true;
	}

	public void ResumeRotation(){
		this.paused = false;
	}

	public Vector2 GetPosition(){
		return transform.position;
	}
}
