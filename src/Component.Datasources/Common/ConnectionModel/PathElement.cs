using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Agilent.TMDeveloper.ComponentModel.Exceptions;
using Agilent.TMDeveloper.ComponentModel.Properties;

namespace Agilent.TMDeveloper.ComponentModel.Connections
{

	#region Path Element Class

	/// <summary>
	/// Represents a node in the path.
	/// </summary>
	[global::System.ComponentModel.TypeConverter( typeof( PathElementConverter ) )]
	public class PathElement : global::System.ICloneable
	{
		#region Inner Classes

		/// <summary>
		/// Represents the linked port. This contains each port on the asset and the 
		/// previous path.
		/// </summary>
		[global::System.ComponentModel.TypeConverter(typeof(LinkedPortConverter))]
		public class LinkedPort : global::System.ICloneable
		{
			#region Fields

			private readonly PathElement m_pathElement = null;

			private PathEnd m_previousPathEnd = null;

			private readonly string m_name = string.Empty;

			#endregion

			#region Properties

			/// <summary>
			/// The path element.
			/// </summary>
			public PathElement Element
			{
				get { return m_pathElement; }
			}

			/// <summary>
			/// Name of the port
			/// </summary>
			public string Name
			{
				get { return m_name; }
			}

			/// <summary>
			/// Previous port in the path. Always the port component connects to.
			/// </summary>
			public PathEnd PreviousPathEnd
			{
				get { return m_previousPathEnd; }
			}

			/// <summary>
			/// The port as a <see cref="PathEnd"/> object.
			/// </summary>
			[global::System.ComponentModel.Browsable( false )]
			public PathEnd End
			{
				// A new PathEnd is built on every read from the element's asset name and this
				// port's name. A port created from a previous end alone has no element and gives
				// null.
				get { return m_pathElement == null ? null : new PathEnd( m_pathElement.AssetName, Name ); }
			}

			#endregion

			#region Internal

			/// <summary>
			/// An empty end name means the port is not tied to a path end, and ContainsEnd and
			/// GetEndPort skip such ports. Clone and the collection constructor carry this value
			/// over.
			/// </summary>
			internal string endName = string.Empty;

			#endregion

			/// <summary>
			/// Constructor.
			/// </summary>
			public LinkedPort( PathEnd previousPathEnd )
			{
				m_previousPathEnd = previousPathEnd;
			}

			/// <summary>
			/// Constructor.
			/// </summary>
			public LinkedPort( PathElement pathElement, string name, PathEnd previousPathEnd )
			{
				m_pathElement = pathElement;
				m_name = name;
				m_previousPathEnd = previousPathEnd;
			}

			object global::System.ICloneable.Clone()
			{
				return Clone();
			}
		
			internal void SetPreviousPathEnd( PathEnd pathEnd )
			{
				m_previousPathEnd = pathEnd;
			}

			/// <summary>
			/// Tests whether an object is logically equal to this one.
			/// </summary>
			public override bool Equals( object obj )
			{
				return Equals( obj as PathElement.LinkedPort );
			}

			/// <summary>
			/// Tests whether port is logically equal to this one.
			/// </summary>
			public bool Equals( PathElement.LinkedPort obj )
			{
				// Two ports are equal when they share a name and their elements are equal by asset
				// name and port set. Previous end and end name play no part.
				return (object)obj != null && obj.Name == Name && obj.m_pathElement.Equals( m_pathElement ); 
			}

			/// <summary>
			/// =
			/// </summary>
			public override int GetHashCode()
			{
				// Hashing only the name stays consistent with Equals, since equal ports always
				// have equal names.
				return Name.GetHashCode();
			}

			/// <summary>
			/// ==
			/// </summary>             
			public static bool operator ==( PathElement.LinkedPort lhs, PathElement.LinkedPort rhs )
			{
				// The static object.Equals returns true for the same reference or two nulls and
				// otherwise calls the virtual Equals, so this operator does not call itself.
				return Equals( lhs, rhs );
			}

			/// <summary>
			/// !=
			/// </summary>
			public static bool operator !=( PathElement.LinkedPort lhs, PathElement.LinkedPort rhs )
			{
				return !( lhs == rhs );
			}

			/// <summary>
			/// Copies the object.
			/// </summary>
			/// <returns></returns>
			public PathElement.LinkedPort Clone()
			{
				// The clone refers to the same element and the same previous end instance; only
				// the port object itself is new.
				return new PathElement.LinkedPort( m_pathElement, Name, PreviousPathEnd )
				{
					endName = this.endName
				};
			}
		}

		/// <summary>
		/// Converter that can rebuild a linked port from its previous end and shows it as text.
		/// </summary>
		internal class LinkedPortConverter : ConnectionElementConverter
		{
			public override bool GetCreateInstanceSupported
				( global::System.ComponentModel.ITypeDescriptorContext context )
			{
				return true;
			}

			public override global::System.ComponentModel.PropertyDescriptorCollection 
				GetProperties(global::System.ComponentModel.ITypeDescriptorContext context, object value, 
					global::System.Attribute[] attributes)
			{
				// PreviousPathEnd is listed first among the properties.
				return  base.GetProperties(context, value, attributes).Sort(new string[]{"PreviousPathEnd"});
			}

			public override object CreateInstance(global::System.ComponentModel.ITypeDescriptorContext 
				context, global::System.Collections.IDictionary propertyValues)
			{
				// Only the previous end is restored here. The name and element are supplied when
				// the port is placed into a LinkedPortCollection.
				return new PathElement.LinkedPort((PathEnd)propertyValues["PreviousPathEnd"]);
			}

			public override object ConvertTo(global::System.ComponentModel.ITypeDescriptorContext context,
				global::System.Globalization.CultureInfo culture, object value, global::System.Type destinationType)
			{
				if(destinationType == typeof(string) && value is PathElement.LinkedPort)
				{
					PathElement.LinkedPort linkedPort = (PathElement.LinkedPort)value;
					// Formats as the previous end and the port name joined by a tilde, so a port
					// named 1 gives text ending in "~1".
					return string.Format("{0}~{1}", linkedPort.PreviousPathEnd, linkedPort.Name);
				}
				return base.ConvertTo(context, culture, value, destinationType);
			}
		}

