namespace AssemblyCSharp
{
	// a group of UFOs flying together; ObjectPools keeps a pool of them
	public class UFOCluster
	{
	}
}
