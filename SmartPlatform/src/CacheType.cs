using System;
#pragma warning disable
/// <summary>
/// نوع حافظۀ موقت
/// <para>Type Of Cache</para>
/// </summary>
public enum CacheType
{
    /// <summary>
    /// بدون حافظۀ موقت
    /// </summary>
    none,
    /// <summary>
    /// حافظۀ موقت پایه
    /// </summary>
    BasicCache,
    /// <summary>
    /// حافظۀ موقت خاص
    /// </summary>
    SpecialCache,
    /// <summary>
    /// بدون حافظۀ موقت
    /// </summary>
    NoCache
}
