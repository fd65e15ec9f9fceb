/*
 * Holds an ordered list of PathElementCollection alternatives that all belong to one Path, which
 * is given at construction and passed to every element that Add() creates. Elements can be
 * appended, moved, duplicated as clones, or chosen by an IFilterProvider, which is handed the
 * whole collection and returns the match. Clone builds a new collection for the same Path and
 * fills it with clones of each element.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing.Design;

namespace Agilent.TMDeveloper.ComponentModel.Connections
{
    [Editor("Agilent.TMDeveloper.Design.Connections.FilteredPathElementCollectionEditor, Agilent.TMDeveloper.Design, Version=3.20.0.0, Culture=neutral, PublicKeyToken=66d10a1c8bddf6f9", typeof(UITypeEditor))]
    public class FilteredPathElementCollection : Collection<PathElementCollection>, ICloneable
    {
        /// <summary>
        /// The owning path, shared by reference with each Clone of this collection rather than
        /// copied.
        /// </summary>
        private readonly Path m_path;

        public FilteredPathElementCollection(Path path)
        {
            m_path = path;
        }

        #region ICloneable Members

        object ICloneable.Clone()
        {
            return Clone();
        }

        #endregion

        public PathElementCollection Add()
        {
            var pathElementCollection = new PathElementCollection(m_path);
            Add(pathElementCollection);
            return pathElementCollection;
        }

        /// <summary>
        /// Count drops by one after the removal, so an insertAt equal to the new Count or larger
        /// appends. For example, with 3 items, ReArrange(0, 5) removes item 0 and leaves 2; since 5
        /// &gt; 2, the item goes to the end.
        /// </summary>
        public void ReArrange(int itemIndex, int insertAt)
        {
            PathElementCollection pathElementCollection = this[itemIndex];
            RemoveAt(itemIndex);
            if (insertAt <= Count) 
                Insert(insertAt, pathElementCollection);
            else
                Add(pathElementCollection);
        }

        public void AddRange(ICollection<PathElementCollection> collection)
        {
            foreach (PathElementCollection pathElementCollection in collection)
            {
                Add(pathElementCollection);
            }
        }

        /// <summary>
        /// The clone is appended at the end rather than next to its source, and it is added whether
        /// or not the source is in this collection.
        /// </summary>
        public PathElementCollection Duplicate(PathElementCollection pathElementCollection)
        {
            PathElementCollection secondPathElementCollection = pathElementCollection.Clone();
            Add(secondPathElementCollection);
            return secondPathElementCollection;
        }

        public void UpdatePathEnds()
        {
            foreach (var pathElementCollection in this)
            {
                pathElementCollection.UpdatePathEnds();
            }
        }

        /// <summary>
        /// Returns null both when the provider yields null and when it yields an object that is not
        /// a PathElementCollection.
        /// </summary>
        public PathElementCollection GetPathElement(IFilterProvider filterProvider)
        {
            object pathElement = filterProvider.ApplyFilter(this);
            if (pathElement != null)
            {
                return pathElement as PathElementCollection;
            }
            return null;
        }

        public FilteredPathElementCollection Clone()
        {
            var filteredPathElementCollection = new FilteredPathElementCollection(m_path);
            foreach (var pathElementCollection in this)
            {
                filteredPathElementCollection.Add(pathElementCollection.Clone());
            }
            return filteredPathElementCollection;
        }
    }
}
