/*
 * Keeps the object turning only about z by zeroing the rotation's x and y each frame, and caps its
 * rigidbody's angular velocity.
 */
using System;
using UnityEngine;

[Serializable]
public class Rotate : MonoBehaviour
{
	public virtual void Start()
	{
		rigidbody.maxAngularVelocity = 1f;
	}

	public virtual void Update()
	{
		Quaternion rotation = transform.rotation;
		rotation.x = 0;
		transform.rotation = rotation;
		rotation = transform.rotation;
		rotation.y = 0;
		transform.rotation = rotation;
	}
}
