namespace Hope.Common.Protocol
{
    /// <summary>
    /// A forum account's status as the web API sends it (DiscuzUser.status); no value is named in src.
    /// </summary>
    public enum PlayerStatus
    {
    }
}
