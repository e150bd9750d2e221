// Stand-in for the app store's subscription service, which can't be had here. It answers unpaid;
// only a test's own call to SetPaid makes it answer paid.
public static class SubscriptionStore
{
    static bool paid;

    public static bool IsSubscribed()
    {
        return paid;
    }

    public static void SetPaid(bool value)
    {
        paid = value;
    }
}
