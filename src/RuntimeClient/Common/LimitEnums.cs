using System;

namespace Agilent.TMDeveloper.ComponentModel.Limits
{
    /// <summary>Enumerates the kinds of equality comparisons</summary>
    public enum EqualityComparisonType : int
    {
        Equal = 0,
        NotEqual = 1,
        /// <summary>
        /// PublishOnly is 2 here but 4 in SingleSidedComparisonType and TwoSidedComparisonType, so
        /// compare these members by name, never by integer across enums.
        /// </summary>
        PublishOnly = 2,
    }

    /// <summary>Enumerates the kinds of publishing</summary>
    [Obsolete("See the AddToResults property.", false)]
    public enum PublishType : int
    {
        Publish = 0,
        AddOnly = 1,
        Nothing = 2,
    }

    /// <summary>Enumerates the methods for converting results</summary>
    public enum ResultConversionMethod : int
    {
        VoltsToDbm = 0,
        WattsToDbm = 1,
        VoltsRatioToDb = 2,
        WattsRatioToDb = 3,
        /// <summary>
        /// None is last with value 4, so default(ResultConversionMethod) is VoltsToDbm, not None.
        /// </summary>
        None = 4,
    }

    /// <summary>Enumerates the kinds of single sided comparisons</summary>
    public enum SingleSidedComparisonType : int
    {
        GreaterThanOrEqual = 0,
        LessThanOrEqual = 1,
        GreaterThan = 2,
        LessThan = 3,
        PublishOnly = 4,
    }

    /// <summary>Enumerates the kinds of two sided comparisons</summary>
    public enum TwoSidedComparisonType : int
    {
        Inclusive = 0,
        Exclusive = 1,
        MinInclusiveMaxExclusive = 2,
        MinExclusiveMaxInclusive = 3,
        PublishOnly = 4,
    }

    /// <summary>Enumerates the sources of uncertainty</summary>
    public enum UncertaintySource : int
    {
        Explicit = 0,
        Intrinsic = 1,
    }
}
