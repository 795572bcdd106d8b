namespace ProtoBuf
{
    /// <summary>
    /// Token used for tracking sub-messages
    /// </summary>
    public struct SubItemToken
    {
        /// <summary>
        /// Opaque marker for a sub-message; only this assembly can create or read it.
        /// </summary>
        internal readonly int value;
        internal SubItemToken(int value) { this.value = value; }
    }
}
