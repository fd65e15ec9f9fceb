/*
 * Lets user-defined settings replace a property's standard values, default value, type editor and
 * runtime browsability, each looked up by the PropertyDescriptor passed in. GetStandardValues also
 * reports through isExclusive whether values outside the returned collection are allowed.
 */
using System.ComponentModel;

using Agilent.TMFramework.ComponentModel;
using Agilent.TMFramework.ComponentModel.Utility;
using Agilent.TMDeveloper.ComponentModel.Utility;

namespace Agilent.TMDeveloper.ComponentModel
{
    /// <summary>Describes user defined standard values, defaults and editors of properties</summary>
    public interface IUserDefinedTypeDescriptor
    {
        TypeConverter.StandardValuesCollection GetStandardValues(PropertyDescriptor property, out bool isExclusive);
        object GetDefaultValue(PropertyDescriptor property);
        object GetTypeEditor(PropertyDescriptor property);
        bool GetRuntimeBrowsable(PropertyDescriptor property);
    }
}
