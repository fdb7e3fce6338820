/*
 * Defines how a UFO enters the screen, as a direction vector and a speed. There are two shared
 * patterns, one moving down from the top and one moving right from the left, and getAllPatterns
 * packs them into three wave layouts.
 */
using System.Collections.Generic;
using UnityEngine;

namespace AssemblyCSharp
{
	public class UFOMovementPattern
	{
		private static UFOMovementPattern FROM_TOP = new UFOMovementPattern(new Vector3(0, -1, 0), 0.05f);
		private static UFOMovementPattern FROM_LEFT = new UFOMovementPattern(new Vector3(1, 0, 0), 0.05f);

		public Vector3 startVector { get; set; }
		public float speed { get; set; }

		private UFOMovementPattern(Vector3 startVector, float speed)
		{
			this.startVector = startVector;
			this.speed = speed;
		}

		// one array a wave, one pattern a UFO (repeated when the wave has more UFOs)
		public static List<UFOMovementPattern[]> getAllPatterns()
		{
			List<UFOMovementPattern[]> patterns = new List<UFOMovementPattern[]>();
			patterns.Add(new UFOMovementPattern[] { FROM_TOP });
			patterns.Add(new UFOMovementPattern[] { FROM_LEFT });
			// UFOTrigger takes patterns[i % length], so three UFOs here get top, left, top.
			patterns.Add(new UFOMovementPattern[] { FROM_TOP, FROM_LEFT });
			return patterns;
		}
	}
}