		/// <summary>
		/// Collection of the linked ports of a path element, keyed by port name.
		/// </summary>
		public class LinkedPortCollection : global::System.Collections.ICollection, global::System.ICloneable
		{
			#region Private Fields

			private readonly global::System.Collections.Generic.Dictionary<string, PathElement.LinkedPort> InnerCollection
				= new Dictionary<string, PathElement.LinkedPort>();

			#endregion

			/// <summary>
			/// Constructor.
			/// </summary>
			internal LinkedPortCollection()
			{
			}

			/// <summary>
			/// Constructor.
			/// </summary>
			internal LinkedPortCollection( PathElement element, string[] portNames, PathElement.LinkedPort[] ports )
			{
				for( int i = 0; i < portNames.Length; i++ )
				{
					PathEnd pathEnd = null;
					// ports must be at least as long as portNames. A null entry yields a port with
					// no previous end and an empty end name. From a non-null entry only its
					// previous end and end name are kept; the element and the name come from this
					// constructor's arguments.
					if( ports[i] != null )
					{
						pathEnd = ports[i].PreviousPathEnd;
					}

					PathElement.LinkedPort linkedPort = new PathElement.LinkedPort( element, portNames[i],
						pathEnd );
					linkedPort.endName = ( ports[i] != null ) ? ports[i].endName : string.Empty;
					// A repeated port name is rejected here only when its end name differs from
					// the one already stored. A repeat with the same end name reaches Add, where
					// Dictionary.Add throws ArgumentException for the duplicate key.
					if( InnerCollection.ContainsKey( portNames[i] ) && linkedPort.endName != InnerCollection[portNames[i]].endName )
					{
						throw new ConnectionException( Resources.EndsConnectedToSamePort );
					}
					Add( portNames[i], linkedPort );
				}
			}

			#region Implementation of ICollection

			/// <summary>
			/// Gets a value indicating whether the <see cref="T:System.Collections.ICollection"/> is read-only.
			/// </summary>
			/// <value></value>
			/// <returns>true if the <see cref="T:System.Collections.ICollection"/> is read-only; otherwise, false.
			/// </returns>
			public bool IsReadOnly
			{
				// There is no public add or remove; PathElement replaces the whole collection when
				// a port is appended.
				get { return true; }
			}

			/// <summary>
			/// Indexer into the collection
			/// </summary>
			public PathElement.LinkedPort this[string name]
			{
				get 
				{
					// An unknown port name throws KeyNotFoundException from the dictionary.
					return InnerCollection[name];
				}
			}

			/// <summary>
			/// Returns a collection of values (<see cref="PathElement.LinkedPort"/> )
			/// </summary>
			public global::System.Collections.ICollection Values
			{
				get
				{
					return InnerCollection.Values;
				}

			}

			/// <summary>
			/// Returns a collection of keys (Port Names)
			/// </summary>
			public global::System.Collections.ICollection Keys
			{
				get 
				{
					return InnerCollection.Keys;
				}
			}

			object global::System.ICloneable.Clone()
			{
				return Clone();
			}

			/// <summary>
			/// Gets a value indicating whether access to the <see cref="T:System.Collections.ICollection"/> is synchronized (thread safe).
			/// </summary>
			/// <value></value>
			/// <returns>true if access to the <see cref="T:System.Collections.ICollection"/> is synchronized (thread safe); otherwise, false.
			/// </returns>
			public bool IsSynchronized
			{
				get { return true; }
			}

			/// <summary>
			/// Gets the number of elements contained in the <see cref="T:System.Collections.ICollection"/>.
			/// </summary>
			/// <value></value>
			/// <returns>The number of elements contained in the <see cref="T:System.Collections.ICollection"/>.</returns>
			public int Count
			{
				get { return InnerCollection.Count; }
			}

			/// <summary>
			/// Copies the elements of the <see cref="T:System.Collections.ICollection"/> to an <see cref="T:System.Array"/>, starting at a particular
			/// <see cref="T:System.Array"/> index.
			/// </summary>
			/// <param name="array">The one-dimensional <see cref="T:System.Array"/> that is the destination of the elements copied 
			/// from <see cref="T:System.Collections.ICollection"/>. The <see cref="T:System.Array"/> must have zero-based indexing.</param>
			/// <param name="index">The zero-based index in <paramref name="array"/> at which copying begins.</param>
			public void CopyTo( global::System.Array array, int index )
			{
				// A null array or a negative index copies nothing instead of throwing. Values come
				// out in dictionary order.
				if( array != null && index >= 0 )
				{
					( (ICollection)InnerCollection.Values ).CopyTo( array, index );
				}
			}

			/// <summary>
			/// Gets an object that can be used to synchronize access to the <see cref="T:System.Collections.ICollection"/>.
			/// </summary>
			/// <value></value>
			/// <returns>An object that can be used to synchronize access to the <see cref="T:System.Collections.ICollection"/>.</returns>
			public object SyncRoot
			{
				get { return ( (ICollection)InnerCollection.Values ).SyncRoot; }
			}
			#endregion

			#region Implementation of IEnumerable

			/// <summary>
			/// Returns an enumerator that can iterate through a collection.
			/// </summary>
			/// <returns>
			/// An <see cref="T:System.Collections.IEnumerator"/> that can be used to iterate through the collection.
			/// </returns>
			public global::System.Collections.IEnumerator GetEnumerator()
			{
				return InnerCollection.Values.GetEnumerator();
			}
			#endregion

			private void Add( string portName, PathElement.LinkedPort linkedPort )
			{
				InnerCollection.Add( portName, linkedPort );
			}

			/// <summary>
			/// Returns whether linkedPort exists in the collection
			/// </summary>
			public bool Contains( PathElement.LinkedPort linkedPort )
			{
				// ContainsValue goes through LinkedPort.Equals, so this tests by name and element
				// rather than by reference.
				return InnerCollection.ContainsValue( linkedPort );
			}

			/// <summary>
			/// Returns wether a port exists in the collection
			/// </summary>
			public bool Contains( string portName )
			{
				return InnerCollection.ContainsKey( portName );
			}

