namespace EgDbMgrCommon
{
    /// <summary>
    /// Types shared by the loaders.
    /// </summary>
    public static class CommonType
    {
        /// <summary>
        /// What a loader form loads; each loader sets its own in m_eLoadType.
        /// </summary>
        public enum LoadType
        {
            PDILoad_PALEOTOPS
        }
    }
}
