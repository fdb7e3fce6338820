/*
 * Turns touch input into swipes. A Swipe is the result: a direction plus the distance moved in
 * pixels. Each SwipeDetector watches one axis, reporting only LEFT/RIGHT or only UP/DOWN, and runs
 * in one of two modes. Discrete mode needs at least 18 pixels within 0.6 s and then restarts from
 * the current point. Continuous mode has no time limit and reports the movement since the last
 * qualifying move. getSwipe is polled each frame and keeps its tracking state between calls.
 */
using UnityEngine;

namespace AssemblyCSharp
{
	public class Swipe {
		public Swipe(SwipeDirection direction, float delta) {
			this.direction = direction;
			this.delta = delta;
		}
		
		public SwipeDirection direction {get; set;}
		public float delta {get; set;}
	}
	
	public class SwipeDetector
	{
		Vector2 fingerStartPos = Vector2.zero;
		float fingerStartTime = 0.0f;
		bool isSwipe = false;
		/// <summary>
		/// Continuous detectors keep these defaults and a zero minSwipeDist, so any time and any
		/// nonzero distance qualify.
		/// </summary>
		float maxSwipeTime = float.MaxValue;
		float minSwipeDist;
		int touchToTrack = -1;
		bool continuous;
		bool horiz;

		public SwipeDetector(bool continuous, bool horiz) {
			this.continuous = continuous;
			this.horiz = horiz;
			
			if(!this.continuous) {
				minSwipeDist = 18;
				maxSwipeTime = 0.6f;
			}
		}

		/// <summary>
		/// Returns a NONE swipe with zero delta when there are no touches or nothing qualified.
		/// </summary>
		public Swipe getSwipe() {
			SwipeDirection swipeResult = SwipeDirection.NONE;
			Swipe swipe = new Swipe (swipeResult, 0);
			
			float delta = 0;
			
			//Detect any swipe using all fingers
			if(Input.touchCount > 0) {
				int index = -1;
				// The loop returns after the first touch it handles, so one touch decides each
				// call.
				foreach(Touch touch in Input.touches) {
					index++;
					if(index != touchToTrack && touchToTrack >= 0)
						continue;
					
					switch (touch.phase) {
						//Record initial touch position.
						case TouchPhase.Began:
							// Began starts a new gesture. Ended and Canceled stop tracking, so
							// later moves report nothing until a new touch begins.
							touchToTrack = -1;
							newTouch(touch);
							break;
						case TouchPhase.Canceled:
							isSwipe = false;
							touchToTrack = -1;
							break;
						case TouchPhase.Ended:
							isSwipe = false;
							touchToTrack = -1;
							break;
		        
						case TouchPhase.Moved:
							float fingerMoveTime = Time.time - fingerStartTime;

							Vector2 distToTravel = touch.position - fingerStartPos;
							
							float distTraveled = distToTravel.magnitude;
							// Example for a discrete horizontal detector: a touch starts at
							// (100,200) and moves to (130,190) after 0.2 s. The distance of 31.6
							// exceeds 18 and |30| > |10|, so the result is RIGHT with delta 31.6.
							if(isSwipe && (fingerMoveTime < maxSwipeTime) && (distTraveled > minSwipeDist))
							{
								Vector2 swipeDir = Vector2.zero;
								
								// Equal x and y distances count as vertical.
								if(Mathf.Abs(distToTravel.x)  > Mathf.Abs(distToTravel.y)) {
									//Horiz swipe
									swipeDir = Vector2.right * Mathf.Sign(distToTravel.x);
								} else {
									swipeDir = Vector2.up * Mathf.Sign(distToTravel.y);
								}

								// A move along the other axis gives NONE. In discrete mode the
								// start point then stays put, so that movement keeps adding up.
								if(!horiz)
								{
									if(swipeDir.y != 0) {
										if(swipeDir.y > 0) {
											swipeResult = SwipeDirection.UP;
										} else {
											swipeResult = SwipeDirection.DOWN;
										}
										delta = distTraveled;
									}
								}
								else
								{
									if(swipeDir.x != 0) {
										if(swipeDir.x > 0) {
											swipeResult = SwipeDirection.RIGHT;
										} else {
											swipeResult = SwipeDirection.LEFT;
										}
										delta = distTraveled;
									}
								}
								// Continuous mode moves the start point on every qualifying move,
								// so delta is the distance since the previous one.
								if(continuous)
									fingerStartPos = touch.position;
								// Discrete mode resets the start position and time after a
								// reported swipe, so another swipe needs 18 more pixels within 0.6
								// s.
								if(swipeResult != SwipeDirection.NONE && !continuous)
									newTouch(touch);
							}
							break;
					}
					return new Swipe(swipeResult, delta);
				}
			}
			return swipe;
		}

		void newTouch(Touch touch) {
			isSwipe = true;
			fingerStartTime = Time.time;
			fingerStartPos = touch.position;
		}
	}

}