			/// <summary>
			/// Returns the name of the port containing linkedPort
			/// </summary>
			public string GetKey( PathElement.LinkedPort linkedPort )
			{
				foreach(KeyValuePair<string, PathElement.LinkedPort> kvp in InnerCollection)
				{
					// Matching uses LinkedPort.Equals, so a different instance with the same name
					// and an equal element also matches. The first match wins, and null means none
					// was found.
					if( kvp.Value.Equals(linkedPort))
					{
						return kvp.Key;
					}
				}
				return null;
			}

			private void Remove(string key)
			{
				InnerCollection.Remove(key);

			}

			/// <summary>
			/// Empties the collection
			/// </summary>
			public void Clear()
			{
				InnerCollection.Clear();
			}

			/// <summary>
			/// Creates a copy of the LinkedPortCollection
			/// </summary>
			/// <returns></returns>
			public LinkedPortCollection Clone()
			{
				LinkedPortCollection linkedPortColl = new PathElement.LinkedPortCollection();
				foreach(string name in InnerCollection.Keys)
				{
					// Cloned ports keep their reference to the original element.
					linkedPortColl.Add(name, InnerCollection[name].Clone());
				}
				return linkedPortColl;
			}
		}

		#endregion

		#region Fields

		/// <summary>
		/// Starts empty so LinkedPorts is never null, even for elements built with no ports.
		/// </summary>
		private LinkedPortCollection m_linkedPorts = new PathElement.LinkedPortCollection();


		#endregion

		#region Ctr

