// Stand-in for the KTplay SDK: its community and mini-games window, which the SDK draws over the game, opens by Show.
using System;

public static class KTPlay
{
    public static bool IsShowing { get; private set; }

    public static void Show()
    {
        IsShowing = true;
        Console.WriteLine("KTplay: the community window is open");
    }
}
