/*
 * Each frame shrinks every orbit ring's radius at a rate that rises with play time and spins the
 * ring's planets around the origin at that radius. After game over, it drags the planets toward
 * the origin instead. Rings are read from the Globals component each frame, and a ring whose
 * planets are all gone is removed from that shared list.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class LessHackyOrbit : MonoBehaviour
{
	[NonSerialized]
	public float RateOfFall;

	[NonSerialized]
	public float FallAccelerationFactor;

	[NonSerialized]
	public float OrbitAccelerationFactor;

	private GameOverState gameOverState;

	private ArrayList orbitRings;

	private float gameStartTime;

	public LessHackyOrbit()
	{
		RateOfFall = 3f;
		FallAccelerationFactor = 0.1f;
		OrbitAccelerationFactor = 0.05f;
	}

	public virtual void Start()
	{
		gameOverState = GetComponent<GameOverState>();
		gameStartTime = Time.time;
	}

	public virtual void Update()
	{
		float elapsedTime = Time.time - gameStartTime;
		orbitRings = GetComponent<Globals>().orbitRings;
		for (int index = 0; index < orbitRings.Count; index++)
		{
			OrbitRing currentRing = (OrbitRing)orbitRings[index];
			bool isRingEmpty = true;
			// The fall rate rises linearly with elapsed time; at 20 seconds it is 3 + 20 * 0.1 = 5
			// units per second.
			currentRing.radius = currentRing.radius - (RateOfFall + elapsedTime * FallAccelerationFactor) * Time.deltaTime;
			for (int planetIndex = 0; planetIndex < currentRing.planets.Count; planetIndex++)
			{
				GameObject planetGameObject = (GameObject)currentRing.planets[planetIndex];
				// Planets destroyed elsewhere compare equal to null here, so they are skipped and
				// do not keep the ring alive.
				if (planetGameObject == null)
				{
					continue;
				}
				isRingEmpty = false;
				// Each frame covers about 2.75 * deltaTime of the remaining distance to the
				// origin, so planets slow down as they close in.
				if (gameOverState.isGameOver) planetGameObject.transform.position = Vector3.Lerp(planetGameObject.transform.position, Vector3.zero, Time.deltaTime * 2.75f); else
				{
					planetGameObject.transform.RotateAround(Vector3.zero, Vector3.forward, (currentRing.orbitSpeed + elapsedTime * OrbitAccelerationFactor) * Time.deltaTime);
					planetGameObject.transform.Rotate(0, 0, -currentRing.orbitSpeed * Time.deltaTime * 1.15f);
					Vector3 planetPositionNormal = planetGameObject.transform.position.normalized;
					// Normalising then scaling keeps the planet's direction but pins it to the
					// shrinking ring radius.
					planetGameObject.transform.position = planetPositionNormal * currentRing.radius;
				}
			}
			orbitRings[index] = currentRing;
			// Stepping index back makes the loop revisit the slot that the next ring moves into.
			if (isRingEmpty) orbitRings.RemoveAt(index--);
		}
	}
}
