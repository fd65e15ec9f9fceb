/*
 * Property attribute that carries a DataColumnUsage value; None and Publish are shared instances
 * for those two values.
 */
using System;

namespace Agilent.TMDeveloper.ComponentModel.Data
{
	[AttributeUsage(AttributeTargets.Property)]
	public class DataColumnUsageAttribute : Attribute
	{
		public DataColumnUsageAttribute(DataColumnUsage val)
		{
			this.Value = val;
		}

		public DataColumnUsage Value { get; set; }

		public static readonly DataColumnUsageAttribute None = new DataColumnUsageAttribute(DataColumnUsage.None);
		public static readonly DataColumnUsageAttribute Publish = new DataColumnUsageAttribute(DataColumnUsage.Publish);
	}
}
