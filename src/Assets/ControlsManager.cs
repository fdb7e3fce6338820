/*
 * Process-wide holder of the four key bindings, persisted in PlayerPrefs under "ControlKey" plus
 * the control's enum name. The constructor loads each binding, falls back to the default, and
 * writes it back through setKeyCode, so after the first run every control has a saved entry.
 * Lookups work both ways, from control to key and from key to control. The name helpers turn
 * KeyCode names into display text.
 */
using UnityEngine;

namespace AssemblyCSharp
{
	public class ControlsManager
	{
		public KeyCode jumpKey { get; private set; }
	
		public KeyCode shootKey { get; private set; }
	
		public KeyCode moveLeftKey { get; private set; }
		
		public KeyCode moveRightKey { get; private set; }
		
		public enum ControlKey {
			NONE = 0,
			SHOOT_BUTTON = 1,
			JUMP_BUTTON = 2,
			MOVE_LEFT_BUTTON = 3,
			MOVE_RIGHT_BUTTON = 4
		}
		
		private static ControlsManager instance = new ControlsManager ();
		
		public static ControlsManager getInstance ()
		{
			return instance;
		}
		
		private ControlsManager ()
		{
			ControlKey[] keys = (ControlKey[]) ControlKey.GetValues (typeof(ControlKey));
			foreach (ControlKey key in keys) {
				if (key == ControlKey.NONE) {
					continue;
				}
				
				this.setKeyCode (key, this.getKeyCode (key));
			}
		}
		
		/// <summary>
		/// Persists immediately; NONE or an unknown control changes nothing and saves nothing.
		/// </summary>
		public void setKeyCode (ControlKey c, KeyCode k)
		{
			bool match = false;
			switch (c) {
			case ControlKey.JUMP_BUTTON:
				jumpKey = k;
				match = true;
				break;
			case ControlKey.MOVE_LEFT_BUTTON:
				moveLeftKey = k;
				match = true;
				break;
			case ControlKey.MOVE_RIGHT_BUTTON:
				moveRightKey = k;
				match = true;
				break;
		   case ControlKey.SHOOT_BUTTON:
				shootKey = k;
				match = true;
				break;
			}			
			
			if (match) {
				PlayerPrefs.SetInt(this.prefsKey (c), (int) k);
				PlayerPrefs.Save();
			}
		}
		
		public KeyCode getKeyCode (ControlKey c)
		{
			string key = this.prefsKey (c);
			// -1 marks a missing entry, and a stored None also falls back to the default.
			int val = PlayerPrefs.GetInt (key, -1);
			if (val >= 0) {
				KeyCode kc = (KeyCode) val;
				if (kc != KeyCode.None) {
					return kc;
				}
			}
			
			return this.defaultKeyCode (c);			
		}	
		
		public KeyCode defaultKeyCode (ControlKey c)
		{
			switch (c) {
			case ControlKey.JUMP_BUTTON:
				return KeyCode.UpArrow;		
			case ControlKey.MOVE_LEFT_BUTTON:
				return KeyCode.LeftArrow;		
			case ControlKey.MOVE_RIGHT_BUTTON:
				return KeyCode.RightArrow;
			case ControlKey.SHOOT_BUTTON:
				return KeyCode.F;		
			case ControlKey.NONE:
			default:
				return KeyCode.None;
			}
		}		
		
		// good for displaying the name to a user
		public string nameForKeyCode (KeyCode c)
		{
			string temp = c.ToString ();
			string sb = string.Empty;
			foreach (char ch in temp) {
				string toAdd = string.Empty + ch;
				// Adds a space before each uppercase character after the first, so LeftArrow
				// becomes "Left Arrow". Digits equal their upper case too, so Alpha1 becomes
				// "Alpha 1".
				if (!sb.Equals (string.Empty) && toAdd.Equals (toAdd.ToUpper ())) {
					sb += " ";
				}
				sb += toAdd;
			}
			return sb;
		}
		
		// good for mapping to hover text for buttons
		public string nameSymbolForKeyCode (KeyCode c)
		{
			if (c == KeyCode.LeftArrow) {
				return "\u2190";
			}
			if (c == KeyCode.RightArrow) {
				return "\u2192";
			}
			if (c == KeyCode.UpArrow) {
				return "\u2191";
			}					

			return this.nameForKeyCode (c);
		}
		
		public bool keyInUse (KeyCode c)
		{
			return this.controlKeyForKeyCode (c) != ControlKey.NONE;
		}

		/// <summary>
		/// Checks jump, left, right and shoot in that order and returns the first match, or NONE
		/// when the key is unbound.
		/// </summary>
		public ControlKey controlKeyForKeyCode (KeyCode c)
		{
			if (this.jumpKey == c) {
				return ControlKey.JUMP_BUTTON;
			}
			if (this.moveLeftKey == c) {
				return ControlKey.MOVE_LEFT_BUTTON;
			}
			if (this.moveRightKey == c) {
				return ControlKey.MOVE_RIGHT_BUTTON;
			}
			if (this.shootKey == c) {
				return ControlKey.SHOOT_BUTTON;
			}
			return ControlKey.NONE;					
		}
		
		private string prefsKey (ControlKey c)
		{
			return "ControlKey" + c.ToString ();
		}

		
	}
}
