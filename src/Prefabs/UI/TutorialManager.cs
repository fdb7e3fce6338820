/*
 * Supplies tutorial hint strings and remembers in PlayerPrefs whether the tutorial has been
 * completed, through a single shared instance. Hint texts use rich-text color tags. On touch
 * devices they describe thumb drags and taps, and elsewhere they name the currently bound keys.
 */
using UnityEngine;
using System;

namespace AssemblyCSharp
{
	public class TutorialManager
	{
		private static bool DEBUG_SHOW_TUTORIAL = false;
		private static TutorialManager instance = new TutorialManager();
		private bool tutorialShown;
		private string keyColor = "#F982FF";
		
		private TutorialManager()
		{
			// The saved flag is read once, when the instance is created; after that it changes
			// only through tutorialDone.
			tutorialShown = PlayerPrefs.GetInt(Constants.PREF_TUTORIAL_SHOWN, 0) == 1 ? true : false;	
		}
		
		public static TutorialManager getInstance()
		{
			return instance;
		}
		
		public bool shouldShowTutorial()
		{
			if (DEBUG_SHOW_TUTORIAL) {
				return true;
			}
			
			// With the debug switch on, the tutorial shows regardless of the saved flag.
			return !tutorialShown;
		}
		
		public void tutorialDone()
		{
			tutorialShown = true;
			PlayerPrefs.SetInt(Constants.PREF_TUTORIAL_SHOWN, tutorialShown ? 1 : 0);
		}
		
		/// <summary>
		/// A value outside the four enum members, such as a bad integer cast in TutorialLocation,
		/// produces an empty string.
		/// </summary>
		public string getTextForType(TutorialTextType t)
		{
			switch (t)
			{
			case TutorialTextType.MOVE_TEXT:
				return getMoveText();
			case TutorialTextType.JUMP_TEXT:
				return getJumpText();
			case TutorialTextType.SHOOT_TEXT:
				return getShootText();
			case TutorialTextType.HIT_LETTER_TEXT:
				return getHitLetterText();
			default:
				return string.Empty;
			}
		}
		
		public string getJumpText()
		{
			if (PlatformUtil.isTouchDevice()) {
				return "Drag <color=" + keyColor + ">Left Thumb</color> upwards to jump";
			}
			return "Press <color=" + keyColor + ">" + keyText(ControlsManager.getInstance().jumpKey) + "</color> to jump";
		}
		
		public string getMoveText()
		{
			if (PlatformUtil.isTouchDevice()) {
				return "Drag <color=" + keyColor + ">Left Thumb</color> horizontally to slow down and speed up";
			}
			return "Press <color=" + keyColor + ">" + keyText(ControlsManager.getInstance().moveRightKey) + "</color> to speed up and\n<color=" + keyColor + ">" + keyText(ControlsManager.getInstance().moveLeftKey) + "</color> to slow down";
		}
		
		public string getShootText()
		{

			if (PlatformUtil.isTouchDevice()) {
				return "Tap <color=" + keyColor + ">Right Thumb</color> to shoot";
			}
			return "Press <color=" + keyColor + ">" + keyText(ControlsManager.getInstance().shootKey) + "</color> to shoot";
		}
		
		public string getHitLetterText()
		{
			// Scales the 24-point base size by the screen scale factor and rounds down; for
			// example, a factor of 1.5 gives 36.
			int fontSize = (int)Math.Floor(ScreenUtil.getScaleFactor() * 24);
			return "\n\n<size=" + fontSize + ">Progress is saved at letter checkpoints</size>";
		}
		
		private string keyText(KeyCode k)
		{
			return ControlsManager.getInstance().nameForKeyCode(k);
		}
		
		/// <summary>
		/// The explicit numbers match the integers that TutorialLocation casts into this enum.
		/// </summary>
		public enum TutorialTextType
		{
			MOVE_TEXT = 0,
			JUMP_TEXT = 1,
			SHOOT_TEXT = 2,
			HIT_LETTER_TEXT = 3
		}
	}
}
