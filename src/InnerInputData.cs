/*
 * Holds a character's per-frame state flags as integer arrays, with one slot per enum value and
 * sizes taken from CharCountEnums. SetArrayData marks a slot with 1 and remembers the array, so
 * Clear zeroes only arrays touched since the last Clear; GetFirstType reads the lowest set slot.
 * LinearMove and Action are plain values that Clear leaves alone.
 */
using System.Collections.Generic;
using UnityEngine;

public class InnerInputData {
	
	// only for internal
	public Vector3 
		RelativeMoveDir,
		VelocityMove;

	// For pre/post update
	public Quaternion TargetRotate;

	// Phisycs
	public Vector3 PhysicsVelocity;


	// STATES

	public int[]
		EnvironmentState,
		GroundState, 
		StateMove, 
		TypeMove,
		BehaviourState,
		AirState,
		FallState;

	public int LinearMove;
	
	public int Action;

	private List<int[]> cache;

	public InnerInputData() {
		EnvironmentState = new int[CharCountEnums.CountEnvironmentStates];
		GroundState = new int[CharCountEnums.CountCharacterGroundStates];
		StateMove = new int[CharCountEnums.CountCharacterMoveStates];
		TypeMove = new int[CharCountEnums.CountCharacterMoveTypes];
		AirState = new int[CharCountEnums.CountCharacerAirState];
		FallState = new int[CharCountEnums.CountCharacterFallStates];
		BehaviourState = new int[CharCountEnums.CountCharacterBehaviourStates];
		
		cache = new List<int[]>(10);
	}
	
	/// <summary>
	/// Returns -1 for an empty or all-zero array; {0, 1, 1} gives 1.
	/// </summary>
	public int GetFirstType(int[] array) {
		for(int i =0; i < array.Length;i++) {
			if(array[i] > 0) { return i;}
		}
		return -1;
	}
	
	public void Clear() {
        for (int j = cache.Count; j-->0;) {
            int[] arr = cache[j];
            for (int i = 0; i < arr.Length; i++) {
                arr[i] = 0;
            }
        }
		
		cache.Clear();
	}

	public void SetArrayData(int[] arr, int index) {
		arr[index] = 1;
		// Contains compares array references, so each array is recorded once.
		if(!cache.Contains(arr)) 
			cache.Add (arr);
	}
}
