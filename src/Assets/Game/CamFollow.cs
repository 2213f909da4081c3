/*
 * Camera that either rests at the start pose, looking at the target, or, while follow is on, eases
 * toward the ball each physics step. FollowBall(false) restores the target's Awake position, the
 * start pose and the field of view for the mode.
 */
using UnityEngine;

public class CamFollow : MonoBehaviour {

	public Transform ball;
	public Transform target;
	public Transform start;
	public bool follow;

	private Camera _camera;
	private Transform _transform, _ball;
	private Vector3 targetPos;
	
	private void Awake () {
	
		_transform = transform;
		_ball = ball;
		_camera = GetComponent<Camera>();
		// Stored so FollowBall(false) can return the target after following has moved it.
		targetPos = target.position;
	
	}
	
	public void FollowBall ( bool state ) {
	
		follow = state;
		if (!follow) {
			target.position = targetPos;
			_transform.position = start.position;
			_transform.LookAt(target);
			if ( Setting.currentMode == GameModes.Dribbling ) {
				_camera.fieldOfView = 60;
			} else {
				_camera.fieldOfView = 45;
			}
		}
	
	}
	
	private void FixedUpdate () {
	
		if (!follow) return;

		Vector3 camPos = _transform.position;
		// Moves a fraction of the gap each step; with a fixed step of 0.02 that is 0.012 of the
		// distance.
		camPos = Vector3.Lerp(camPos, _ball.position, Time.deltaTime * 0.6f);
		camPos.y += 0.015f;
		_transform.position = camPos;
		target.position = Vector3.Lerp(target.position, _ball.position, Time.deltaTime * 1);
		_transform.LookAt(target);
		
		// Outside Dribbling, widens the view by 0.08 per step until it reaches 70.
		if ( Setting.currentMode != GameModes.Dribbling && _camera.fieldOfView < 70 ) {
			_camera.fieldOfView += 0.08f;
		}
		
	}
	
}
