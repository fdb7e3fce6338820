namespace AssemblyCSharp
{
	public class UFOLocation : ItemLocation
	{
		public UFOMovementPattern[] patterns { get; set; }
		public int numUfos { get; set; }
		public float timeUntilDone { get; set; }

		// goLeft is the type of UFO prefab to use
		public UFOLocation(int location, int goLeft, int numUfos, UFOMovementPattern[] patterns, float deltaX)
			: base(location, goLeft, deltaX)
		{
			this.numUfos = numUfos;
			this.patterns = patterns;
			this.timeUntilDone = 12;
		}
	}
}
