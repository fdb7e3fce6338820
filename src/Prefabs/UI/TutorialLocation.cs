using UnityEngine;

namespace AssemblyCSharp
{
	public class TutorialLocation : ItemLocation
	{
		public TutorialManager.TutorialTextType tutoralTextType;
		
		public TutorialLocation (int location, int tutorialTextType, float deltaX)
			: base(location)
		{	
			this.tutoralTextType = (TutorialManager.TutorialTextType)tutorialTextType;
			this.deltaX = deltaX;
		}
	}
}
