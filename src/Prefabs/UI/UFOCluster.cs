namespace AssemblyCSharp
{
	public class UFOCluster
	{
		public UFOCluster()
		{

		}
	}
}
