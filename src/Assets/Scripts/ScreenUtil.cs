/*
 * Converts between screen pixels and world points using one scale factor, computed on first use
 * and cached in statics. The screen sizes in points derived from it are cached the same way.
 * Pixels per point is 100 times the scale factor. Screen edges assume a view centred horizontally
 * on x = 0 and vertically on Constants.CAMERA_Y. The caches are never cleared, so a later
 * resolution change is not picked up.
 */
using UnityEngine;

namespace AssemblyCSharp
{
	public class ScreenUtil
	{
		/// <summary>
		/// -1 marks these two values as not yet computed; the size caches below use zero or less
		/// instead.
		/// </summary>
		static float numPixelsPerPoint = -1;
		static float scaleFactor = -1;
		static float screenWidthInPoints;
		static float screenHeightInPoints;
		static float topPanelHeight;

		static float getScreenDpi() {
			return Screen.dpi;
		}

		public static bool isRetina() {
			float dpi = getScreenDpi();
			// Any dpi above 249 counts as high density; isRetina3x uses 399.
			if(dpi > 249)
				return true;
			else
				return false;
		}

		public static bool isRetina3x() {
			float dpi = getScreenDpi();
			if(dpi > 399)
				return true;
			else
				return false;
		}

		/// <summary>
		/// The factor starts at 1. Windows Metro scales to a 1280-wide layout, high-dpi screens
		/// choose by pixel width and width/height ratio, and every other screen keeps 1.
		/// </summary>
		public static float getScaleFactor() {
			if(scaleFactor < 0) {
				scaleFactor = 1.0f;
				if(PlatformUtil.isWindowsMetro()) {
					scaleFactor = scaleToFullScreen(1280);
				}
				else if(isRetina()) {
					float width = Screen.width;
					float height = Screen.height;
					float screenAspectRatio = width/height;
					Debug.Log("Screen ratio: " + screenAspectRatio);

					// Example: 2208 x 1242 gives a ratio of 1.78, so width > 2048 and ratio > 1.7
					// yield 1.725, while 1536 x 2048 gives 2.0. Widths 1136 and 1334 also need a
					// ratio above 1.7, and any other width up to 1335 keeps 1.0.
					if(width > 1335) {
						//if iphone 6 or greater
						if(width > 2048 && screenAspectRatio > 1.7) {
							//Probably iphone 6 plus. needs a sligtly smaller scale factor
							scaleFactor = 1.725f;
						}
						else
							scaleFactor = 2.0f;
					}
					else if(width == 1136 && screenAspectRatio > 1.7) {
						scaleFactor = 1.109375f;
					}
					else if(width == 1334 && screenAspectRatio > 1.7) {
						scaleFactor = 1.16f;
					}

				}
				Debug.Log("Scale factor: " + scaleFactor);
			}

			return scaleFactor;
		}

		/// <summary>
		/// Screens 769 pixels tall or less stay at 1. Otherwise the factor is width over desired
		/// width, so a 1920-wide screen gives 1.5.
		/// </summary>
		public static float scaleToFullScreen(float desiredWidth) {
			float width = Screen.width;
			float height = Screen.height;
			if (height <= 769)
				return 1.0f;

			return width / desiredWidth;
		}

		public static float getLogicalScreenHeightInPixels() {
			return Screen.height / getScaleFactor();
		}

		public static float getLogicalScreenWidthInPixels() {
			return Screen.width / getScaleFactor();
		}

		/// <summary>
		/// With a scale factor of 2 this is 200, so pixelsToPoints(640) = 3.2.
		/// </summary>
		public static float getNumPixelsPerPoint() {
			if(numPixelsPerPoint < 0) {
				float scale = getScaleFactor();
				Debug.Log("Scale factor: " + scale);
				numPixelsPerPoint = 100 * scale;
			}
			return numPixelsPerPoint;
		}

		public static float pointsToPixels(float points) {
			return points * getNumPixelsPerPoint();
		}

		public static float pixelsToPoints(float pixels) {
			return pixels / getNumPixelsPerPoint();
		}
		
		/// <summary>
		/// Negative half the screen width, which is the left edge for a view centred on x = 0.
		/// </summary>
		public static float getLeftmostScreenPointX() {
			return -getScreenWidthInPoints()/2; 
		}
		public static float getTopScreenPointY() {
			return getScreenHeightInPoints()/2 + Constants.CAMERA_Y; 
		}

		/// <summary>
		/// The top edge minus the top panel's height, converted from pixels.
		/// </summary>
		public static float getTopPlayableScreenPointY() {
			return getTopScreenPointY() - getTopPanelHeight();
		}

		/// <summary>
		/// A cached value of zero or less is treated as not yet computed.
		/// </summary>
		public static float getScreenWidthInPoints() {
			if(screenWidthInPoints <= 0)
				screenWidthInPoints = pixelsToPoints(Screen.width);
			return screenWidthInPoints;
		}
		public static float getScreenHeightInPoints() {
			if(screenHeightInPoints <= 0)
				screenHeightInPoints = pixelsToPoints(Screen.height);
			return screenHeightInPoints;
		}
		public static float getTopPanelHeight() {
			if(topPanelHeight <= 0)
				topPanelHeight = pixelsToPoints(Constants.TOP_PANEL_PIXEL_HEIGHT);
			
			return topPanelHeight;
		}
	}
}
