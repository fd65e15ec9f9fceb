/*
 * ExclusivePaths holds a group of path names that may not be in use at the same time, with a
 * description and a flag saying whether the group was derived automatically. ExclusionsSet
 * collects such groups and answers which paths conflict with a given path. DeduceExcludedPaths
 * walks the supplied paths and groups their names by each shared non-empty path end, by the
 * connected points of their connection points, and by each module flagged Exclusive. It then swaps
 * every earlier deduced group for the new groups that have at least two members, while groups with
 * Deduced false are kept.
 */
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Linq;

namespace Agilent.TMDeveloper.ComponentModel.Connections
{
    /// <summary>
    /// Set of paths that are exclusive with each other. If any one path is in use, other cannot be in use.
    /// </summary>
    [DesignerSerializer(typeof(ExclusionsConnectionSerializer), typeof(ConnectionSerializer))]
    public class ExclusivePaths : ConnectionElement
    {
        /// <summary>
        /// Fixed at construction; ExclusionsSet.RemoveDeduced reads it to decide which groups are
        /// thrown away when exclusions are derived again.
        /// </summary>
        private readonly bool m_deduced;
        /// <summary>
        /// Exposed through ExcludedPaths and filled directly by DeduceExcludedPaths and by the
        /// serializer's Deserialize; the collection itself does not reject duplicate names.
        /// </summary>
        readonly PathNameCollection m_pathNameCollection = new PathNameCollection();
        string m_description = string.Empty;

        /// <summary>
        /// Creates exclusive paths that are not deduced.
        /// </summary>
        public ExclusivePaths()
        {
            // Groups made here, including those the XML serializer builds through its
            // parameterless CreateInstance call, count as non-deduced, so RemoveDeduced leaves
            // them in place.
            m_deduced = false;
        }

        /// <summary>
        /// Creates exclusive paths.
        /// </summary>
        /// <param name="deduced">if set to <c>true</c> [deduced].</param>
        public ExclusivePaths( bool deduced )
        {
            // DeduceExcludedPaths passes true, which marks its groups for replacement on the next
            // deduction.
            m_deduced = deduced;
        }

        /// <summary>
        /// Path names for which to be excluded.
        /// </summary>
        public PathNameCollection ExcludedPaths => m_pathNameCollection;

        /// <summary>
        /// Description of what let to the deduction of these Exclusions.
        /// </summary>
        [Description("Description of what let to the deduction of these Exclusions.")]
        public string Description
        {
            get { return m_description; }
            set { m_description = value; }
        }

        /// <summary>
        /// Defines if the Exclusions are deduced based on PathEnd and ConnectionPoint information.
        /// </summary>
        [Description("Defines whether the Exclusions are deduced based on PathEnd and ConnectionPoint information.")]
        public bool Deduced => m_deduced;

        /// <summary>
        /// is path in exclusion.
        /// </summary>
        /// <param name="pathName">Name of the path.</param>
        /// <returns></returns>
        public bool Contains( string pathName )
        {
            // Uses the collection's default string equality, so the match is exact and
            // case-sensitive.
            return ExcludedPaths.Contains( pathName );
        }

        /// <summary>
        /// Gets the exclusion.
        /// </summary>
        /// <param name="pathName">Name of the path.</param>
        /// <returns></returns>
        public string[] GetExcludedPaths( string pathName )
        {
            // A path outside this group conflicts with none of its members, so the else branch
            // returns an empty array.
            if( ExcludedPaths.Contains( pathName ) )
            {
                // The array is copied into an ArrayList first, so removing the queried name leaves
                // the group unchanged; for example, group {A,B,C} queried with B gives {A,C}.
                // Remove drops only the first occurrence.
                ArrayList paths = new ArrayList( ExcludedPaths.PathNames );
                paths.Remove( pathName );
                return (string[])paths.ToArray( typeof(string) );
            }
            else
            {
                return new string[0];
            }
        }
    }

    /// <summary>
    /// A collection of Exclusive Paths.
    /// </summary>

    public class ExclusionsSet : System.Collections.ObjectModel.Collection<ExclusivePaths>
    {
        /// <summary>
        /// Gets all exclusions.
        /// </summary>
        /// <param name="pathName">Name of the path.</param>
        /// <returns></returns>
        public ExclusivePaths[] GetAllExclusions( string pathName )
        {
            // Returns every group that lists the path, whether it was deduced or added by hand, in
            // collection order.
            return this.Where(exclusivePath => exclusivePath.Contains(pathName)).ToArray();
        }

        /// <summary>
        /// Gets all excluded paths.
        /// </summary>
        /// <param name="pathName">Name of the path.</param>
        /// <returns></returns>
        public string[] GetAllExcludedPaths( string pathName )
        {
            // Builds the union of conflicting names across all groups in first-seen order; for
            // example, groups {A,B} and {C,A,B} queried with A give B then C.
            ArrayList paths = new ArrayList();

            foreach( ExclusivePaths exclusivePath in this )
            {
                foreach( string path in exclusivePath.GetExcludedPaths( pathName ) )
                {
                    if( !paths.Contains( path ) )
                    {
                        paths.Add( path );
                    }
                }
            }

            if( paths.Contains( pathName ) )
            {
                paths.Remove( pathName );
            }

            return (string[])paths.ToArray( typeof(string) );
        }

