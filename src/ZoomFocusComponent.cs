/*
 * Holds a camera object and its Camera component; Update does nothing.
 */
using System;
using UnityEngine;

[Serializable]
public class ZoomFocusComponent : MonoBehaviour
{
	public GameObject GameCamera;

	public Camera GameCameraComp;

	public virtual void Update()
	{
	}
}
