/*
 * A MonoBehaviour whose Start and Update are empty, so attaching it does nothing.
 */
using UnityEngine;

public class TraceMove : MonoBehaviour
{
	void Start()
	{
	}

	void Update()
	{
	}
}
