/*
 * Shared tuning values and PlayerPrefs key names, plus a ground line that is computed once and
 * cached.
 */
using UnityEngine;

namespace AssemblyCSharp
{
	public class Constants
	{
		public static float CAMERA_Y = 1;
		
		public static string LAYER_GROUND_BEHIND = "GroundBehind";
		
		public static float TOP_PANEL_PIXEL_HEIGHT = 70;

		public static float BUTTON_PRESS_LENGTH = 0.3F;


		public static int START_LIVES = 4;
		
		public static int PLUS_NUM_LIVES = 20;
			
		public static string PLUS_NUM_LIVES_COST = "$0.99";
		
		public static double INF_LIVES_COST_NUM = 2.99;
		
		public static string INF_LIVES_COST = "$" + INF_LIVES_COST_NUM;
	
		public static string PREF_HIGH_SCORE = "HighScore";
		public static string PREF_HIGH_LEVEL = "HighLevel";
		public static string PREF_HIGH_STAGE = "HighStage";
		public static string PREF_INFINITE_LIVES_ON = "TheInfLivesOn";
		
		public static string PREF_SAVED_LEVEL = "SavedLevel";
		public static string PREF_SAVED_STAGE = "SavedStage";
		public static string PREF_SAVED_SCORE = "SavedScore";
		public static string PREF_SAVED_LIVES = "SavedLives";
		
		public static string PREF_LEVEL_UNLOCKED = "LevelUnlocked";
		public static string PREF_TUTORIAL_SHOWN = "TutorialShown";
		
		public static string PREF_DISABLE_SOUND = "DisableSound";
		public static string PREF_DISABLE_MUSIC = "DisableMusic";
		
		public static string PREF_INSTRUCTIONS_SHOWN = "InstructionsShown";		
		
		/// <summary>
		/// float.MinValue marks the value as not yet computed; getGroundY fills it on the first
		/// call.
		/// </summary>
		public static float groundY = float.MinValue;
		
		/// <summary>
		/// Taller screens put the ground lower. Above 580 logical pixels it is CAMERA_Y - 3.1,
		/// which is -2.1 with CAMERA_Y at 1; otherwise it is -1.9. It is fixed after the first
		/// call, so later changes to screen height are not seen.
		/// </summary>
		public static float getGroundY () {
			if (groundY == float.MinValue) {
				float screenHeightInPixels = ScreenUtil.getLogicalScreenHeightInPixels ();
				if (screenHeightInPixels > 580) {
					groundY = CAMERA_Y - 3.1F;
				} else {
					groundY = CAMERA_Y - 2.9F;
				}
			}
			return groundY;
		}
		
		public Constants ()
		{
		}
	}
}
