// Stand-in for Agilent.TMFramework.InstrumentIO (the maker's instrument-IO framework, not available here):
// the VISA status codes and the exception that VisaIO raises for them. Called members only.
using System;

namespace Agilent.TMFramework.InstrumentIO
{
    /// <summary>VISA completion and error codes (the values of the VISA specification).</summary>
    public enum VisaStatus
    {
        Success = 0,
        ErrorSystemError = unchecked((int)0xBFFF0000),
        ErrorInvalidObject = unchecked((int)0xBFFF000E),
        ErrorResourceLocked = unchecked((int)0xBFFF000F),
        ErrorInvalidExpression = unchecked((int)0xBFFF0010),
        ErrorResourceNotFound = unchecked((int)0xBFFF0011),
        ErrorInvalidResourceName = unchecked((int)0xBFFF0012),
        ErrorTimeout = unchecked((int)0xBFFF0015),
        ErrorSessionNotLocked = unchecked((int)0xBFFF009C),
    }

    /// <summary>An error reported by VISA.</summary>
    [Serializable]
    public class VisaException : Exception
    {
        public VisaException(VisaStatus status, string message, Exception innerException)
            : base(message, innerException)
        {
            Status = status;
        }

        /// <summary>The VISA status code of the error.</summary>
        public VisaStatus Status { get; private set; }
    }
}
