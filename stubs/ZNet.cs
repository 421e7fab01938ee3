// Stand-in for the game's network class ZNet: only the join call that the mod patches.
using System;
using System.Runtime.CompilerServices;

public class ZNet
{
    /// <summary>Not inlined, so that a Harmony patch takes.</summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void SetServerHost(string host, int port) { Console.WriteLine("Joining server " + host + ":" + port); }
}
