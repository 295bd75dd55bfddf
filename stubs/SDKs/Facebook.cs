// Stands in for the Facebook SDK: FB.Init has nothing to connect to and reports itself done at
// once. Facebook.MiniJSON is imported by the game but nothing in it is used.
using System;

public class FB
{
    public static void Init(Action onInitComplete)
    {
        if (onInitComplete != null)
        {
            onInitComplete();
        }
    }
}

namespace Facebook.MiniJSON
{
    // A namespace of another assembly exists only through a type in it.
    internal static class Placeholder
    {
    }
}
