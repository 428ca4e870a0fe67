using Hope.Common.Code;

namespace Hope.Common.Protocol
{
    /// <summary>
    /// A player character as the server sends it, keyed by PlayerEntityCode.
    /// </summary>
    public class PlayerEntity
    {
        [NetworkDataMember(Code = (byte)PlayerEntityCode.PlayerId)]
        public int PlayerId { get; set; }
    }
}
