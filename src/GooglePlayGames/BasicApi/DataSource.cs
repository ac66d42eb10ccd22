/*
 * Two read options, cache-or-network and network-only, where default(DataSource) is
 * ReadCacheOrNetwork.
 */
namespace GooglePlayGames.BasicApi
{
    public enum DataSource
    {
        ReadCacheOrNetwork,
        ReadNetworkOnly
    }
}
