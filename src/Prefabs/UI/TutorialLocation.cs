/*
 * Carries an item location, the tutorial message to show there and an x offset, casting the
 * integer message type into the tutorial enum.
 */
using UnityEngine;

namespace AssemblyCSharp
{
	public class TutorialLocation : ItemLocation
	{
		public TutorialManager.TutorialTextType tutorialTextType;
		
		public TutorialLocation (int location, int tutorialTextType, float deltaX)
			: base(location)
		{	
			this.tutorialTextType = (TutorialManager.TutorialTextType)tutorialTextType;
			this.deltaX = deltaX;
		}
	}
}
