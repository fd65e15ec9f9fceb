/*
 * Serializable exception derived from MeasurementException. It carries nothing beyond the base's
 * message and inner exception, which the three public constructors pass through.
 */
using System;
using System.Runtime.Serialization;

namespace Agilent.TMDeveloper.ComponentModel.Exceptions
{
    [Serializable]
    public class EquipmentRequirementsNotMetException : MeasurementException
    {
        /// <summary>
        /// Keeps the type deserializable; the formatter calls this with the stored data.
        /// </summary>
        protected EquipmentRequirementsNotMetException(SerializationInfo info,
            StreamingContext context) :
            base(info, context)
        {
        }


        public EquipmentRequirementsNotMetException()
        {
        }


        public EquipmentRequirementsNotMetException(string message)
            : base(message)
        {
        }


        public EquipmentRequirementsNotMetException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }
}
