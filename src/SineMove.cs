/*
 * Bobs the object along an axis around its local start position while on is set, and snaps it back
 * once on is cleared.
 */
using System;
using UnityEngine;

public class SineMove : MonoBehaviour {
	public bool on;
	[SerializeField] private float amplitude = 0.05f;
	[SerializeField] private float frequency = 2f;
	[SerializeField] private Vector3 axis = Vector3.up;

	private Vector3 startPosition;
	private float phase;

	void Start()
	{
		startPosition = transform.localPosition;
	}

	void Update()
	{
		if (!on)
		{
			if (phase != 0f)
			{
				phase = 0f;
				transform.localPosition = startPosition;
			}
			return;
		}
		// The phase gains 2π times frequency each second, so at frequency 2 it gains 4π, which is
		// two full bobs per second.
		phase += Time.deltaTime * frequency * 2f * (float)Math.PI;
		transform.localPosition = startPosition + axis * ((float)Math.Sin(phase) * amplitude);
	}
}
