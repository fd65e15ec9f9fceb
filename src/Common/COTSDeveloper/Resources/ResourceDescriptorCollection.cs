/*
 * Defines ResourceStatus, a resource binding status marked as a data contract for serialization.
 */
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace Agilent.TMDeveloper.ComponentModel.Utility  
{
	[DataContract]
	public enum ResourceStatus
	{
		[EnumMember] Present,
		[EnumMember] Satisfied,
		[EnumMember] IncorrectBinding,
		[EnumMember] IncompleteBinding,
		[EnumMember] NotBound,
	}
}
