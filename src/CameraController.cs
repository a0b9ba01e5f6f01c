/*
 * Moves the camera to sit halfway between the world origin and the player, facing that midpoint,
 * and pulls it back along z as the player's on-screen distance from the origin grows. Once the
 * object named BlackHole reports game over, it glides to (0, 0, -70) instead. The Fullscreen
 * button toggles fullscreen in either state.
 */
using System;
using UnityEngine;

[Serializable]
public class CameraController : MonoBehaviour
{
	public float CameraZoomRate;

	public float CameraMinZoom;

	private GameObject player;

	private GameOverState gameOverState;

	private Vector3 velocity;

	public CameraController()
	{
		CameraZoomRate = 0.5f;
		CameraMinZoom = 100f;
	}

	public virtual void Start()
	{
		player = GameObject.FindGameObjectsWithTag("Player")[0];
		gameOverState = GameObject.Find("BlackHole").GetComponent<GameOverState>();
	}

	public virtual void Update()
	{
		if (Input.GetButtonUp("Fullscreen")) Screen.fullScreen = !Screen.fullScreen;
		if (gameOverState.isGameOver)
		{
			transform.position = Vector3.SmoothDamp(transform.position, new Vector3(0, 0, -70), ref velocity, 0.35f);
		}
		else
		{
			Vector3 midpoint = player.transform.position;
			// Halving x and y gives the point midway between the origin and the player, so both
			// stay in view.
			midpoint.x = midpoint.x / 2f;
			midpoint.y = midpoint.y / 2f;
			Vector3 cameraPosition = transform.position;
			cameraPosition.x = midpoint.x;
			cameraPosition.y = midpoint.y;
			transform.position = cameraPosition;
			transform.LookAt(midpoint, Vector3.up);
			Vector3 playerOnScreen = Camera.main.WorldToScreenPoint(player.transform.position);
			Vector3 centreOnScreen = Camera.main.WorldToScreenPoint(Vector3.zero);
			float zoom = Vector3.Distance(playerOnScreen, centreOnScreen);
			// The factor grows faster than the distance itself, so a far player widens the view
			// more than linearly; for example, 200 px at rate 0.5 gives 200 * 1.02 * 1.2212 * -0.5
			// ≈ -124.6.
			zoom = zoom * 1.02f * Mathf.Pow(1.001f, zoom) * -CameraZoomRate;
			// Caps z at -CameraMinZoom, so the camera stays at least that far back; -124.6 is
			// kept, while -60 becomes -100.
			zoom = Mathf.Clamp(zoom, float.NegativeInfinity, -CameraMinZoom);
			float zoomVelocity = 0;
			zoom = Mathf.SmoothDamp(transform.position.z, zoom, ref zoomVelocity, Time.deltaTime);
			cameraPosition = transform.position;
			cameraPosition.z = zoom;
			transform.position = cameraPosition;
		}
	}
}
