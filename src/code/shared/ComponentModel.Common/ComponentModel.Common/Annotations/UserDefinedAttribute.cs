using System;

namespace Agilent.TMDeveloper.ComponentModel
{

    /// <summary>
    /// Configuration property attribute used for specifying if a property is a user defined property that can be modified at run time.
    /// </summary>
    [AttributeUsage(AttributeTargets.All, Inherited = false)]
    public sealed class UserDefinedAttribute : Attribute
    {

        #region Static fields

        /// <summary>
        /// Specifies that this is not a user defined property.
        /// </summary>
        public static readonly UserDefinedAttribute No = new UserDefinedAttribute(false);

        /// <summary>
        /// Specifies that this is a user defined property.
        /// </summary>
        public static readonly UserDefinedAttribute Yes = new UserDefinedAttribute(true);

        /// <summary>
        /// Specifies the default value, which is not a user defined property.
        /// </summary>
        public static readonly UserDefinedAttribute Default = No;

        #endregion


        #region Constructors

        /// <summary>
        /// Creates a new instance of the UserDefinedAttribute.
        /// </summary>
        public UserDefinedAttribute()
        {
            // Writing the attribute with no arguments marks the property as user defined. This
            // differs from Default, which is No.
            UserDefined = true;
            SharingMode = UserPropertySharingMode.FullyShared;
        }

        /// <summary>
        /// Creates a new instance of the UserDefinedAttribute, specifying if this property is user defined or not.
        /// </summary>
        /// <param name="userDefined">true to indicate this property is user defined</param>
        public UserDefinedAttribute(bool userDefined)
        {
            UserDefined = userDefined;
            // Both constructors set SharingMode to FullyShared. Only the public setter changes it,
            // for example through a named argument.
            SharingMode = UserPropertySharingMode.FullyShared;
        }

        #endregion


        #region Properties

        /// <summary>
        /// Indicates if the property is user defined.
        /// If this value is false the property will not be visible to the user.
        /// </summary>
        public bool UserDefined
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets and sets the <see cref="UserPropertySharingMode"/> that specifies whether or not the property is available as a user property.
        /// </summary>
        public UserPropertySharingMode SharingMode
        {
            get;
            set;
        }

        #endregion


        #region Methods

        /// <summary>
        /// Determines whether this attribute instance is the default attribute.
        /// Note that UserDefined=false is considered the default.
        /// </summary>
        /// <returns>true if this instance is the default value, otherwise false.</returns>
        public override bool IsDefaultAttribute()
        {
            // Only UserDefined decides this, so Yes counts as non-default whatever its
            // SharingMode.
            return UserDefined == false;
        }

        /// <summary>
        /// Determines if a specified instance of this attribute has the same value as this attribute instance.
        /// </summary>
        /// <param name="obj">The instance to evaluate.</param>
        /// <returns>true if the attributes match, otherwise false.</returns>
        public override bool Match(object obj)
        {
            // Null or any other attribute type never matches.
            UserDefinedAttribute attr = obj as UserDefinedAttribute;
            if (attr == null)
                return false;
            // SharingMode is not compared. Two attributes that differ only in sharing mode still
            // match.
            return UserDefined == attr.UserDefined;
        }

        #endregion


    }

}
