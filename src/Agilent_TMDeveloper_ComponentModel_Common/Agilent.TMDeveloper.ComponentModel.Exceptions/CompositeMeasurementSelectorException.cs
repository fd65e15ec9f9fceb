/*
 * Serializable CompositeMeasurementException whose message is always built from the
 * CompositeMeasurementSelectorException resource format, filled with a name and formatted with
 * Resources.Culture. No constructor takes a custom message or an inner exception.
 */
using System;
using System.Runtime.Serialization;

using Agilent.TMDeveloper.ComponentModel.Properties;

namespace Agilent.TMDeveloper.ComponentModel.Exceptions
{
    [Serializable]
    public class CompositeMeasurementSelectorException : CompositeMeasurementException
    {
        protected CompositeMeasurementSelectorException(SerializationInfo info,
            StreamingContext context) :
            base(info, context)
        {
        }


        /// <summary>
        /// Without a name, the literal "Unknown" fills the placeholder.
        /// </summary>
        public CompositeMeasurementSelectorException()
            : base(string.Format(Resources.Culture, Resources.CompositeMeasurementSelectorException, "Unknown"))
        {
        }


        public CompositeMeasurementSelectorException(string name)
            : base(string.Format(Resources.Culture, Resources.CompositeMeasurementSelectorException, name))
        {
        }
    }
}
