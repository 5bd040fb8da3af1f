using System.ComponentModel;

namespace SmartPlatform.BaseLibrary
{
    /// <summary>
    /// Values follow a fixed 0 to 10 numbering; keep them when adding members.
    /// </summary>
    public enum DataModelIndex
    {
        /// <summary>
        /// A clustered index.
        /// </summary>
        [Description("Clustered Index.")]
        ClusteredIndex = 0,

        /// <summary>
        /// A nonclustered index.
        /// </summary>
        [Description("Nonclustered Index.")]
        NonClusteredIndex = 1,

        /// <summary>
        /// A primary XML index.
        /// </summary>
        [Description("Primary XML Index.")]
        PrimaryXmlIndex = 2,

        /// <summary>
        /// A secondary XML index.
        /// </summary>
        [Description("Secondary XML Index.")]
        SecondaryXmlIndex = 3,

        /// <summary>
        /// A spatial index.
        /// </summary>
        [Description("Spatial Index.")]
        SpatialIndex = 4,

        /// <summary>
        /// A nonclustered columnstore index.
        /// </summary>
        [Description("Nonclustered Columnstore Index.")]
        NonClusteredColumnStoreIndex = 5,

        /// <summary>
        /// A nonclustered hash index.
        /// </summary>
        [Description("Nonclustered Hash Index.")]
        NonClusteredHashIndex = 6,

        /// <summary>
        /// A primary selective XML index.
        /// </summary>
        [Description("Primary Selective Xml Index.")]
        SelectiveXmlIndex = 7,

        /// <summary>
        /// A secondary selective XML index.
        /// </summary>
        [Description("Secondary Selective Xml Index.")]
        SecondarySelectiveXmlIndex = 8,

        /// <summary>
        /// A clustered columnstore index.
        /// </summary>
        [Description("Clustered Columnstore Index.")]
        ClusteredColumnStoreIndex = 9,

        /// <summary>
        /// A heap.
        /// </summary>
        [Description("Heap Index.")]
        HeapIndex = 10
    }
}
