// Analytics screen names.
public static class EventScreen
{
    public const string shop = "shop";
}
