/*
 * Builds the scene from a seed, given as "--seed N" or taken from the tick count, then passes each
 * console line to a Host until it is done or input ends.
 */
using System;

public static class Program
{
	public static void Main (string[] args)
	{
		int seed = args.Length > 1 && args [0] == "--seed" ? int.Parse (args [1]) : Environment.TickCount;
		Console.WriteLine ("seed " + seed);
		Scene.Build (seed);
		Host host = new Host ();
		Console.Write (Host.Help + host.Changes ());
		string line;
		while (!host.done && (line = Console.ReadLine ()) != null) {
			Console.Write (host.Run (line));
		}
	}
}
