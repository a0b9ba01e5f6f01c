using System;
using UnityEngine;

/// <summary>
/// Follows the player, zooms out with the player's screen distance from the centre, and centres on
/// the origin at game over.
/// </summary>
[Serializable]
public class CameraController : MonoBehaviour
{
	public float CameraZoomRate;

	public float CameraMinZoom;

	private GameObject player;

	private GameOverState gameoverState;

	private Vector3 velocity;

	public CameraController()
	{
		CameraZoomRate = 0.5f;
		CameraMinZoom = 100f;
	}

	public virtual void Start()
	{
		// Takes the first object tagged Player; the scene needs at least one.
		player = (GameObject)GameObject.FindGameObjectsWithTag(@"Player")[0];
		gameoverState = (GameOverState)((Component)GameObject.Find(@"BlackHole").GetComponent(typeof(GameOverState)));
	}

	public virtual void Update()
	{
		if (Input.GetButtonUp(@"Fullscreen")) Screen.fullScreen = !Screen.fullScreen;
		if (gameoverState.isGameOver)
		{
			transform.position = Vector3.SmoothDamp(transform.position, new Vector3(0, 0, -70), ref velocity, 0.35f);
		}
		else
		{
			// Halving x and y aims the camera at the midpoint between the centre and the player.
			Vector3 vector = player.transform.position;
			vector.x = vector.x / 2f;
			vector.y = vector.y / 2f;
			Vector3 centerOnScreenWorldPosition;
			Vector3 targetCameraZ;
			float zoom;
			float currentCameraZoom;
			Vector3 cameraPosition = transform.position;
			cameraPosition.x = vector.x;
			transform.position = cameraPosition;
			cameraPosition = transform.position;
			cameraPosition.y = vector.y;
			transform.position = cameraPosition;
			transform.LookAt(vector, Vector3.up);
			centerOnScreenWorldPosition = Camera.main.WorldToScreenPoint(player.transform.position);
			targetCameraZ = Camera.main.WorldToScreenPoint(Vector3.zero);
			zoom = Vector3.Distance(centerOnScreenWorldPosition, targetCameraZ);
			// Grows faster than linear: at 100 px the zoom is about -56, at 300 px about -207.
			zoom = zoom * 1.02f * Mathf.Pow(1.001f, zoom) * -CameraZoomRate;
			// Keeps z at -CameraMinZoom or further back.
			zoom = Mathf.Clamp(zoom, float.NegativeInfinity, -CameraMinZoom);
			currentCameraZoom = default(float);
			zoom = Mathf.SmoothDamp(transform.position.z, zoom, ref currentCameraZoom, 1f * Time.deltaTime);
			cameraPosition = transform.position;
			cameraPosition.z = zoom;
			transform.position = cameraPosition;
		}
	}
}