        /// <summary>
        /// Matches are collected first and removed afterwards, because removing from the collection
        /// while a foreach is still enumerating it would throw InvalidOperationException.
        /// </summary>
        void RemoveDeduced()
        {
            ArrayList removeList = new ArrayList();
            foreach( ExclusivePaths exclusivePath in this )
            {
                if( exclusivePath.Deduced )
                {
                    removeList.Add( exclusivePath );
                }
            }

            foreach( ExclusivePaths exclusivePath in removeList )
            {
                Remove( exclusivePath );
            }
        }

        /// <summary>
        /// Deduces the exclusions.
        /// </summary>
        /// <param name="paths">The paths.</param>
        public void DeduceExcludedPaths( Path[] paths )
        {
            // One candidate group per distinct path end and per exclusive module; keys depend on
            // PathEnd and ConnectionModule equality.
            Dictionary<PathEnd, ExclusivePaths> pathEndDictionary = new Dictionary<PathEnd, ExclusivePaths>();
            Dictionary<ConnectionModule, ExclusivePaths> modulesDictionary = new Dictionary<ConnectionModule, ExclusivePaths>();
            foreach( Path path in paths )
            {
                foreach( PathEnd pathEnd in path.Ends)
                {
                    // Empty ends carry no shared resource, so they never join paths into a group.
                    if( !pathEnd.IsEmpty )
                    {
                        if( pathEndDictionary.ContainsKey( pathEnd ) )
                        {
                            // The Contains check keeps a path from being listed twice when it
                            // meets the same end more than once.
                            if( !pathEndDictionary[pathEnd].Contains( path.Name ) ) pathEndDictionary[pathEnd].ExcludedPaths.Add( path.Name );
                        }
                        else
                        {
                            ExclusivePaths exclusivePaths = new ExclusivePaths(true){Description = "Paths that share the PathEnd " + pathEnd.AssetName +
                                ":" + pathEnd.PortName};
                            exclusivePaths.ExcludedPaths.Add( path.Name );
                            pathEndDictionary.Add( pathEnd, exclusivePaths );
                        }
                    }
                }

                // Connection points add their endpoints as shared ends, so two paths that meet at
                // an intermediate point also conflict.
                foreach( ConnectionPoint connectionPoint in path.ConnectionPoints )
                {
                    if( !connectionPoint.Point1.IsEmpty && !connectionPoint.Point1.IsUnconnected) 
                    {
                        if( pathEndDictionary.ContainsKey( connectionPoint.Point1 ) )
                        {
                            if( !pathEndDictionary[connectionPoint.Point1].Contains( path.Name ) ) pathEndDictionary[connectionPoint.Point1].ExcludedPaths.Add( path.Name );
                        }
                        else
                        {
                            ExclusivePaths exclusivePaths = new ExclusivePaths(true){Description = "Paths that share the PathEnd " + connectionPoint.Point1.AssetName +
                                ":" + connectionPoint.Point1.PortName};
                            exclusivePaths.ExcludedPaths.Add( path.Name );
                            pathEndDictionary.Add( connectionPoint.Point1, exclusivePaths );
                        }

                        // Nested inside the Point1 check, so Point2 is examined only when Point1
                        // is neither empty nor unconnected.
                        if( !connectionPoint.Point2.IsEmpty && !connectionPoint.Point2.IsUnconnected ) 
                        {
                            if( pathEndDictionary.ContainsKey( connectionPoint.Point2 ) )
                            {
                                if( !pathEndDictionary[connectionPoint.Point2].Contains( path.Name ) ) pathEndDictionary[connectionPoint.Point2].ExcludedPaths.Add( path.Name );
                            }
                            else
                            {
                                ExclusivePaths exclusivePaths = new ExclusivePaths(true){Description = "Paths that share the PathEnd " + connectionPoint.Point2.AssetName +
                                    ":" + connectionPoint.Point2.PortName};
                                exclusivePaths.ExcludedPaths.Add( path.Name );
                                pathEndDictionary.Add( connectionPoint.Point2, exclusivePaths );
                            }
                        }
                    }
                }

                // Only modules flagged Exclusive group their paths; every path through the same
                // such module conflicts with the others.
                if( path.Module.Exclusive )
                {
                    if( modulesDictionary.ContainsKey( path.Module ) )
                    {
                        modulesDictionary[path.Module].ExcludedPaths.Add( path.Name );
                    }
                    else
                    {
                        ExclusivePaths exclusivePaths = new ExclusivePaths(true){Description = "Paths that share the same Exclusive Module " +
                            path.Module.AcquisitionName};
                        exclusivePaths.ExcludedPaths.Add( path.Name );
                        modulesDictionary.Add( path.Module, exclusivePaths );
                    }
                }
            }

            // Earlier deduced groups are removed before the new ones are added, so repeated calls
            // do not pile up stale groups; hand-made groups stay.
            RemoveDeduced();
            foreach( var pathEndKeyValue in pathEndDictionary )
            {
                // A group with one member describes no conflict and is dropped; for example, an
                // end used by P1 and P2 yields {P1,P2}, while an end used only by P1 yields
                // nothing.
                if( pathEndKeyValue.Value.ExcludedPaths.Count > 1 )
                {
                    Add( pathEndKeyValue.Value );
                }
            }

            // Module-based groups are appended after all path-end groups.
            foreach( var moduleKeyValue in modulesDictionary )
            {
                if( moduleKeyValue.Value.ExcludedPaths.Count > 1 )
                {
                    Add( moduleKeyValue.Value );
                }
            }
        }
    }
}
