// Stand-in for the app store's billing: no purchase is paid here. Buy answers unpaid and hands
// nothing on; only a test's own call may set Paid.
using System;

public static class Store
{
    public static bool Paid;

    /// <summary>Hands the purchase on to its delivery only when paid.</summary>
    public static void Buy(string product, Action deliver)
    {
        if (!Paid)
        {
            Console.WriteLine("store: " + product + " not paid");
            return;
        }
        deliver();
    }
}
