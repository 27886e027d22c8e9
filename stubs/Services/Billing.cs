// Stand-in for the app store's billing service (not rebuilt): there is no store here, so every purchase
// answers unpaid. Only test code, a friend assembly, may set it to paid.
using System;
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Tests")]

public static class Billing
{
    internal static bool Paid;

    public static bool Purchase(string productId)
    {
        Console.WriteLine("purchase " + productId + ": " + (Paid ? "paid" : "not paid"));
        return Paid;
    }
}
