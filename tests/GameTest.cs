/*
 * Base for every test class: the constructor rebuilds the scene from a seed, default 1, and Run
 * sends text commands to this instance's Host.
 */
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

public abstract class GameTest
{
	protected Host host = new Host ();

	protected GameTest (int seed = 1)
	{
		Scene.Build (seed);
	}

	protected string Run (string command)
	{
		return host.Run (command);
	}
}
