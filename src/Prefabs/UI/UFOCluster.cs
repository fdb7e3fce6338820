namespace AssemblyCSharp
{
	// ObjectPools keeps a pool of these
	public class UFOCluster
	{
	}
}
