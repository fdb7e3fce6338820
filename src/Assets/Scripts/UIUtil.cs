using UnityEngine;
using UnityEngine.UI;

namespace AssemblyCSharp
{
	public class UIUtil
	{
		// color of a level letter once the car has reached it
		public static Color levelTextHitColor()
		{
			return new Color(0.976f, 0.51f, 1f);
		}

		public static void setButtonDisabled(Button button, bool disabled)
		{
			button.interactable = !disabled;
		}
	}
}
