namespace Hope.Common.Protocol
{
    /// <summary>
    /// A listed good's status as the web API sends it (GameGoodObject.status); no value is named in src.
    /// </summary>
    public enum BazaarStatusTypeCode
    {
    }
}
