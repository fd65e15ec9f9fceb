using System;

using System.ComponentModel.Design.Serialization;
using System.ComponentModel;				// for TypeConverterAttribute
using System.Xml;							// for XmlNode


namespace Agilent.TMDeveloper.ComponentModel.Connections
{
/// <summary>
/// Provides information about a PathEnd for use with connection files.
/// </summary>
	[
	TypeConverter(typeof(PathEndConverter)),
	DesignerSerializer(typeof(PathEndConnectionSerializer), typeof(ConnectionSerializer))
	]
	public class PathEnd : ConnectionElement, ICloneable
	{
		/// <summary>
		/// Neither name is ever null, because both constructors store empty strings instead.
		/// </summary>
		private readonly string m_AssetName;
		private readonly string m_PortName;
		/// <summary>
		/// CreateUnconnectedEnd builds names with this prefix and IsUnconnected tests for it, so
		/// the two must stay in step.
		/// </summary>
		static private string Unconnected = "Unconnected";

/// <summary>
/// Initialize an instance with empty strings for data storage.
/// </summary>
		public PathEnd()
		{
			m_AssetName = string.Empty;
			m_PortName = string.Empty;
		}

		/// <summary> 
		/// Initializes a new instance with the specified assetName string as the 
		/// Asset and the portName string as the Port.
		/// </summary>
		/// <param name="assetName">
		/// Name of Asset.
		/// </param>
		/// <param name="portName">
		/// Name of Port on the Asset.
		/// </param>
		/// <remarks>
		/// A PathEnd can be used in a Connection File to point to the Port of an Asset connected 
		/// to a PathEnd. Multiple PathEnds can be used to build a TMDeveloper Path for use in 
		/// Interconnect Diagrams.
		/// </remarks>
		public PathEnd(string assetName, string portName)
		{
			// Replacing null with empty lets IsEmpty, Equals and GetHashCode call members on both
			// fields without checks.
			m_AssetName = (assetName == null) ? string.Empty : assetName;
			m_PortName = (portName == null) ? string.Empty : portName;
		}


		/// <summary> 
		/// Returns the asset string about this instance.
		///</summary>
		[DescriptionAttribute("The Asset whose Port makes the PathEnd.")]
		public string AssetName
		{
			get
			{
				return m_AssetName;
			}
		}


		/// <summary> 
		/// Returns the port string about this instance.
		///</summary>
		[DescriptionAttribute("The Port of the Asset that makes the PathEnd.")]
		public string PortName
		{
			get
			{
				return m_PortName;
			}
		}

		/// <summary>
		/// Returns true if this instance has no data.
		/// </summary>
		[
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		Browsable(false)
		]
		public bool IsEmpty
		{
			get
			{
				// An end is empty only when both the asset and the port are empty.
				return (m_AssetName == string.Empty) && (m_PortName == string.Empty);
			}
		}


		/// <summary>
		/// Returns true if this instance is for an unconnected End.
		/// </summary>
		[
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public bool IsUnconnected
		{
			get
			{      
				// For example, CreateUnconnectedEnd("I") gives "UnconnectedIAsset", which passes.
				// Any asset name with this prefix and suffix counts, whatever created it.
				return AssetName.StartsWith(Unconnected) && AssetName.EndsWith("Asset");
			}
		}




		#region ICloneable Members

		object ICloneable.Clone()
		{
			return Clone();
		}

		#endregion

		#region override Equals(), GetHashCode()

		/// <summary>
		/// Overrides GetHashCode() to generate the same hashcode if the data of two Ends is the same.
		/// </summary>
		public override int GetHashCode()
		{
			// Both fields compared in Equals feed the hash, so equal ends get equal hash codes.
			return m_AssetName.GetHashCode() | m_PortName.GetHashCode();
		}


		/// <summary>
		/// Overrides Equals() to return true if the data of two Ends are equal.
		/// </summary>
		public override bool Equals(object pathEnd)
		{
			// A value that is not a PathEnd becomes null here and compares unequal.
			return Equals(pathEnd as PathEnd);
		}


		private bool Equals(PathEnd pathEnd)
		{
			// The object cast makes this a plain reference test rather than a call to the
			// overloaded == operator.
			if(((object)pathEnd != null)
				&& m_AssetName.Equals(pathEnd.AssetName)
				&& m_PortName.Equals(pathEnd.PortName)
				)
			{
				return true;
			}

			return false;
		}


		/// <summary>
		/// Equality operator compares the data of the two Endss.
		/// </summary>
		public static bool operator == (PathEnd lhs, PathEnd rhs)
		{
			// Static object.Equals treats two nulls as equal and one null as unequal, and
			// otherwise calls the override.
			return Equals(lhs, rhs);
		}


		/// <summary>
		/// Inequality operator compares the data of the two Endss.
		/// </summary>
		public static bool operator != (PathEnd lhs, PathEnd rhs)
		{
			return !(lhs == rhs);
		}


		#endregion

		/// <summary>
		/// Returns "" if IsEmpty == true.
		/// </summary>
		public override string ToString()
		{
			if(IsEmpty)
			{
				return string.Empty;
			}
			// For example, an unconnected "I" end gives "UnconnectedIAsset, IPort".
			return string.Format("{0}, {1}", m_AssetName, m_PortName);
		}

		/// <summary>
		/// Creates and returns a copy of this instance of PathEnd.
		/// </summary>
		public PathEnd Clone()
		{
			// Both fields are immutable strings, so the copy does not depend on this instance.
			PathEnd end = new PathEnd(m_AssetName, m_PortName);
			return end;
		}

		/// <summary>
		/// <para>Creates a PathEnd with the specified endName string as the Port.   
		/// For example, given "I" the AssetName is "UnconnectedIAsset" 
		/// and the PortName is "IPort".
		/// </para> 
		/// </summary>
		/// <param name="endName">
		/// Name of the port on the unconnected asset.
		/// </param>
		/// <returns>PathEnd type.</returns>
		/// <remarks>
		/// <para>This is used for unconnected PathEnds such as for the External connection 
		/// point, or for PathEnds that have had their connection removed.</para>
		/// </remarks>
		static public PathEnd CreateUnconnectedEnd(string endName)
		{
			// A null endName concatenates as empty, giving "UnconnectedAsset" and "Port", which
			// IsUnconnected still accepts.
			return new PathEnd(Unconnected+endName+"Asset", endName +"Port");
		}
	}
}
