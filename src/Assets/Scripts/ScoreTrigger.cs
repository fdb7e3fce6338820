/*
 * Holds a score value on a child object; PooledBehaviour re-enables its collider on reuse.
 */
using UnityEngine;

public class ScoreTrigger : MonoBehaviour {
	public int score;

	void Start () {
	
	}

	void Update () {
	}
}
