/*
 * Turns touches on the left half of the screen into a horizontal speed input and an upward-swipe
 * jump, through a single shared instance.
 */
using UnityEngine;

namespace AssemblyCSharp
{
	public class TouchControlHandler
	{
		static float JUMP_THRESHOLD = 0.25f;
		public static TouchControlHandler instance = new TouchControlHandler();
		private float cumulativeJump = 0;
		private bool isTouchDevice;
		
		private TouchControlHandler() {
			isTouchDevice = PlatformUtil.isTouchDevice();
		}
		
		public static TouchControlHandler getInstance() {
			return instance;
		}
		
		/// <summary>
		/// Only the first touch in the left half is read: its horizontal drag in points while it is
		/// moving, otherwise 0. Non-touch devices also get 0.
		/// </summary>
		public float getTouchMvmtAmount()
		{
			if (isTouchDevice) {
				if (Input.touchCount > 0) {
					foreach (var touch in Input.touches) {
						if (touchIsInMovementArea(touch)) {
							switch (touch.phase) {
							case TouchPhase.Moved:
							{
								return ScreenUtil.pixelsToPoints(touch.deltaPosition.x);
							}
							default:
								return 0;
							}
						}
					}
				}
			}
			return 0;
		}
		
		public bool jumped()
		{
			if (Input.touchCount > 0) {
				foreach (var touch in Input.touches) {
					if (touchIsInJumpArea(touch)) {
						if (touch.phase ==  TouchPhase.Moved) {
							if (touchIsInJumpArea(touch)) {
								Vector2 d = touch.deltaPosition;
								float amt = ScreenUtil.pixelsToPoints(d.y);
								// Upward drags add up across frames; for example 0.1, 0.1 and 0.1
								// points reach 0.3 and pass 0.25 on the third, which returns true
								// once and resets the sum. Any downward or non-moving touch clears
								// the sum.
								if (amt > 0) { //swiped up
									cumulativeJump += amt;
									if (cumulativeJump > JUMP_THRESHOLD) {
										cumulativeJump = 0;
										return true;
									}
								} else {
									cumulativeJump = 0;
								}
							}
						} else {
							cumulativeJump = 0;
						}
						return false;
					}
				}
			}
			return false;
		}
		
		private bool touchIsInJumpArea(Touch touch)
		{
			if (touch.position.x < Screen.width / 2) {
				return true;
			}
			return false;
		}
		
		private bool touchIsInMovementArea(Touch touch)
		{
			return touchIsInJumpArea(touch);
		}
	}
}
