/*
 * Holds a single settable flag, hasItem, for a piece of ground.
 */
namespace AssemblyCSharp
{
	public class GroundMetadata
	{
		public bool hasItem { get; set;}
		
		public GroundMetadata ()
		{
		}
	}
}
