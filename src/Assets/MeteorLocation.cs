/*
 * An ItemLocation that also carries an integer screenLocation.
 */
namespace AssemblyCSharp
{
	public class MeteorLocation : ItemLocation
	{
		public int screenLocation;
		
		public MeteorLocation (int location, int type, int screenLocation) : base(location, type)
		{
			this.screenLocation = screenLocation;
		}
	}
}