		/// <summary>
		/// Initializes a new instance of the <see cref="PathElement"/> class.
		/// </summary>
		public PathElement()
		{
			Settings = new Dictionary<string, string>();
			AssetName = string.Empty;
			PortNames = new string[0];
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PathElement"/> class.
		/// </summary>
		public PathElement( string assetName, bool empty )
		{
			AssetName = assetName;
			PortNames = new string[0];
			// An empty element has no ports and leaves IsEnd false; the first AddPathEnd then
			// turns it into an end.
			if( !empty )
			{
				// A non-empty element gets two ports named 0 and 1, each with no previous end and
				// an empty end name.
				PortNames = new string[] { "0", "1" };
				m_linkedPorts = new PathElement.LinkedPortCollection( this, PortNames,
					new PathElement.LinkedPort[PortNames.Length] );
				IsEnd = false;
			}
			Settings = new Dictionary<string, string>();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PathElement"/> class.
		/// </summary>
		public PathElement( string assetName, string[] portNames, PathElement.LinkedPort[] ports,
			bool isEnd )
		{
			AssetName = assetName;
			PortNames = portNames;
			// portNames and ports are paired by index, and every resulting port is bound to this
			// element.
			m_linkedPorts = new PathElement.LinkedPortCollection( this, portNames, ports );

			IsEnd = isEnd;
			Settings = new Dictionary<string, string>();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PathElement"/> class.
		/// </summary>
		public PathElement( string assetName )
		{
			AssetName = assetName;
			PortNames = new string[] { "0", "1" };
			m_linkedPorts = new PathElement.LinkedPortCollection( this, PortNames,
				new PathElement.LinkedPort[PortNames.Length] );
			IsEnd = false;
			Settings = new Dictionary<string, string>();
		}
		#endregion

		#region Properties

		/// <summary>
		/// Name of the asset.
		/// </summary>
		public string AssetName { get; private set; }

		/// <summary>
		/// Name of the port of the asset.
		/// </summary>
		public string[] PortNames
		{
			get; private set;
		}

		/// <summary>
		/// Collection of linked ports. This is the link between the port of the asset and the port 
		/// of the asset it connects to.
		/// </summary>
		public LinkedPortCollection LinkedPorts
		{
			get { return m_linkedPorts; }
		}

		/// <summary>
		/// Local asset settings.
		/// </summary>
		public Dictionary<string, string> Settings
		{
			get; private set;
		}

		/// <summary>
		/// Defines whether the asset is at the end of the chain, still to be connected.
		/// </summary>
		public bool IsEnd { get; private set; }

		#endregion

		object global::System.ICloneable.Clone()
		{
			return Clone();
		}

		#region Implementation
		internal void AddPathEnd( PathEnd pE, string name )
		{
			// An element with no ports yet becomes an end and takes the asset name of the first
			// path end. This happens even when that end is empty and nothing else is added.
			if( m_linkedPorts.Count == 0 )
			{
				IsEnd = true;
				AssetName = pE.AssetName;
			}
			// An empty path end adds no port.
			if( pE.IsEmpty )
			{
				return;
			}
			/*
			 * We must have at least one port linked to the component.
			 * If we've already been connected (More than 2 linked ports)
			 * Then we need to ensure we're expecting other connections
			 * i.e. we're at an end that isn't connected.
			 */
			if( m_linkedPorts.Count != 0 && !this.IsEnd )
			{
				// Ports can only be appended to an end element. A populated element that is not an
				// end, such as one built with the two default ports, rejects further path ends.
				throw new ConnectionException( string.Format( Resources.Culture,
					Resources.NotEquipmentEnd, AssetName ) );
			}

			/* Two ends connect to same port on instrument */
			if( Array.IndexOf( PortNames, pE.PortName ) >= 0 )
			{
				// A port name may appear only once on an element, so a path end naming an existing
				// port is rejected before anything changes.
				throw new ConnectionException( Resources.EndsConnectedToSamePort );
			}
			/*
			 * Note: we need to copy the old linked port as we are 
			 * appending directly afterwards.
			 */
			LinkedPort[] ports = new LinkedPort[m_linkedPorts.Count + 1];
			// The old ports are copied out in the order the inner dictionary hands back its
			// values, and below they are paired by index with PortNames. That order must therefore
			// match PortNames, or each port would be rebuilt under another port's name with the
			// wrong previous end and end name.
			m_linkedPorts.CopyTo( ports, 0 );
			/*
			 * Our new link to the previous component.
			 */
			LinkedPort linkedPort = new LinkedPort( (PathEnd)null )
			{
				endName = name
			};
			// The new port goes in the last slot, matching the name appended at the end of
			// portNames. For PortNames {"0","1"} and a new port "2", both arrays become three long
			// with the new entry at index 2. It starts with no previous end and carries the end
			// name passed in.
			ports[m_linkedPorts.Count] = linkedPort;
			/*
			 * Update our port names to include the new one.
			 */
			string[] portNames = new string[this.PortNames.Length + 1];
			PortNames.CopyTo( portNames, 0 );
			portNames[PortNames.Length] = pE.PortName;
			// PortNames and the collection rebuilt below must stay in step: each index of
			// portNames names the port at the same index of ports. The collection is rebuilt
			// rather than extended because it has no public add, and its constructor rebinds every
			// port to this element.
			PortNames = portNames;

			/*
			 * Recreate the linked ports collection seeing as we can't add ports and that
			 * makes sense really since it doesn't change often.
			 */
			m_linkedPorts = new LinkedPortCollection( this, portNames, ports );
		}

		/// <summary>
		/// Returns the linked port at the specific index. This is the collection 
		/// of <see cref="PathElement.PortNames"/>, so port1Index should = 0, and port2Index should = 1.
		/// </summary>
		/// <returns></returns>
		public LinkedPort GetLinkedPort( int portNameIndex )
		{
			// An index past the last port name returns null instead of throwing.
			if( PortNames.Length > portNameIndex )
			{
				return LinkedPorts[PortNames[portNameIndex]];
			}
			return null;
		}

		/// <summary>
		/// Does this path element connect to the path end.
		/// </summary>
		public bool IsConnectedTo( PathEnd end )
		{
			foreach( LinkedPort linkedPort in LinkedPorts )
			{
				// Ports with no previous end never match; the first matching port is the one that
				// counts.
				if( linkedPort.PreviousPathEnd != null && linkedPort.PreviousPathEnd.Equals( end ) )
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Is port connected to the element.
		/// </summary>
		/// <returns></returns>
		public LinkedPort GetPortConnectedTo( PathEnd end )
		{
			foreach( LinkedPort linkedPort in LinkedPorts )
			{
				if( linkedPort.PreviousPathEnd != null && linkedPort.PreviousPathEnd.Equals( end ) )
				{
					return linkedPort;
				}
			}
			return null;
		}

		/// <summary>
		/// Does this path element contain the end. This means it is either connected
		/// from or to the end.
		/// </summary>
		public bool ContainsEnd( string endName )
		{
			// Only end elements are searched, and ports with an empty end name are skipped, so
			// searching for an empty end name always returns false.
			if( !IsEnd )
			{
				return false;
			}
			foreach( LinkedPort linkedPort in LinkedPorts )
			{
				if( linkedPort.endName != string.Empty )
				{
					if( linkedPort.endName == endName )
					{
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Returns the port connected to an end.
		/// </summary>
		/// <param name="endName"></param>
		/// <returns></returns>
		public LinkedPort GetEndPort( string endName )
		{
			// Non-end elements return null, and a port without an end name is never returned.
			if( !IsEnd )
			{
				return null;
			}
			foreach( LinkedPort linkedPort in LinkedPorts )
			{
				if( linkedPort.endName != string.Empty )
				{
					if( linkedPort.endName == endName )
					{
						return linkedPort;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Does this path element contain the end. This means it is either connected
		/// from or to the end.
		/// </summary>
		public bool ContainsEnd( PathEnd end )
		{
			foreach( LinkedPort linkedPort in LinkedPorts )
			{
				// This compares the port's own end, built from this asset and the port name, not
				// the previous end it connects to.
				if( linkedPort.End.Equals( end ) )
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Returns the port connected to an end.
		/// </summary>
		/// <param name="end"></param>
		/// <returns></returns>
		public LinkedPort GetEndPort( PathEnd end )
		{
			foreach( LinkedPort linkedPort in LinkedPorts )
			{
				if( linkedPort.End.Equals( end ) )
				{
					return linkedPort;
				}
			}
			return null;
		}
		#endregion

		#region Equality members
		/// <summary>
		/// Tests whether an object is logically equal to this one.
		/// </summary>
		public override bool Equals( object obj )
		{
			return Equals( obj as PathElement );
		}

		/// <summary>
		/// Tests whether two path elements are logically equivalent. In other words tests
		/// whether they refer to the same asset and the same port names.
		/// </summary>
		/// <param name="pathElement">The path element to compare to this one.</param>
		/// <returns></returns>
		public bool Equals( PathElement pathElement )
		{
			if( pathElement == null )
			{
				return false;
			}
			// Port order is ignored: equal lengths, with every name of the other element found
			// here, count as equal. Linked ports, settings and IsEnd are not compared.
			if( pathElement.AssetName == AssetName && pathElement.PortNames.Length == PortNames.Length )
			{
				foreach( string portName in pathElement.PortNames )
				{
					if( Array.IndexOf( PortNames, portName ) < 0 )
					{
						return false;
					}
				}

				return true;
			}
			return false;
		}

		/// <summary>
		/// =
		/// </summary>
		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		/// <summary>
		/// ==
		/// </summary>             
		public static bool operator ==( PathElement lhs, PathElement rhs )
		{
			return Equals( lhs, rhs );
		}

		/// <summary>
		/// !=
		/// </summary>
		public static bool operator !=( PathElement lhs, PathElement rhs )
		{
			return !( lhs == rhs );
		}
		#endregion

		/// <summary>
		/// Copies the object.
		/// </summary>
		/// <returns></returns>
		public PathElement Clone()
		{
			PathElement.LinkedPort[] ports = new PathElement.LinkedPort[this.LinkedPorts.Count];
			int i = 0;
			// Ports are gathered in PortNames order so that the constructor pairs each clone with
			// its own name.
			foreach( string name in this.PortNames )
			{
				ports[i] = LinkedPorts[name].Clone();
				i++;
			}
			// The constructor rebinds the cloned ports to the new element.
			PathElement pathElement = new PathElement( AssetName, PortNames, ports, IsEnd );
			// Settings are copied entry by entry, so the clone's dictionary is separate from this
			// one.
			foreach( KeyValuePair<string, string> kvp in Settings )
			{
				pathElement.Settings.Add( kvp.Key, kvp.Value );
			}
			return pathElement;
		}
	}
	#endregion

	#region PathElementConverter

	/// <summary>
	/// Converter that rebuilds a path element from its property values and shows it as text.
	/// </summary>
	internal class PathElementConverter : ConnectionElementConverter
	{

		public override bool GetCreateInstanceSupported( global::System.ComponentModel.ITypeDescriptorContext context )
		{
			// Instances are only recreated from property values when the edited property is
			// writable. context and its PropertyDescriptor must be non-null.
			return !context.PropertyDescriptor.IsReadOnly;
		}

		public override global::System.ComponentModel.PropertyDescriptorCollection GetProperties( global::System.ComponentModel.ITypeDescriptorContext context, object value, global::System.Attribute[] attributes )
		{
			return base.GetProperties(context, value, attributes).Sort( new string[] { "AssetName", "PortNames", "LinkedPorts" , "AssetPropertyName" } );
		}

		public override object CreateInstance(System.ComponentModel.ITypeDescriptorContext context, System.Collections.IDictionary propertyValues)
		{
			// The linked ports come out in dictionary value order and are paired by index with the
			// PortNames value. propertyValues must hold AssetName, PortNames, LinkedPorts and
			// IsEnd.
			PathElement.LinkedPortCollection ports = (PathElement.LinkedPortCollection)propertyValues["LinkedPorts"];
			PathElement.LinkedPort[] linkedPorts = new PathElement.LinkedPort[ports.Count];
			ports.CopyTo(linkedPorts, 0);

			return new PathElement((string)propertyValues["AssetName"],
				(string[])propertyValues["PortNames"],linkedPorts, (bool)propertyValues["IsEnd"]);
		}

		public override object ConvertTo(System.ComponentModel.ITypeDescriptorContext context, 
			global::System.Globalization.CultureInfo culture, object value, global::System.Type destinationType)
		{
			if(destinationType == typeof(string) && value is PathElement)
			{
				PathElement element = (PathElement)value;
				// Shows the asset name followed by its port names joined by semicolons, so asset A
				// with ports 0 and 1 gives "A, 0;1".
				return string.Format("{0}, {1}", element.AssetName, string.Join(";", element.PortNames));
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}

	#endregion

	#region Path

	/// <summary>
	/// Connection.
	/// </summary>
	[global::System.ComponentModel.TypeConverter( typeof( PathConverter ) )]
	[global::System.ComponentModel.Design.Serialization.DesignerSerializer( typeof( PathConnectionSerializer ), typeof( ConnectionSerializer ) )]
	public abstract class Path
		: ConnectionElement, global::System.ICloneable
	{
		#region Fields
		/// <summary>
		/// Collection of path elements which make up the path.
		/// </summary>
		private readonly FilteredPathElementCollection m_pathElements;

		private Prompt m_Prompt = new Prompt();
		private DisconnectPrompt m_disconnectPrompt = new DisconnectPrompt();
		private bool m_HasManual = true;

		private string m_Name = string.Empty;

		private string m_promptFragmentText = string.Empty;
		private ConnectionModule m_module = null;
		#endregion

		#region Properties

		/// <summary>
		/// Defines the path from the edge of the rack to the output received at the
		/// end of the current path.
		/// </summary>
		[global::System.ComponentModel.DesignerSerializationVisibility( 
			global::System.ComponentModel.DesignerSerializationVisibility.Hidden )]
		[global::System.ComponentModel.Browsable( false )]
		public abstract PathEndCollection Ends
		{
			get;
		}

		/// <summary>
		/// Full definition of the path. This returns the active path element which may have
		/// been overridden by a filter.
		/// </summary>
		[global::System.ComponentModel.Description( "The collection of connection points that make the Path." )]
		[global::System.ComponentModel.Browsable( false )]
		public ConnectionPointCollection ConnectionPoints
		{
			get 
			{
				// When no path elements are active this returns an empty collection instead of
				// null, so callers can enumerate without a check. The active set is looked up
				// twice, so a filter provider may be consulted twice.
				if( this.GetActivePathElements() != null)
				{
					return this.GetActivePathElements().ConnectionPoints;
				}
				return new ConnectionPointCollection();
			}
		}

		/// <summary>
		/// The path elements defined for various configurations.
		/// </summary>
		[global::System.ComponentModel.Description( "The collection of path elements that make the Path." )]
		[ConnectionInheritance( false )]
		public FilteredPathElementCollection PathElements
		{
			get 
			{
				// Every read calls UpdatePathEnds before returning the collection.
				// GetActivePathElements reads this property several times per call.
				m_pathElements.UpdatePathEnds();
				return m_pathElements; 
			}
		}

		/// <summary>
		/// Name of the path. This is used to find the path from the various ends.
		/// </summary>
		[global::System.ComponentModel.DefaultValue( "" )]
		[global::System.ComponentModel.MergableProperty( false )]
		[global::System.ComponentModel.Description( "Name of the path." )]
		public string Name
		{
			get { return m_Name; }
			set
			{
				// A null name is stored as empty, so Name is never null. InitializeName relies on
				// the empty value to detect an unnamed path.
				if( m_Name == value ) return;
				if( value == null )
				{
					m_Name = string.Empty;
					return;
				}
				m_Name = value;
			}
		}

		/// <summary>
		/// Defines whether there are manual steps related to the path.
		/// </summary>
		[global::System.ComponentModel.DefaultValue( true )]
		[global::System.ComponentModel.Description( "Defines whether the path has Manual elements or not." )]
		[ConnectionInheritance( true )]
		public bool HasManual
		{
			get { return m_HasManual; }
			set { m_HasManual = value; }
		}

		/// <summary>
		/// Specifies what the prompt should be when going from the input or output to the 
		/// box or crate which this path identifies. This is not applicable when the Path is part of a State.
		/// </summary>
		[global::System.ComponentModel.Description( "The prompt associated with the Path. Note if the path is part of a State set the Kind to None." )]
		[ConnectionInheritance( true )]
		public Prompt Prompt
		{
			get { return m_Prompt; }
			set { m_Prompt = value; }
		}

		/// <summary>
		/// Specifies what is the appropriate prompt when going from this path to a 
		/// disconnected state.
		/// </summary>
		[global::System.ComponentModel.Description( "The Disconnect prompt associated with the Path." )]
		[ConnectionInheritance( true )]
		public DisconnectPrompt DisconnectPrompt
		{
			get { return m_disconnectPrompt; }
			set
			{
				m_disconnectPrompt = value;
			}
		}

		/// <summary>
		/// Defines the current status of the connection.
		/// </summary>
		[global::System.ComponentModel.DesignerSerializationVisibility( global::System.ComponentModel.DesignerSerializationVisibility.Hidden )]
		[global::System.ComponentModel.Browsable( false )]
		public virtual ConnectionStatus Status
		{
			get;
			set;
		}

		/// <summary>
		/// Reference to the connection module this path may belong to.
		/// </summary>
		[global::System.ComponentModel.ReadOnly( true )]
		[global::System.ComponentModel.DesignerSerializationVisibility( global::System.ComponentModel.DesignerSerializationVisibility.Hidden )]
		[global::System.ComponentModel.ParenthesizePropertyName( false )]
		[global::System.ComponentModel.TypeConverter( typeof( PathModuleConverter ) )]
		[global::System.ComponentModel.Description( "The connection object that contains this path" )]
		public ConnectionModule Module
		{
			get { return m_module; }
			set { m_module = value; }
		}

		/// <summary>
		/// Defines the text which will be concantenated with other path parts associated with other
		/// assets in a State to define the final prompt.
		/// </summary>
		[global::System.ComponentModel.DefaultValue( "" )]
		[global::System.ComponentModel.Description( "Part of the Prompt text for this Path which can be concantenated to create the final prompt with other path part texts in a State." )]
		[ConnectionInheritance( true )]
		public string PromptFragmentText
		{
			get { return m_promptFragmentText; }
			set { m_promptFragmentText = value; }
		}


		#endregion

		object global::System.ICloneable.Clone()
		{
			return Clone();
		}

		/// <summary>
		/// Copies the path.
		/// </summary>
		/// <returns>The copy of the path.</returns>
		public abstract Path Clone();

		#region Methods

		/// <summary>
		/// Gets the path elements defined for the current configuration
		/// specified by the filter provider. If no explicitly overidden
		/// path elements are defined for this configuration the default
		/// set of path elements will be returned.
		/// </summary>
		/// <returns>
		/// Returns the path elements or null if there are none.
		/// </returns>
		public PathElementCollection GetPathElements( IFilterProvider filterProvider )
		{
			// A filter result that is not a PathElementCollection becomes null. The raw collection
			// is passed here, without the UpdatePathEnds call that the PathElements getter makes.
			object pathElements =
				filterProvider.ApplyFilter( m_pathElements );
			return ( pathElements as PathElementCollection );
		}

		/// <summary>
		/// Gets the path elements for the active configuration. If none are
		/// found this will return null.
		/// </summary>
		/// <returns>
		/// Returns the path elements for the active configuration, null if none
		/// found.
		/// </returns>
		public PathElementCollection GetActivePathElements()
		{
			// Resolution order: no elements gives null. A single element set with an empty filter
			// is used without any filter provider. Otherwise the module's site must supply an
			// IFilterProvider.
			if( PathElements.Count == 0 )
			{
				return null;
			}
			else if( PathElements.Count == 1 && PathElements[0].Filter == string.Empty)
			{
				return PathElements[0]; 
			}
			else if( Module != null && Module.Site != null )
			{
				IFilterProvider filterProvider =
					Module.Site.GetService( typeof( IFilterProvider ) ) as IFilterProvider;
				if( filterProvider == null )
				{
					// In design mode a missing filter provider falls back to the first element set
					// instead of failing; outside design mode it throws.
					if( Module.Site.DesignMode )
					{
						return PathElements[0];
					}
					throw new global::System.Exception( "Could not find any FilterProvider to use" );
				}
				return GetPathElements( filterProvider );
			}
			// A path without a module, or whose module has no site, cannot be filtered and gets
			// null.
			return null;
		}

		/// <summary>
		/// Initializes the name.
		/// </summary>
		public void InitializeName()
		{
			// Names are only generated for unnamed paths whose module is sited. Without a name
			// creation service the name stays empty.
			if( Name == string.Empty && m_module != null && m_module.Site != null )
			{
				global::System.ComponentModel.Design.Serialization.INameCreationService nameCreationService =
					(global::System.ComponentModel.Design.Serialization.INameCreationService)
					m_module.Site.GetService( typeof( global::System.ComponentModel.Design.Serialization.INameCreationService ) );
				if( nameCreationService != null )
				{
					Name = nameCreationService.CreateName( m_module.Site.Container, typeof( Path ) );
				}
			}
		}

		#endregion

		#region Constructors

		/// <summary>
		/// Constructor.
		/// </summary>
		public Path( string name )
		{
			m_Name = name ?? string.Empty;
			m_Prompt = new Prompt();
			m_disconnectPrompt= new DisconnectPrompt();
			m_pathElements = new FilteredPathElementCollection(this);
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		public Path( string name, Prompt prompt )
		{
			// Null arguments become a new prompt and an empty name, so neither is null after
			// construction.
			m_Prompt = prompt ?? new Prompt();
			m_Name = name ?? string.Empty;
			m_disconnectPrompt = new DisconnectPrompt();
			m_pathElements = new FilteredPathElementCollection( this );
		}
		#endregion

		#region Copy

		/// <summary>
		/// Called by the derived classes to make a copy of the base class members.
		/// </summary>
		/// <param name="path"></param>
		/// <returns></returns>
		protected virtual Path CopyTo( Path path )
		{
			path.Name = Name;
			path.HasManual = HasManual;
			// The module is shared, not copied, so the copy belongs to the same connection module.
			path.Module = Module;
			path.Prompt = Prompt.Clone();
			// The target's own elements are cleared first, so it ends up with exactly this path's
			// elements rather than a mix.
			path.PathElements.Clear();
			path.PathElements.AddRange( PathElements.Clone() );

			path.DisconnectPrompt = DisconnectPrompt.Clone();
			path.PromptFragmentText = PromptFragmentText;
			path.Status = this.Status;
			return path;
		}
		#endregion
	}
	#endregion

	#region PathModuleConverter

	internal class PathModuleConverter : global::System.ComponentModel.TypeConverter
	{
		public override object ConvertTo( global::System.ComponentModel.ITypeDescriptorContext context, global::System.Globalization.CultureInfo culture, object value, global::System.Type destinationType )
		{
			if (destinationType == typeof(string))
			{
				// A value that is not a module, or a module without a site, is shown as
				// "(module)"; otherwise the site name is shown.
				if (!(value is ConnectionModule) || ((ConnectionModule)value).Site == null)
				{
					return "(module)";
				}
				return ((ConnectionModule)value).Site.Name;
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}

	#endregion

	#region ConnectionPoint

	/// <summary>
	/// Represents a point in the rack where things connect.
	/// </summary>
	[global::System.ComponentModel.TypeConverter( typeof( ConnectionPointConverter ) )]
	[global::System.ComponentModel.Design.Serialization.DesignerSerializer( typeof( ConnectionPointSerializer ), typeof( ConnectionSerializer ) )]
	public class ConnectionPoint
		: ConnectionElement, global::System.ICloneable
	{
		#region Fields

		private readonly PathEnd m_point1;

		private readonly PathEnd m_point2;

		/// <summary>
		/// A connection point built without arguments is manual.
		/// </summary>
		private readonly bool m_isManual = true;

		#endregion

		#region Properties

		/// <summary>
		/// The first/input part of the connection point.
		/// </summary>
		[System.ComponentModel.Description( "The first/input part of the connection point." )]
		public PathEnd Point1
		{
			get { return m_point1; }
		}

		/// <summary>
		/// The second/output part of the connection point.
		/// </summary>
		[System.ComponentModel.Description( "The second/output part of the connection point." )]
		public PathEnd Point2
		{
			get { return m_point2; }
		}

		/// <summary>
		/// Defines whether the connection point is manual.
		/// </summary>
		[System.ComponentModel.Description( "Defines whether the connection point is manual." )]
		public bool IsManual
		{
			get { return m_isManual; }
		}

		#endregion

		object global::System.ICloneable.Clone()
		{
			return Clone();
		}

		#region Public

		/// <summary>
		/// Checks wheter the supplied port matches part of this connection point.
		/// </summary>
		/// <param name="portEnd">The port to test.</param>
		public bool IsPart( PathEnd portEnd )
		{
			// True when the port matches either end.
			if( m_point1.Equals( portEnd ) || m_point2.Equals( portEnd ) )
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Checks whether at least one end of the supplied ConnectionPoint matches part of this one.
		/// </summary>
		/// <param name="connectionPoint">The ConnectionPoint to test</param>

		public bool IsPart( ConnectionPoint connectionPoint )
		{
			// Any single shared end in either position counts, so points A-B and B-C are each part
			// of the other.
			if( m_point1.Equals( connectionPoint.Point1 ) ||
				m_point2.Equals( connectionPoint.Point1 ) ||
				m_point1.Equals( connectionPoint.Point2 ) ||
				m_point2.Equals( connectionPoint.Point2 ) )
			{
				return true;
			}
			return false;
		}


		/// <summary>
		/// Checks whether the this ConnectionPoint has the same points as the connectionPoint.
		/// Points are considered the same even if the pathend objects are the same instance
		/// or the point1 and point2 are swapped over.
		/// e.g a.Point1 == b.Point1 and a.Point2 = b.Point2 is the same as a.Point1 == b.Point2 and a.Point2 == b.Point1
		/// </summary>
		/// <param name="connectionPoint">the connection ponit to test</param>
		/// <returns></returns>
		public override bool Equals( object connectionPoint )
		{
			return Equals( connectionPoint as ConnectionPoint );
		}

		/// <summary>
		/// ==
		/// </summary>
		public static bool operator ==( ConnectionPoint lhs, ConnectionPoint rhs )
		{
			return Equals( lhs, rhs );
		}

		/// <summary>
		/// !=
		/// </summary>
		public static bool operator !=( ConnectionPoint lhs, ConnectionPoint rhs )
		{
			return !( lhs == rhs );
		}


		#endregion

		#region Private

		private bool ExactMatch( ConnectionPoint connectionPoint )
		{
			// Unlike Equals, this requires Point1 to match Point1 and Point2 to match Point2.
			if( connectionPoint != null &&
				m_point1.Equals( connectionPoint.Point1 ) &&
				m_point2.Equals( connectionPoint.Point2 ) )
			{
				return true;
			}
			return false;
		}

		private bool Equals( ConnectionPoint connectionPoint )
		{
			if( (object)connectionPoint == null )
			{
				return false;
			}
			// Points are equal when both ends match in the same order or swapped.
			if( ( m_point1.Equals( connectionPoint.Point1 )
				&& m_point2.Equals( connectionPoint.Point2 ) ) ||
				( m_point1.Equals( connectionPoint.Point2 )
				&& m_point2.Equals( connectionPoint.Point1 ) ) )
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// =
		/// </summary>
		public override int GetHashCode()
		{
			// OR is symmetric, so swapping Point1 and Point2 leaves the hash unchanged. This
			// matches Equals, which ignores point order.
			return m_point1.GetHashCode() | m_point2.GetHashCode();
		}

		#endregion
		#region Constructors

		/// <summary>
		/// Constructor.
		/// </summary>
		public ConnectionPoint()
		{
			m_point1 = new PathEnd();
			m_point2 = new PathEnd();
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="point1"></param>
		/// <param name="point2"></param>
		/// <param name="isManual"></param>
		public ConnectionPoint( PathEnd point1, PathEnd point2, bool isManual )
		{
			// Null points are replaced by empty path ends, so Point1 and Point2 are never null.
			// IsPart, Equals and GetHashCode rely on this.
			m_point1 = point1 != null ? point1 : new PathEnd();
			m_point2 = point2 != null ? point2 : new PathEnd();
			m_isManual = isManual;
		}

		#endregion

		/// <summary>
		/// Copys this connection point.
		/// </summary>
		/// <returns>The copy of the connection point.</returns>
		public ConnectionPoint Clone()
		{
			return new ConnectionPoint( Point1.Clone(), Point2.Clone(), IsManual );
		}
	}
	#endregion

	#region PathConverter

	/// <summary>
	/// Path type converter.
	/// </summary>
	public class PathConverter : ConnectionElementConverter
	{

		public override global::System.ComponentModel.PropertyDescriptorCollection GetProperties( global::System.ComponentModel.ITypeDescriptorContext context, object value, global::System.Attribute[] attributes )
		{
			global::System.ComponentModel.PropertyDescriptorCollection props = base.GetProperties(context, value, attributes);
			if (((Path)value).Module != null)
			{
				return ConnectionElementConverter.AddInheritanceAttributes(value, props, ((Path)value).Module.Site);
			}
			return props;
		}
	}

	#endregion

	#region ConnectionPointConverter

	/// <summary>
	/// Connection point converter.
	/// </summary>
	public class ConnectionPointConverter : ConnectionElementConverter
	{

		public override bool GetPropertiesSupported(global::System.ComponentModel.ITypeDescriptorContext context)
		{
			return true;
		}

		public override global::System.ComponentModel.PropertyDescriptorCollection GetProperties(global::System.ComponentModel.ITypeDescriptorContext context, object value, global::System.Attribute[] attributes)
		{
			return base.GetProperties(context, value, attributes);
		}

		public override bool GetCreateInstanceSupported( global::System.ComponentModel.ITypeDescriptorContext context )
		{
			return !context.PropertyDescriptor.IsReadOnly;
		}

		public override object CreateInstance( global::System.ComponentModel.ITypeDescriptorContext context, System.Collections.IDictionary propertyValues )
		{
			return new ConnectionPoint((PathEnd)propertyValues["Point1"], (PathEnd)propertyValues["Point2"], (bool)propertyValues["IsManual"]);
		}

		public override object ConvertTo(global::System.ComponentModel.ITypeDescriptorContext context, global::System.Globalization.CultureInfo culture, object value, global::System.Type destinationType)
		{
			if (destinationType == typeof(string))
			{
				// Every connection point is shown as an empty string.
				return string.Empty;
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
	#endregion

	#region ConnectionPointCollection

	/// <summary>
	/// Connection Point Collection
	/// </summary>
	public class ConnectionPointCollection
			: global::System.Collections.ObjectModel.Collection<ConnectionPoint>,
			global::System.ICloneable
	{
		#region Implementation of ICloneable

		object global::System.ICloneable.Clone()
		{
			return Clone();
		}
		#endregion

		/// <summary>
		/// Checks whether a connection point is part of this Collection
		/// </summary>
		/// <param name="point"></param>
		/// <returns></returns>
		public bool ContainsPart( ConnectionPoint point )
		{
			// True when any point in the collection shares at least one end with the given point.
			return this.FirstOrDefault( p => p.IsPart( point ) ) != null;
		}

		#region Equality members

		/// <summary>
		/// =
		/// </summary>
		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		/// <summary>
		/// Tests whether an object is logically equal to this one.
		/// </summary>
		public override bool Equals( object obj )
		{
			return obj is ConnectionPointCollection && Equals( obj as ConnectionPointCollection );
		}

		/// <summary>
		/// Tests whether a collection is the exact the same as this one
		/// </summary>
		public bool Equals( ConnectionPointCollection coll)
		{
			// Collections are equal when the counts match and every point of the other collection
			// is found here by ConnectionPoint.Equals, so neither collection order nor point
			// direction matters. coll must be non-null; Equals(object) checks the type first.
			if( coll.Count != this.Count )
			{
				return false;
			}

			foreach( ConnectionPoint point in coll)
			{
				if( !this.Contains( point ))
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// ==
		/// </summary>
		public static bool operator ==( ConnectionPointCollection lhs, ConnectionPointCollection rhs )
		{
			return Equals( lhs, rhs );
		}

		/// <summary>
		/// !=
		/// </summary>
		public static bool operator !=( ConnectionPointCollection lhs, ConnectionPointCollection rhs )
		{
			return !( lhs == rhs );
		}
		#endregion

		/// <summary>
		/// Copys this collection
		/// </summary>
		/// <returns>A copy of the collection.</returns>
		public object Clone()
		{
			ConnectionPointCollection coll = new ConnectionPointCollection();
			foreach( ConnectionPoint item in this )
			{
				coll.Add( item.Clone() );
			}
			return coll;
		}
	}
	#endregion

	#region ConnectionPointSerializer

	/// <summary>
	/// Connection Point Serializer
	/// </summary>
	internal class ConnectionPointSerializer
		: ConnectionSerializer
	{
		#region Overrides
		public override object Deserialize( global::System.ComponentModel.Design.Serialization.IDesignerSerializationManager manager, object xml )
		{
			// A null node yields an empty, manual connection point.
			if( xml == null )
			{
				return new ConnectionPoint();
			}

			global::System.Xml.XmlNode connectionPoint = xml as global::System.Xml.XmlNode;
			global::System.Xml.XmlNode[] nodes = FindNodes( connectionPoint, "End" );

			// A connection point needs exactly two End nodes. The error is reported to the manager
			// and then thrown.
			if( nodes.Length != 2 )
			{
				manager.ReportError(
					string.Format( Resources.Culture, Resources.ConnectionPointDeserializationError, nodes.Length ) );
				throw new global::System.Exception( string.Format( Resources.Culture, Resources.ConnectionPointDeserializationError, nodes.Length ) );
			}

			PathEnd item1 = (PathEnd)DeserializeObject( manager, typeof( PathEnd ), nodes[0] );
			PathEnd item2 = (PathEnd)DeserializeObject( manager, typeof( PathEnd ), nodes[1] );

			// IsManual is always restored as true, since Serialize writes only the two ends.
			ConnectionPoint inst =
				(ConnectionPoint)manager.CreateInstance( typeof( ConnectionPoint ),
				new object[] { item1, item2, true }, "Point", false );

			return inst;
		}

		public override object Serialize( global::System.ComponentModel.Design.Serialization.IDesignerSerializationManager manager, object value )
		{
			ConnectionPoint conn = value as ConnectionPoint;

			// Create Parent node
			global::System.Xml.XmlNode parentNode = CreateElement( manager, "ConnectionPoint" );
			// Point1 is written before Point2, and Deserialize takes the first End node as Point1.
			parentNode.AppendChild( (global::System.Xml.XmlNode)SerializeObject( manager, conn.Point1 ) );
			parentNode.AppendChild( (global::System.Xml.XmlNode)SerializeObject( manager, conn.Point2 ) );
			return parentNode;
		}

		#endregion
	}
	#endregion
}
