/*
 * Holds a Path's PathEnds in a dictionary keyed by end name. Add is the only way to insert an end,
 * and each name can appear once. The indexer, Keys and Values expose the dictionary directly,
 * while Contains and GetKey scan the values and compare by asset and port name, not by reference.
 */
using System;
using System.Collections;
using System.Collections.Generic;		// for Generics and LINQ


namespace Agilent.TMDeveloper.ComponentModel.Connections
{
/// <summary>
/// A collection of PathEnds used in a Path.
/// </summary>
	public class PathEndCollection : ICollection
	{
		readonly Dictionary<string, PathEnd> InnerCollection = new Dictionary<string, PathEnd>();



#region ICollection implementation
		public bool IsReadOnly
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// An unknown name throws KeyNotFoundException rather than returning null.
		/// </summary>
		public PathEnd this[string name]
		{
			get 
			{ 
				return InnerCollection[name];
			}
		}


                public ICollection Values
                {
                    get
                    {
                        return InnerCollection.Values;
                    }
                }


                public ICollection Keys
                {
                    get
                    {
                        return InnerCollection.Keys;
                    }
                }


		public bool IsFixedSize
		{
			get
			{
				return true;
			}
		}

		public bool IsSynchronized
		{
			get
			{
				return false;
			}
		}

		public int Count
		{
			get
			{
				return InnerCollection.Count;
			}
		}

		/// <summary>
		/// Only a PathEnd[] target is accepted; any other array type throws
		/// ArrayTypeMismatchException.
		/// </summary>
		public void CopyTo(Array array, int index)
		{
			PathEnd[] thisArray = array as PathEnd[];
			if (thisArray != null)
			{
				InnerCollection.Values.CopyTo(thisArray, index);
			}
			else
			{
				throw new ArrayTypeMismatchException("Expected array of PathEnd");
			}
		}

		public object SyncRoot
		{
			get
			{
				return ((ICollection)InnerCollection.Values).SyncRoot;
			}
		}
		
		public IEnumerator GetEnumerator()
		{
			return InnerCollection.Values.GetEnumerator();
		}

#endregion
/// <summary>
/// Provides equality checks.
/// </summary>
		public bool Contains(PathEnd pathEnd)
		{
			foreach (PathEnd end in InnerCollection.Values)
			{
				if (end.Equals(pathEnd))
				{
					return true;
				}
			}

			return false;
		}


		/// <summary>
		/// Returns the first key whose end has equal asset and port names, or null if none matches.
		/// </summary>
		public string GetKey(PathEnd pathEnd)
		{
			foreach(KeyValuePair<string, PathEnd> element in InnerCollection)
			{
				if (element.Value.Equals(pathEnd))
				{
					return element.Key;
				}
			}

			return null;
		}


		/// <summary>
		/// A duplicate or null name makes the dictionary throw ArgumentException.
		/// </summary>
		public void Add(string name, PathEnd pathEnd)
		{
			InnerCollection.Add(name, pathEnd);
		}
	}
}
