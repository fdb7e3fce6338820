/*
 * Screen for rebinding the four controls. Start labels each button with its current key from
 * ControlsManager. Clicking a button stores its control in pressedKey, disables the button and
 * shows a prompt. Update then waits: a mouse click, Escape or an unrecognised press restores the
 * old key, and any other key is saved. If that key already belonged to another control, the two
 * controls swap keys.
 */
using AssemblyCSharp;
using UnityEngine;
using UnityEngine.UI;

public class ControlCustomizer : MonoBehaviour
{
    public GameObject moveLeftButton;
    public GameObject moveRightButton;
    public GameObject jumpButton;
    public GameObject shootButton;
    
    private ControlsManager.ControlKey pressedKey = ControlsManager.ControlKey.NONE;

    public ControlCustomizer ()
    {
    }
    
	/// <summary>
	/// Every KeyCode value, scanned on each press to find which key went down.
	/// </summary>
	KeyCode[] allKeyCodes = (KeyCode[]) KeyCode.GetValues (typeof(KeyCode));

	// Use this for initialization
	void Start ()
	{
		// NONE is skipped because it has no button; every other control is labelled from its saved
		// or default key.
		ControlsManager.ControlKey[] keys = (ControlsManager.ControlKey[]) ControlsManager.ControlKey.GetValues (typeof(ControlsManager.ControlKey));
		ControlsManager mgr = ControlsManager.getInstance ();
		foreach (ControlsManager.ControlKey key in keys) {
			if (key == ControlsManager.ControlKey.NONE) {
				continue;
			}
			
			Text control = buttonTextForControlKey (key);
			control.text = mgr.nameForKeyCode (mgr.getKeyCode (key));
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (pressedKey != ControlsManager.ControlKey.NONE) {
			// Checked before anyKeyDown, which is also true for mouse presses, so a click cancels
			// rather than binding a mouse button.
			if (this.mouseDown () || Input.GetKeyDown (KeyCode.Escape)) {
				// user doens't want to press a button
				this.updatePressedButtonWithKeyCode (ControlsManager.getInstance().getKeyCode(pressedKey));
			} else if (Input.anyKeyDown) {
				KeyCode anyKey = this.getKeyCode ();
				KeyCode oldKeyCode = ControlsManager.getInstance().getKeyCode(pressedKey);
				if (this.isValidKeyCode (anyKey)) {
															
					// this key might already be bound
					ControlsManager.ControlKey inUseKey = ControlsManager.getInstance().controlKeyForKeyCode (anyKey);
					// The control that held the new key takes this control's old key, so the two
					// swap and the bindings stay distinct.
					if (inUseKey != ControlsManager.ControlKey.NONE) {
						this.updateButtonWithKeyCode (inUseKey, oldKeyCode);
					}
					
					this.updatePressedButtonWithKeyCode (anyKey);
				} else {
					// invalid key press
					this.updatePressedButtonWithKeyCode (oldKeyCode);						
				}
				
			}
		}
	}
	
	public void moveLeftButtonClicked ()
	{
		pressedKey = ControlsManager.ControlKey.MOVE_LEFT_BUTTON;
		this.showPressedButtonAsPendingInput ();
	}

	public void moveRightButtonClicked ()
	{
		pressedKey = ControlsManager.ControlKey.MOVE_RIGHT_BUTTON;
		this.showPressedButtonAsPendingInput ();
	}
	
	public void jumpButtonClicked ()
	{
		pressedKey = ControlsManager.ControlKey.JUMP_BUTTON;
		this.showPressedButtonAsPendingInput ();
	}
	
	public void shootButtonClicked ()
	{
		pressedKey = ControlsManager.ControlKey.SHOOT_BUTTON;
		this.showPressedButtonAsPendingInput ();
	}
	
	private void showPressedButtonAsPendingInput ()
	{
		Button button = this.buttonForControlKey (pressedKey);
		button.interactable = false;
		Text text = this.buttonTextForControlKey (pressedKey);
		text.text = "<Press Key>";
	}
	
	/// <summary>
	/// Updates the label, re-enables the button and persists the key through setKeyCode.
	/// </summary>
	private void updateButtonWithKeyCode (ControlsManager.ControlKey ck, KeyCode c)
	{
		ControlsManager cm = ControlsManager.getInstance ();
		
		Button button = this.buttonForControlKey (ck);	
		button.interactable = true;
		Text text = this.buttonTextForControlKey (ck);
		text.text = cm.nameForKeyCode (c);
		cm.setKeyCode (ck, c);
	}
	
	/// <summary>
	/// Binds the waiting control to the key and clears pressedKey to end the wait.
	/// </summary>
	private void updatePressedButtonWithKeyCode (KeyCode c)
	{
		this.updateButtonWithKeyCode (pressedKey, c);
		pressedKey = ControlsManager.ControlKey.NONE;
	}
	
	
	
	/// <summary>
	/// Returns the first KeyCode, in enum order, that went down this frame, or KeyCode.None, which
	/// isValidKeyCode rejects.
	/// </summary>
	private KeyCode getKeyCode ()
	{
		foreach (KeyCode vKey in allKeyCodes) { 
			if (Input.GetKeyDown (vKey)) {
				return vKey;
			}
		}
		return KeyCode.None;
	}
	
	private bool isValidKeyCode (KeyCode c)
	{
		return c != KeyCode.None;
	}
	
	/// <summary>
	/// NONE and unknown values give null, so callers must pass one of the four real controls.
	/// </summary>
	private GameObject buttonObjForControlKey (ControlsManager.ControlKey c)
	{
		switch (c) {
		case ControlsManager.ControlKey.JUMP_BUTTON:
			return jumpButton;		
		case ControlsManager.ControlKey.MOVE_LEFT_BUTTON:
			return moveLeftButton;		
		case ControlsManager.ControlKey.MOVE_RIGHT_BUTTON:
			return moveRightButton;
	   case ControlsManager.ControlKey.SHOOT_BUTTON:
			return shootButton;		
		case ControlsManager.ControlKey.NONE:
		default:
			return null;
		}
	}
	
	private Button buttonForControlKey (ControlsManager.ControlKey c)
	{
		GameObject buttonObj = this.buttonObjForControlKey (c);	
		return buttonObj.GetComponent<Button> ();
	}
	
	private Text buttonTextForControlKey (ControlsManager.ControlKey c)
	{	
		Button button = this.buttonForControlKey (c);
		return button.GetComponentInChildren<Text> ();
	}

	private bool mouseDown ()
	{
		// Checks mouse buttons 0, 1 and 2.
		for (int i = 0; i < 3; i++) {
			if (Input.GetMouseButtonDown (i)) {
				return true;
			}
		}
				
		return false;		
	}

	
}
