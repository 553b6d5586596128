/*
 * Task lifecycle states, from none and start to complete, cancel, fail or abandoned.
 */
using UnityEngine;

public enum TaskDefStates
{
	NONE,
	START,
	COMPLETE,
	CANCEL,
	FAIL,
	ABANDONED
}
