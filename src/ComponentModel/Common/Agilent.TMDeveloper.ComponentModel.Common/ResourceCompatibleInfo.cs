using System.ComponentModel;
using System.Globalization;

namespace Agilent.TMDeveloper.ComponentModel
{
    /// <summary>
    /// Container object that holds compatible resource/equipment information including the list
    /// of compatible resources and any necessary requirements.
    /// </summary>
    public class ResourceCompatibleInfo
    {
        /// <summary>
        /// Creates a new instance of the <see cref="ResourceCompatibleInfo"/> class.
        /// </summary>
        /// <param name="compatibleEquipments">A <see cref="string"/> array containing the list of compatible equipment.</param>
        /// <param name="requirementType">A string value representing the user defined requirement key/type.</param>
        /// <param name="userFriendlyMessage">A string value representing the user friendly message to present to the users when building requirements.</param>
        public ResourceCompatibleInfo(string[] compatibleEquipments, string requirementType, string userFriendlyMessage)
        {
            // This is the list form. Expression stays null, and IsList is set to true so readers
            // know to use CompatibleEquipments.
            CompatibleEquipments = compatibleEquipments;
            RequirementType = requirementType;
            UserFriendlyMessage = userFriendlyMessage;
            // IsList is the only marker of which constructor was used. The unused field of the
            // pair stays null.
            IsList = true;
        }

        /// <summary>
        /// Creates a new instance of the <see cref="ResourceCompatibleInfo"/> class.
        /// </summary>
        /// <param name="expression">
        /// A string value representing the compatibility information within the context of a 
        /// Reflection Operation Expression.
        /// </param>
        /// <param name="requirementType">A string value representing the user defined requirement key/type.</param>
        /// <param name="userFriendlyMessage">A string value representing the user friendly message to present to the users when building requirements.</param>
        public ResourceCompatibleInfo(string expression, string requirementType, string userFriendlyMessage)
        {
            // This is the expression form. CompatibleEquipments stays null and IsList is false.
            Expression = expression;
            RequirementType = requirementType;
            UserFriendlyMessage = userFriendlyMessage;
            IsList = false;
        }

        /// <summary>
        /// Gets a <see cref="string"/> [] representing the list of compatible equipment.
        /// </summary>
        public string[] CompatibleEquipments { get; private set; }

        /// <summary>
        /// Gets the value of <see cref="CompatibleEquipments"/> written in a "comma-delimited" string representation.
        /// </summary>
        public string CompatibleEquipmentsAsString
        {
            get
            {
                // A new converter is built on each read, and the invariant culture keeps the text
                // independent of the thread culture. The property is meaningful only when IsList
                // is true, because otherwise the array passed in is null.
                TmStringArrayTypeConverter converter = new TmStringArrayTypeConverter();
                return (string)converter.ConvertTo(null, CultureInfo.InvariantCulture, CompatibleEquipments, typeof(string));
            }
        }

        /// <summary>
        /// Gets a value representing the user defined requirement key/type.
        /// </summary>
        public string RequirementType { get; private set; }

        /// <summary>
        /// Gets the value of reflection operation express representing resource compatibility.
        /// </summary>
        public string Expression { get; private set; }

        /// <summary>
        /// Gets a value representing the user friendly message to present to the users when building requirements.
        /// </summary>
        public string UserFriendlyMessage { get; private set; }

        /// <summary>
        /// Gets a value indicating whether the object contains a list of compatible equipments
        /// or a single expression.
        /// </summary>
        public bool IsList { get; private set; }
    }
}
