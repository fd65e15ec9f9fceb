using System;
using System.Collections;									// for CollectionBase
using System.Collections.Generic;							// for Generics and LINQ
using System.ComponentModel;								// for IComponent


namespace Agilent.TMDeveloper.ComponentModel.Connections
{
	/// <summary>
	/// A collection of Paths in a model.
	/// </summary>
	public abstract class PathCollection : CollectionBase, IList, ICloneable
	{
		/// <summary>
		/// Every path added to this collection is given this module.
		/// </summary>
		ConnectionModule m_module;

		//returns reference to new path that was created
		protected abstract Path InternalAdd();
		/// <summary>
		/// Initializes a new instance of the PathCollection class.
		/// </summary>
		public PathCollection(ConnectionModule module)
		{
			m_module = module;
		}


		#region ICloneable Members

		/// <summary>
		/// This forwards to the typed Clone, so both entry points build the copy the same way.
		/// </summary>
		object ICloneable.Clone()
		{
			return Clone();
		}

		#endregion


		#region ICollection implementation


/// <summary>
/// Implementation of the data container collection IList.
/// </summary>
		int IList.Add(object value)
		{
			// A null value also fails this test, so path below is never null.
			if (!(value is Path))
			{
				throw new ArgumentException("Invalid argument - expecting 'Path'.");
			}

			// Module is set first, an empty path gets one element, and the path goes into the list
			// before InitializeName runs, so the path already has its list index (GetChannel) when
			// it is named.
			Path path = value as Path;

			// Add the path to the model
			path.Module = m_module;

			// Must have at least one path element
			if (path.PathElements.Count <= 0) path.PathElements.Add();

			// Now notify the model of a new path instance here
			int newPathIndex = InnerList.Add(path);

			// Modify the path name to reflect the cive channel here
			path.InitializeName();
			return newPathIndex;
		}

#endregion

/// <summary>
/// Returns the path with the given name, or null if there is none.
/// </summary>
		public Path FindPath(string pathName)
		{
			// This is a linear, case-sensitive search. If several paths share a name, the first in
			// list order is returned.
			foreach (Path path in InnerList)
			{
				if (path.Name == pathName)
				{
					return path;
				}
			}

			return null;
		}


		#region Add() operator



/// <summary>
/// Adds a path to parent path to the collection.
/// </summary>
/// <param name="path">A reference to the parent path to be added.</param>
		protected void AddToModel(Path path)
		{
			// Add the path to the model
			path.Module = m_module;
			// Unlike IList.Add, this does not add a path element to an empty path. Cloned paths
			// keep their own elements.
			InnerList.Add(path);

			// Modify the path name to reflect the given channel here
			path.InitializeName();
		}


/// <summary>
/// Add a new various derived-class type path to the collection.
/// </summary>
		public Path Add()
		{
			// The derived collection decides which concrete Path type is created.
			return InternalAdd();
		}
		#endregion

		/// <summary>
		/// Every path after the removed one moves down one index, so its GetChannel value changes.
		/// </summary>
		public void Remove(Path path)
		{
			InnerList.Remove(path);
		}


		public Path[] ToArray()
		{
			// This is a snapshot. Later adds or removes do not change the returned array.
			return (Path[])InnerList.ToArray(typeof(Path));
		}


		/// <summary>
		/// The channel is the zero-based list position, or -1 if the path is not in this
		/// collection.
		/// </summary>
		public int GetChannel(Path path)
		{
			return InnerList.IndexOf(path);
		}

/// <summary>
/// Creates a copy of an instance of a PathCollection class.
/// </summary>
/// <returns>A Copied instance of a PathCollection instance.</returns>
		public PathCollection Clone()
		{
			// A new collection of the same kind: a memberwise clone would share (and clear) this one's list
			PathCollection pc = (PathCollection)Activator.CreateInstance(GetType(), m_module);

			// Load the cloned list with cloned elements and notify the model
			foreach (Path path in this)
			{
				// The Activator call above needs each derived collection to have a public
				// constructor taking a ConnectionModule. Each cloned path goes through AddToModel,
				// so it is owned by the same module and named for its index in the new list.
				pc.AddToModel(path.Clone());
			}

			return pc;
		}
	}
}
