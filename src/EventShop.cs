// Analytics shop event names.
public static class EventShop
{
    public static string CoinsPackPurchased(int pack)
    {
        return "coins_pack_" + pack;
    }
}
