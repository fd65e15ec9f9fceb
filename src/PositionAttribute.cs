using System;

namespace Agilent.TMDeveloper.ComponentModel
{
	/// <summary>
	/// Holds information regarding what position the property should 
	/// be placed when generating constructor statements in the designer.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public class PositionAttribute : Attribute
	{
		private readonly int m_position;

		/// <summary>
		/// Constructor.
		/// </summary>
		public PositionAttribute(int position)
		{
			// The value is stored as given. Negative or repeated positions are not checked here.
			m_position = position;
		}

		/// <summary>
		/// Gets position.
		/// </summary>
		public int Position
		{
			get
			{
				return m_position;
			}
		}
	}
}
