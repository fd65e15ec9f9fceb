/*
 * Records what a host component uses during one run and publishes it as a tree of results. It
 * keeps a root and current locator path, named timings, and lists of components, connections,
 * equipment, data and calibration data, each without duplicates. Every timing and tracking call is
 * also forwarded to an optional parent IRunInfoService, so a parent collects its children's
 * records as well. The asset information, configuration data and results services are looked up
 * from the host on first use. Typical use is construct, Push and Pop while working, track and
 * time, call PublishTracking, then Dispose.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.ComponentModel;
using Agilent.TMDeveloper.ComponentModel.Data;
using ITmComponentLocal = Agilent.TMFramework.ComponentModel.ITmComponent;
using TmDefaultServiceProviderLocal = Agilent.TMFramework.ComponentModel.Utility.TmDefaultServiceProvider;
using ConfigurationDataServiceLocal = Agilent.TMFramework.ComponentModel.IConfigurationDataService;
using ResultsServiceLocal = Agilent.TMDeveloper.ComponentModel.IResultsService;
using Agilent.TMDeveloper.ComponentModel.Exceptions;

namespace Agilent.TMDeveloper.ComponentModel.Utility
{
    /// <summary>
    /// A class that provide common functions that will add component requester calibration,
    ///     measurement tracking information, and set equipment information if specified. It converts the results
    ///     into published results.
    /// </summary>
    public class RunInfoProvider : IRunInfoService, IDisposable
    {
        #region Public Properties

        /// <summary>
        /// Set by Initialize, which every constructor calls, so each provider instance gets its own
        /// id and a later Initialize call replaces it.
        /// </summary>
        public Guid RunId
        {
            get { return  this.m_guid ; }
        }
 
        /// <summary>
        /// The stored path may end with separators, so the getter trims them; every comparison made
        /// through this property uses the trimmed form.
        /// </summary>
        public string CurrentFieldPath
        {
            get { return m_currentFieldPath.TrimEnd (LocatorManipulator.LocatorSeparator); }
            // A value that already starts with the root is stored as given. A relative value is
            // appended to the root. Any other absolute value is reduced to its final segment
            // before being appended, so the current path always stays under the root. A null value
            // throws when StartsWith is called on it.
            set
            {
                // if already rooted, ignore
                if (value.StartsWith(this.RootFieldPath))
                {
                    this.m_currentFieldPath = value;
                }
                else
                {
                    this.m_currentFieldPath = LocatorManipulator.IsRelativeLocator(value)
                        ? LocatorManipulator.CombineLocators(this.RootFieldPath, value)
                        : LocatorManipulator.CombineLocators(this.RootFieldPath, LocatorManipulator.GetFinalValue (value));
                }
            }
        }

        /// <summary>
        /// Returns the root without trailing separators. The root is the floor that Pop will not go
        /// below.
        /// </summary>
        public string RootFieldPath
        {
            get { return m_rootFieldPath.TrimEnd(LocatorManipulator.LocatorSeparator); }
            // Changing the root keeps any segments pushed below the old root and reattaches them
            // under the new one. Assigning the host's own locator reduces it to its final segment,
            // the same form the owner-only constructor uses, so a reset gives the same root as
            // construction did.
            set 
            {
                ITmComponentLocal tmComponentLocal = m_host as ITmComponentLocal;
                if (tmComponentLocal != null && tmComponentLocal.Locator == value) // reset the root
                {
                    // requestor's root is set to the requestor's locator in constructor.  leave it as the same if set to the
                    // locator during reset (requestor's locator may also be a fully acquired locator).
                    value = LocatorManipulator.GetFinalValue(value);
                }
 
                // append leaf to new assignment if previously set
                string leaf = String.Empty;
                // The leaf is read from the old fields before they are overwritten. The +1 drops
                // the separator after the root. For example, a 5-character root and a 12-character
                // current path leave the last 6 characters as the leaf.
                if (m_currentFieldPath != m_rootFieldPath)
                {
                    leaf = m_currentFieldPath.Remove(0, m_rootFieldPath.Length + 1);
                }
 
                // assigned specified root
                // unless root is member of a parents tree (value as then begins with parent)
                if (m_parent == null)
                {
                    // Without a parent, a relative root is anchored at LocatorRoot. With a parent,
                    // a value already under the parent's root is kept, and anything else is nested
                    // under the parent's current path. The current path is then rebuilt as the new
                    // root plus the saved leaf, or the root alone if there was none.
                    this.m_rootFieldPath = LocatorManipulator.IsRelativeLocator(value)
                        ? LocatorManipulator.CombineLocators(LocatorManipulator.LocatorRoot, value)
                        : value;
                }
                else this.m_rootFieldPath = value.StartsWith(m_parent.RootFieldPath) ? value : LocatorManipulator.CombineLocators( m_parent.CurrentFieldPath, value);
 
                // re-assign current to the new root and it's leaf
                this.m_currentFieldPath = (leaf != String.Empty) ? LocatorManipulator.CombineLocators(this.m_rootFieldPath, leaf) : this.m_rootFieldPath;
            }
        }

        /// <summary>
        /// Created on first access and reused after that. The nested class only writes trace
        /// entries on behalf of this provider's host.
        /// </summary>
        public IProgressBarInfo ProgressBarInfo
        {
            get
            {
                if (m_progressBarInfo == null)
                {
                    m_progressBarInfo = new ProgressBarInfoClass(this);
                }
                return m_progressBarInfo;
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Removes the last segment of the current path and returns the result. When the current
        /// path equals the root it returns unchanged, so pushes and pops can never climb above the
        /// root.
        /// </summary>
        public string Pop()
        {
            if (CurrentFieldPath == RootFieldPath)
            {
                // prevent popping part of the root
                return this.CurrentFieldPath;
            }
            // If removing the last segment leaves nothing, the current path falls back to
            // LocatorRoot instead of becoming empty.
            string founLocator = LocatorManipulator.RemoveLast(CurrentFieldPath);
            m_currentFieldPath =  founLocator != string.Empty ? founLocator : LocatorManipulator.LocatorRoot;
            // do not return the locator separator at the end
            return m_currentFieldPath.TrimEnd(LocatorManipulator.LocatorSeparator);
        }

        /// <summary>
        /// Always appends the value under the current path, even when it is absolute. Use the
        /// two-argument overload when an absolute value should replace the path.
        /// </summary>
        public string Push(string value)
        {
            m_currentFieldPath = LocatorManipulator.CombineLocators(CurrentFieldPath, value);
            // do not return the locator separator at the end
            return m_currentFieldPath.TrimEnd(LocatorManipulator.LocatorSeparator);
        }

        /// <summary>
        /// A value that already starts with the root replaces the current path. Otherwise it is
        /// joined as an index through CombineIndex, or as a normal segment through CombineLocators.
        /// </summary>
        public string Push(string value, bool isIndex)
        {
            // if already set (absolute), ignore
            if (value.StartsWith(this.RootFieldPath))
            {
                m_currentFieldPath =  value;
            }
            else
            {
                m_currentFieldPath = isIndex ? LocatorManipulator.CombineIndex(CurrentFieldPath, value) : LocatorManipulator.CombineLocators(CurrentFieldPath, value);
            }
            // do not return the locator separator at the end
            return m_currentFieldPath.TrimEnd(LocatorManipulator.LocatorSeparator);
        }

        /// <summary>
        /// Start up a timer.
        /// </summary>
        /// <param name="timingKind"> A key to distinguish one timing from others </param>
        public void StartTiming(string timingKind)
        {
            // The parent is started first and always, even when this instance ignores the call as
            // a duplicate. That way each level of the chain keeps its own start time.
            if (m_parent != null)
            {
                m_parent.StartTiming(timingKind);
            }

            // if previously started, ignore
            if (m_startTimingList.Contains(timingKind)) return;

            // The key is the timing kind and the value is the wall-clock start time, later cast
            // back to DateTime in EndTiming.
            m_startTimingList.Add(timingKind, DateTime.Now);
        }

        /// <summary>
        /// Stop the timer. 
        /// </summary>
        /// <param name="timingKind"> The same string used in StartTiming to distinguish one timing from others </param>
        public void EndTiming(string timingKind)
        {
            // The parent is ended before this instance. If the parent has no start for this kind,
            // its exception propagates and this instance's start entry is left in place.
            if (m_parent != null)
            {
                m_parent.EndTiming(timingKind);
            }

            if (m_startTimingList.Contains(timingKind))
            {
                // The elapsed time since the matching start is added to the running total. The
                // start entry is then removed, so the same kind can be started again and its total
                // keeps growing.
                AddToAccumulatedTiming(timingKind, DateTime.Now - (DateTime)m_startTimingList[timingKind]);
                m_startTimingList.Remove(timingKind);
                return;
            }

            // Ending a kind that was never started, or was already ended, raises
            // ResultsInfoTrackingException with the kind formatted into the resource message.
            ResultsInfoTrackingException ex = new ResultsInfoTrackingException(string.Format(Properties.Resources.Culture, Properties.Resources.TimingAccumulationNotStartedError, timingKind));
            throw ex;
        }

        /// <summary>
        /// Adds an externally measured span to this instance and to every ancestor, with no Start
        /// or End pair required.
        /// </summary>
        public void AccumulateTiming(string timingKind, TimeSpan timeSpan)
        {
            if (m_parent != null)
            {
                m_parent.AccumulateTiming(timingKind, timeSpan);
            }

            AddToAccumulatedTiming(timingKind, timeSpan);
        }

        /// <summary>
        /// Totals are summed per kind. Accumulating 2 s and then 3 s for the same kind stores 5 s.
        /// The first span for a kind creates the entry.
        /// </summary>
        private void AddToAccumulatedTiming(string timingKind, TimeSpan timeSpan)
        {
            if (m_accumulatedTimingList.Contains(timingKind))
            {
                m_accumulatedTimingList[timingKind] = ((TimeSpan)m_accumulatedTimingList[timingKind]) + timeSpan;
                return;
            }
            m_accumulatedTimingList.Add(timingKind, timeSpan);
        }

        #region Track functions

        /// <summary>
        /// Records the connection's type name, the requestor's name and the connection's name. The
        /// connection must be non-null because its runtime type is read.
        /// </summary>
        public void TrackConnection(object requestor, object connection)
        {
            ConnectionTracked ci = new ConnectionTracked(connection.GetType().AssemblyQualifiedName, this.GetName(requestor),
                                    this.GetName(connection));
            // An entry is treated as a duplicate only when type, requestor and connection name all
            // match, so the same connection used by two requestors is stored twice.
            if ( m_connectionList.Find(ConnectionTracked.ConnectionMatcher(ci)) == null)
            {
                m_connectionList.Add(ci);
            }
            if (m_parent != null)
            {
                m_parent.TrackConnection(requestor, connection);
            }
        }
        
        /// <summary>
        /// Builds an equipment record from one of three inputs: an acquisition locator string,
        /// whose details are looked up from the asset information service; an AssetDescriptor,
        /// whose details are copied; or any other object, which gets empty details. The record is
        /// added only if no stored entry has the same manufacturer, model and serial. The original
        /// argument is then forwarded to the parent.
        /// </summary>
        public void TrackEquipment(object requestor, object equipment)
        {
            EquipmentTracked ei;
            // For a string, four separate asset-service lookups are made with the same locator.
            // Their failures propagate to the caller before anything is stored.
            if (equipment is string)
            {
                string acquisitionLocator = equipment as string;
                ei = new EquipmentTracked(GetName(requestor), acquisitionLocator,
                                                            AssetInformationService.GetManufacturerInformation(acquisitionLocator),
                                                            AssetInformationService.GetCalibrationStatus(acquisitionLocator),
                                                            AssetInformationService.GetTrackingInformation(acquisitionLocator),
                                                            AssetInformationService.GetEnvironmentalConditions(acquisitionLocator));
            }
            else if (equipment is AssetDescriptor)
            {
                AssetDescriptor descriptor = equipment as AssetDescriptor;
                ei = new EquipmentTracked(GetName(requestor), descriptor.AssetName,
                                                            descriptor.ManufacturerInformation,
                                                            descriptor.CalibrationStatus,
                                                            descriptor.TrackingInformation,
                                                            descriptor.EnvironmentalConditions);
            }
            else
            {
                // Equipment of an unrecognised type keeps only the requestor name, with default
                // manufacturer, calibration, tracking and environment objects.
                ei = new EquipmentTracked(GetName(requestor), string.Empty,
                                                            new ManufacturerInformation(),
                                                            new CalibrationStatus(),
                                                            new EquipmentTrackingInformation(),
                                                            new EnvironmentalConditions());
            }

            // if new equipment add to equipment collection
            if (m_equipmentList.Find(EquipmentTracked.EquipmentMatcher(ei)) == null)
            {
                m_equipmentList.Add(ei);
            }
            if (m_parent != null)
            {
                m_parent.TrackEquipment(requestor, equipment);
            }
        }

        /// <summary>
        /// Components are de-duplicated by type name and component name only. When several
        /// requestors use one component, only the first requestor is kept.
        /// </summary>
        public void TrackComponent(object requestor, object component)
        {
            ComponentTracked componentTracked = new ComponentTracked(component.GetType().AssemblyQualifiedName,
                                                                    this.GetName(requestor),
                                                                    this.GetName(component));
            // Find returns null when no stored entry matches the predicate, which is the only case
            // that adds.
            if (m_componentList.Find(ComponentTracked.ComponentMatcher(componentTracked)) == null)
            {
                m_componentList.Add(componentTracked);
            }
            if (this.m_parent != null)
            {
                m_parent.TrackComponent(requestor, component);
            }
        }

        /// <summary>
        /// Only CalibrationData and TmDataComponent are recorded locally. Any other object is still
        /// forwarded to the parent.
        /// </summary>
        public void TrackData(object requestor, object data)
        {
            // CalibrationData is tested first, so an object that is both kinds is stored only as
            // calibration data. Expiration, UniqueIdentifier and TimeStamp are stored as their
            // ToString text.
            if (data is CalibrationData)
            {
                CalibrationData calDatum = data as CalibrationData;
                CalibrationDataTracked dt = new CalibrationDataTracked(this.GetName(requestor),
                                                calDatum.GetType().AssemblyQualifiedName, calDatum.Agency,
                                                calDatum.Description, calDatum.Version, calDatum.Label,
                                                calDatum.Expiration.ToString(),
                                                calDatum.ProcedureName, calDatum.TableName, calDatum.SubjectOfCalibration,
                                                calDatum.UniqueIdentifier.ToString(), calDatum.TimeStamp.ToString());
                if ( m_calDataList.Find( CalibrationDataTracked.DataMatcher(dt)) == null)
                {
                    this.m_calDataList.Add(dt);
                }
            }
            else if (data is TmDataComponent)
            {
                TmDataComponent tmComponent = data as TmDataComponent;
                DataTracked dt = new DataTracked(this.GetName(requestor), tmComponent.GetType().AssemblyQualifiedName,
                                                 tmComponent.Version,
                                                 tmComponent.Description,
                                                 tmComponent.TableName);
                if (this.m_dataList.Find(DataTracked.DataMatcher(dt)) == null)
                {
                    this.m_dataList.Add(dt);
                }
            }
  
            // if a parent exists, let the parent know
            if (m_parent != null)
            {
                m_parent.TrackData(requestor, data);
            }
        }

        /// <summary>
        /// Writes one results tree: a TrackingInformation node holding one collection per non-empty
        /// list, each with one Row per entry named by its zero-based index. Every Open is matched
        /// by a Publish, in nested order, so the calls must stay paired.
        /// </summary>
        public void PublishTracking()
        {
            // The setting defaults to true when absent. It is cast straight to bool, so a
            // non-boolean stored value fails here. When the setting is false, nothing is opened.
            if (!(bool)ConfigurationDataService.GetData(this.m_host, "Application.PublishTracking", true))
            {
                return;
            }

            // The outer node is opened first and closed by the final Publish at the end of the
            // method.
            ResultsService.Open(this.m_host, "TrackedInformation", "TrackingInformation", null) ;

            if (m_componentList.Count > 0)
            {
                ResultsService.Open(this.m_host, "ComponentInformation", "TrackedComponentCollection", null);

                // Each row is opened as "0", "1" and so on, filled with the tracked object's
                // public properties, and published before the next row is opened.
                for (int i = 0; i < m_componentList.Count; i++)
                {
                    ResultsService.Open(m_host, i.ToString(), "Row", null);
                    ResultsService.AddProperties(m_host, m_componentList[i], null);
                    ResultsService.Publish(this.m_host);
                }
                // Closes the collection node after all of its rows are done.
                ResultsService.Publish(this.m_host);
            }

            if (m_calDataList.Count > 0)
            {
                ResultsService.Open(this.m_host, "CalibrationDataInformation", "TrackedCalibrationDataCollection", null);

                for (int i = 0; i < m_calDataList.Count; i++)
                {
                    ResultsService.Open(m_host, i.ToString(), "Row", null);
                    ResultsService.AddProperties(m_host, m_calDataList[i], null);
                    ResultsService.Publish(this.m_host);
                }
                ResultsService.Publish(this.m_host);
            }

            if (m_dataList.Count > 0)
            {
                ResultsService.Open(this.m_host, "DataInformation", "TrackedDataCollection", null);

                for (int i = 0; i < m_dataList.Count; i++)
                {
                    ResultsService.Open(m_host, i.ToString(), "Row", null);
                    ResultsService.AddProperties(m_host, m_dataList[i], null);
                    ResultsService.Publish(this.m_host);
                }
                ResultsService.Publish(this.m_host);
            }

            if (m_equipmentList.Count > 0)
            {
                ResultsService.Open(this.m_host, "EquipmentInformation", "TrackedEquipmentCollection", null);

                for (int i = 0; i < m_equipmentList.Count; i++)
                {
                    ResultsService.Open(m_host, i.ToString(), "Row", null);
                    ResultsService.AddProperties(m_host, m_equipmentList[i], null);
                    ResultsService.Publish(this.m_host);
                }
                ResultsService.Publish(this.m_host);
            }

            if (this.m_connectionList.Count > 0)
            {
                ResultsService.Open(this.m_host, "ConnectionInformation", "TrackedConnectionCollection", null);

                for (int i = 0; i < this.m_connectionList.Count; i++)
                {
                    ResultsService.Open(m_host, i.ToString(), "Row", null);
                    ResultsService.AddProperties(m_host, m_connectionList[i], null);
                    ResultsService.Publish(this.m_host);
                }
                ResultsService.Publish(this.m_host);
            }
            // Closes the outer TrackingInformation node opened at the start.
            ResultsService.Publish(this.m_host);
        }
        #endregion

        #endregion

        /// <summary>
        /// The owner becomes the host and must implement IComponent, or the cast throws. The root
        /// and current path both start at the owner's locator, reduced to its final segment, or at
        /// its ToString text when the owner has no locator.
        /// </summary>
        public RunInfoProvider(object owner)
        {
            this.m_host = (IComponent)owner;
            string rootFieldPath;
            if (owner is ITmComponentLocal)
            {
                // Only the final segment of the owner's locator is used, so a fully qualified
                // locator still gives a single-segment root.
                rootFieldPath = LocatorManipulator.GetFinalValue(
                                    (owner as ITmComponentLocal).Locator);
            }
            else
            {
                rootFieldPath = owner.ToString();
            }
            // Root and current start equal, so Pop returns the root until something is pushed.
            this.m_currentFieldPath = LocatorManipulator.CombineLocators(LocatorManipulator.LocatorRoot, rootFieldPath);
            m_rootFieldPath = m_currentFieldPath;
            this.m_parent = null;

            // Replaces the id created by the field initializer.
            this.Initialize();
        }
        
        /// <summary>
        /// Uses the given path as both root and current. A relative path is anchored at
        /// LocatorRoot, and an absolute path is kept as given.
        /// </summary>
        public RunInfoProvider(object owner, string currentFieldPath)
        {
            this.m_host = (IComponent)owner;
            this.Initialize();
            m_currentFieldPath = LocatorManipulator.IsRelativeLocator(currentFieldPath)
                ? LocatorManipulator.CombineLocators(
                    LocatorManipulator.LocatorRoot, currentFieldPath)
                : currentFieldPath;
            m_rootFieldPath = m_currentFieldPath;
            this.m_parent = null;
        }

        /// <summary>
        /// A child provider nests its path under the parent's current path at construction time.
        /// Later changes to the parent's path do not move the child.
        /// </summary>
        public RunInfoProvider(object owner, string currentFieldPath, IRunInfoService parent)
        {
            this.m_host = (IComponent)owner;
            Initialize();
            this.m_parent = parent;
            if (this.m_parent != null)
            {
                // A path that already starts with the parent's current path is taken as given. A
                // relative path is appended to it. Any other absolute path keeps only its final
                // segment before being appended.
                if (currentFieldPath.StartsWith(m_parent.CurrentFieldPath))
                {
                    m_currentFieldPath = currentFieldPath;
                }
                else
                {
                    m_currentFieldPath = LocatorManipulator.IsRelativeLocator(currentFieldPath)
                        ? LocatorManipulator.CombineLocators(m_parent.CurrentFieldPath, currentFieldPath)
                        : LocatorManipulator.CombineLocators(m_parent.CurrentFieldPath, LocatorManipulator.GetFinalValue(currentFieldPath));
                }
            }
            else
            {
                m_currentFieldPath = LocatorManipulator.IsRelativeLocator(currentFieldPath)
                    ? LocatorManipulator.CombineLocators(
                        LocatorManipulator.LocatorRoot, currentFieldPath )
                    : currentFieldPath;
            }
            // The root is fixed at the computed starting path, so this child's Pop never climbs
            // into the parent's part of the path.
            m_rootFieldPath = m_currentFieldPath;
        }

        /// <summary>
        /// Public and callable again at any time. Each call issues a new RunId.
        /// </summary>
        public void Initialize()
        {
            m_guid = Guid.NewGuid();
        }
        

        /// <summary>
        /// A component's locator is used when it has one. Otherwise the short type name is used,
        /// and null gives an empty string.
        /// </summary>
        private string GetName(Object requestor)
        {
            if (requestor != null && requestor is ITmComponentLocal)
            {
                return (requestor as ITmComponentLocal).Locator;
            }

            return requestor == null ? string.Empty : requestor.GetType().Name;
        }
        
        #region Nested Structures

        /// <summary>
        /// One tracked component row. Its public properties become the published columns through
        /// ResultsService.AddProperties.
        /// </summary>
        private class ComponentTracked 
        {
            public ComponentTracked(string AQN, string requestorLocator, string locator)
            {
                this.m_assemblyQualifiedName = AQN;
                this.m_requestorLocator = requestorLocator;
                this.m_locator = locator;
            }

            /// <summary>
            /// Identity is type name plus component locator; the requestor is deliberately left out
            /// of the match.
            /// </summary>
            public static Predicate<ComponentTracked> ComponentMatcher(ComponentTracked compInfo)
            {
                return delegate(ComponentTracked component)
                       {
                           return
                               component.AssembleQualifiedName == compInfo.AssembleQualifiedName
                               && component.Locator == compInfo.Locator;
                       };
            }
           
            public string AssembleQualifiedName
            {
                get { return m_assemblyQualifiedName; }
            }

            public string RequestorLocator
            {
                get { return m_requestorLocator; }
            }

            public string Locator
            {
                get { return m_locator; }
            }

            private readonly string m_assemblyQualifiedName;
            private readonly string m_locator;
            private readonly string m_requestorLocator;
        }

        /// <summary>
        /// One tracked data-component row. Its properties become published columns.
        /// </summary>
        private class DataTracked
        {
            public DataTracked(string requestorLocator, string AQN, string version, string description, string tableName)
            {
                this.RequestorLocator = requestorLocator;
                this.AssemblyQualifiedName = AQN;
                this.Version = version;
                this.Description = description;
                this.TableName = tableName;
            }

            /// <summary>
            /// Entries with the same type, table name and version are treated as the same data,
            /// whatever their requestor or description.
            /// </summary>
            public static Predicate<DataTracked> DataMatcher(DataTracked dataInfo)
            {
                return delegate(DataTracked data)
                       {
                           return
                               data.AssemblyQualifiedName == dataInfo.AssemblyQualifiedName &&
                               data.TableName == dataInfo.TableName &&
                                data.Version == dataInfo.Version;
                       };
            }
           
            public string RequestorLocator { get;  private set; }
            public string AssemblyQualifiedName { get;  private set; }
            public string Version { get;  private set; }
            public string Description { get;private set; }
            public string TableName { get;  private set; }
        }

        /// <summary>
        /// One calibration-data row. Every value is held as a string so it can be published
        /// directly.
        /// </summary>
        private class CalibrationDataTracked 
        {
            public CalibrationDataTracked(string requestorLocator, string AQN, string agency, string description,
                string version, string label, string expiredDate, string procedureName, string tableName, string subjectOfCalibration,
                string uniqueIdentifier, string timeStamp)
            {
                this.RequestorLocator = requestorLocator; 
                this.AssemblyQualifiedName = AQN;
                this.Agency = agency;
                this.Description = description;
                this.Version = version;
                this.Label = label;
                this.Expiration = expiredDate;
                this.ProcedureName = procedureName;
                this.TableName = tableName;
                this.SubjectOfCalibration = subjectOfCalibration;
                this.UniqueIdentifier = uniqueIdentifier;
                this.TimeStamp = timeStamp;
            }

            // extended info requestor's locator
            public string RequestorLocator { get;  private set; }

            // data
            public string AssemblyQualifiedName { get; private set; }
            public string Agency { get; private set; }
            public string Description { get;  private set; }
            public string Version { get; private set; }

            // calibration
            public string Label { get; private set; }
            public string Expiration { get; private set; }
            public string ProcedureName { get; private set; }
            public string TableName { get; private set; }

            // identification
            public string SubjectOfCalibration { get; private set; }
            public string UniqueIdentifier { get; private set; }
            public string TimeStamp { get; private set; }

            /// <summary>
            /// Identity is type, table, version, subject, unique identifier and label. The first
            /// entry seen for that key keeps its requestor, agency, description, expiration and
            /// timestamp.
            /// </summary>
            public static Predicate<CalibrationDataTracked> DataMatcher(CalibrationDataTracked dataInfo)
            {
                return delegate(CalibrationDataTracked data)
                {
                    return
                        data.AssemblyQualifiedName == dataInfo.AssemblyQualifiedName &&
                        data.TableName == dataInfo.TableName &&
                        data.Version == dataInfo.Version &&
                        data.SubjectOfCalibration == dataInfo.SubjectOfCalibration &&
                        data.UniqueIdentifier == dataInfo.UniqueIdentifier &&
                        data.Label == dataInfo.Label;
                };
            }
        }

        /// <summary>
        /// One tracked connection row with read-only string columns.
        /// </summary>
        private class ConnectionTracked 
        {
            public ConnectionTracked(string AQN, string requestorLocator, string locator)
            {
                this.AssembleQualifiedName = AQN;
                this.RequestorLocator = requestorLocator; 
                this.Locator = locator;
            }
            public string AssembleQualifiedName { get; private set; }
            public string RequestorLocator { get; private set; }
            public string Locator { get; private set; }

            /// <summary>
            /// All three fields must match, so each requestor and connection pair is listed
            /// separately.
            /// </summary>
            public static Predicate<ConnectionTracked> ConnectionMatcher(ConnectionTracked connInfo)
            {
                return delegate(ConnectionTracked connection)
                       {
                           return
                           connection.AssembleQualifiedName == connInfo.AssembleQualifiedName &&
                           connection.RequestorLocator == connInfo.RequestorLocator &&
                           connection.Locator == connInfo.Locator;
                       };
            }
        }

        /// <summary>
        /// One equipment row that flattens the manufacturer, calibration and tracking details into
        /// string and date columns for publishing.
        /// </summary>
        private class EquipmentTracked 
        {
            private readonly ManufacturerInformation m_manufacturerInformation;
            private readonly CalibrationStatus m_calibrationStatus;
            private readonly EquipmentTrackingInformation m_equipmentTrackingInformation;
            private readonly EnvironmentalConditions m_environmentalConditions;

            public string AcquisitionName { get; private set; }
            public EquipmentTracked(string requestorLocator, string acquisitionName,
                                        ManufacturerInformation manufacturerInformation,
                                        CalibrationStatus calibrationStatus,
                                        EquipmentTrackingInformation trackingInformation,
                                        EnvironmentalConditions environmentalConditions)
            {
                this.RequestorLocator = requestorLocator; 
                this.AcquisitionName = acquisitionName;
                // Null arguments are replaced with empty objects so the property getters below can
                // read through them without null checks.
                this.m_manufacturerInformation = manufacturerInformation ?? new ManufacturerInformation() ;
                this.m_calibrationStatus = calibrationStatus ?? new CalibrationStatus() ;
                this.m_equipmentTrackingInformation = trackingInformation ?? new EquipmentTrackingInformation() ;
                this.m_environmentalConditions = environmentalConditions ?? EnvironmentalConditions.Empty;
            }

            public string RequestorLocator { get; private set; }
            public string Manufacturer
            {
                get { return this.m_manufacturerInformation.Manufacturer; }
            }
            public string Description
            {
                get { return this.m_manufacturerInformation.Description; }
            }
            public string FirmwareVersion
            {
                get { return this.m_manufacturerInformation.FirmwareVersion; }
            }
            public string HardwareVersion
            {
                get { return this.m_manufacturerInformation.HardwareRevision; }
            }
            public string Model
            {
                get { return this.m_manufacturerInformation.Model; }
            }
            /// <summary>
            /// Joins the options, each followed by a space. For example, options "A" and "B" give
            /// "A B ", and no options give an empty string.
            /// </summary>
            public string Options
            {
                get
                {
                    string options = string.Empty;
                    foreach (string option in this.m_manufacturerInformation.Options)
                    {
                        options = options + option + " ";
                    }
                    return options;
                }
            }
            public string Serial
            {
                get { return this.m_manufacturerInformation.Serial; }
            }

            public DateTime ExpirationDate
            {
                get { return this.m_calibrationStatus.Expiration; }
            }

            public string CalibrationTraceIdentitify
            {
                get { return this.m_calibrationStatus.CalibrationIdentity; }
            }

            public string TrackingInformation
            {
                get { return this.m_equipmentTrackingInformation.TrackingIdentity; }
            }

            /// <summary>
            /// Equipment is identified by manufacturer, model and serial only. Two unidentified
            /// items whose manufacturer, model and serial compare equal collapse into one row.
            /// </summary>
            public static Predicate<EquipmentTracked> EquipmentMatcher(EquipmentTracked mfrInfo)
            {
                return delegate(EquipmentTracked equipment)
                {
                    return
                        equipment.Manufacturer == mfrInfo.Manufacturer &&
                        equipment.Model == mfrInfo.Model &&
                        equipment.Serial == mfrInfo.Serial;
                };
            }
        }

        #region IProgressBarInfo Implementation

        /// <summary>
        /// Implements IProgressBarInfo without drawing anything itself. Each call writes a
        /// TmTraceEntry for the host, filtered by ProgressBarSwitch and tagged with one of the
        /// ProgressSubCategories names, and the listeners act on it.
        /// </summary>
        public class ProgressBarInfoClass : IProgressBarInfo
        {
            /// <summary>
            /// Static, so every ProgressBarInfoClass in the process shares this switch and its
            /// level.
            /// </summary>
            public static TmTraceSwitch ProgressBarSwitch = new TmTraceSwitch("TmProgressBarSwitch", "Progress Bar information trace switch");

            /// <summary>
            /// Category strings passed as the second argument of Trace.WriteLineIf, which tell
            /// listeners what kind of progress event each entry is.
            /// </summary>
            public class ProgressSubCategories
            {
                public const string ProgressAddCategory = "ProgressAddCategory";
                public const string ProgressBeginCategory = "ProgressBeginCategory";
                public const string ProgressClear = "ProgressClear";
                public const string ProgressComplete = "ProgressComplete";
                public const string ProgressEndCategory = "ProgressEndCategory";
                public const string ProgressSetIncrements = "ProgressSetIncrements";
                public const string ProgressStart = "ProgressStart";
                public const string ProgressStatus = "ProgressStatus";
                public const string ProgressStep = "ProgressStep";
            }

            /// <summary>
            /// The owning provider, used only to pass its host into each trace entry.
            /// </summary>
            private readonly RunInfoProvider m_runInfoProvider;
            private int m_categNumber = 0;
            /// <summary>
            /// Set by Start. SetIncrements, Step and Clear prefix their messages with it, and
            /// Complete does not reset it.
            /// </summary>
            private string m_currentCategName = string.Empty;

            /// <summary>
            /// Setting the level of the shared static switch here means every new instance turns it
            /// back to Verbose, overriding any earlier change.
            /// </summary>
            public ProgressBarInfoClass(RunInfoProvider runInfoProvider)
            {
                m_runInfoProvider = runInfoProvider;
                ProgressBarSwitch.Level = TmTraceLevel.Verbose;
            }

            /// <summary>
            /// The message is the name and relative value separated by semicolons. The method
            /// always returns false.
            /// </summary>
            bool IProgressBarInfo.AddCategory(string categoryName, int relativeValue)
            {
                m_categNumber++;
                Trace.WriteLineIf(ProgressBarSwitch.TraceInfo, new TmTraceEntry(m_runInfoProvider.m_host, ProgressBarSwitch, TmTraceLevel.Info, categoryName + ";" + relativeValue.ToString()), ProgressSubCategories.ProgressAddCategory);
                return false;
            }

            bool IProgressBarInfo.AddCategory(
                string categoryName, int relativeValue, bool autoTimer)
            {
                m_categNumber++;
                Trace.WriteLineIf(
                    ProgressBarSwitch.TraceInfo,
                    new TmTraceEntry(
                        m_runInfoProvider.m_host,
                        ProgressBarSwitch,
                        TmTraceLevel.Info,
                        categoryName + ";" + relativeValue + ";" + autoTimer),
                    ProgressSubCategories.ProgressAddCategory);
                return false;
            }

            /// <summary>
            /// Records the category that later SetIncrements and Step messages are attributed to.
            /// </summary>
            void IProgressBarInfo.Start(string categoryName)
            {
                m_currentCategName = categoryName;
                Trace.WriteLineIf(
                    ProgressBarSwitch.TraceInfo,
                    new TmTraceEntry(
                        m_runInfoProvider.m_host,
                        ProgressBarSwitch,
                        TmTraceLevel.Info,
                        categoryName),
                    ProgressSubCategories.ProgressStart);
            }

            void IProgressBarInfo.Start(
                string categoryName, int relativeSize)
            {
                m_currentCategName = categoryName;
                Trace.WriteLineIf(
                    ProgressBarSwitch.TraceInfo,
                    new TmTraceEntry(
                        m_runInfoProvider.m_host,
                        ProgressBarSwitch,
                        TmTraceLevel.Info,
                        categoryName + ";" + relativeSize.ToString()),
                    ProgressSubCategories.ProgressStart);
            }


            /// <summary>
            /// The message is the current category, size and status separated by semicolons, in the
            /// field order listeners read.
            /// </summary>
            void IProgressBarInfo.SetIncrements(int absoluteSize, string statusString)
            {
                Trace.WriteLineIf(
                    ProgressBarSwitch.TraceInfo,
                    new TmTraceEntry(
                        m_runInfoProvider.m_host,
                        ProgressBarSwitch,
                        TmTraceLevel.Info,
                        m_currentCategName + ";" + absoluteSize + ";" + statusString),
                    ProgressSubCategories.ProgressSetIncrements);
            }

            void IProgressBarInfo.SetIncrements(
                int absoluteSize, string statusString, bool autoTimer)
            {
                Trace.WriteLineIf(
                    ProgressBarSwitch.TraceInfo,
                    new TmTraceEntry(
                        m_runInfoProvider.m_host,
                        ProgressBarSwitch,
                        TmTraceLevel.Info,
                        m_currentCategName + ";" + absoluteSize + ";" + statusString + ";" + autoTimer),
                    ProgressSubCategories.ProgressSetIncrements);
            }


            void IProgressBarInfo.Step()
            {
                Trace.WriteLineIf(
                    ProgressBarSwitch.TraceInfo,
                    new TmTraceEntry(
                        m_runInfoProvider.m_host,
                        ProgressBarSwitch,
                        TmTraceLevel.Info,
                        m_currentCategName),
                    ProgressSubCategories.ProgressStep);
            }

            void IProgressBarInfo.Step(string statusString)
            {
                Trace.WriteLineIf(
                    ProgressBarSwitch.TraceInfo,
                    new TmTraceEntry(
                        m_runInfoProvider.m_host,
                        ProgressBarSwitch,
                        TmTraceLevel.Info,
                        m_currentCategName + ";" + statusString),
                    ProgressSubCategories.ProgressStep);
            }

            /// <summary>
            /// Uses the name passed in rather than the current category.
            /// </summary>
            void IProgressBarInfo.Complete(string categoryName)
            {
                Trace.WriteLineIf(
                    ProgressBarSwitch.TraceInfo,
                    new TmTraceEntry(
                        m_runInfoProvider.m_host,
                        ProgressBarSwitch,
                        TmTraceLevel.Info,
                        categoryName),
                    ProgressSubCategories.ProgressComplete);
            }

            void IProgressBarInfo.Status(string statusString)
            {
                Trace.WriteLineIf(
                    ProgressBarSwitch.TraceInfo,
                    new TmTraceEntry(
                        m_runInfoProvider.m_host,
                        ProgressBarSwitch,
                        TmTraceLevel.Info,
                        statusString),
                    ProgressSubCategories.ProgressStatus);
            }

            void IProgressBarInfo.SetIncrements(
                int absoluteSize,
                string statusString,
                bool autoTimer,
                int relativeSize)
            {
                Trace.WriteLineIf(
                    ProgressBarSwitch.TraceInfo,
                    new TmTraceEntry(
                        m_runInfoProvider.m_host,
                        ProgressBarSwitch,
                        TmTraceLevel.Info,
                        m_currentCategName
                        + ";" + absoluteSize
                        + ";" + statusString
                        + ";" + autoTimer
                        + ";" + relativeSize),
                    ProgressSubCategories.ProgressSetIncrements);
            }

            void IProgressBarInfo.BeginAddCategory(string baseName)
            {
                Trace.WriteLineIf(
                    ProgressBarSwitch.TraceInfo,
                    new TmTraceEntry(
                        m_runInfoProvider.m_host,
                        ProgressBarSwitch,
                        TmTraceLevel.Info,
                        "Begin Category" 
                        + ";" + baseName),
                    ProgressSubCategories.ProgressBeginCategory);
            }

            void IProgressBarInfo.EndAddCategory(string baseName)
            {
                Trace.WriteLineIf(
                    ProgressBarSwitch.TraceInfo,
                    new TmTraceEntry(
                        m_runInfoProvider.m_host,
                        ProgressBarSwitch,
                        TmTraceLevel.Info,
                        "End Category"
                        + ";" + baseName),
                    ProgressSubCategories.ProgressEndCategory);
            }

            /// <summary>
            /// The message is "Clear Progress", the current category and the clear type's name,
            /// separated by semicolons.
            /// </summary>
            void IProgressBarInfo.Clear(ProgressClear clearType)
            {
                Trace.WriteLineIf(
                    ProgressBarSwitch.TraceInfo,
                    new TmTraceEntry(
                        m_runInfoProvider.m_host,
                        ProgressBarSwitch,
                        TmTraceLevel.Info,
                        "Clear Progress"
                        + ";" + m_currentCategName
                        + ";" + clearType.ToString()),
                    ProgressSubCategories.ProgressClear);
            }
        }

        #endregion //IProgressBarInfo Implementation

        #endregion // nested classes

        /// <summary>
        /// Drops the host reference and clears the tracked equipment, connection, data and
        /// calibration lists and both timing tables. Services already resolved stay cached.
        /// </summary>
        public void Dispose()
        {
            if (m_host != null)
            {
                m_host = null;
            }

            // tracked (clear)
            m_equipmentList.Clear();
            m_connectionList.Clear();
            m_dataList.Clear();
            m_calDataList.Clear();

            // timing
            m_startTimingList.Clear();
            m_accumulatedTimingList.Clear();
        }

        #region Variables

        /// <summary>
        /// Replaced again by Initialize in every constructor.
        /// </summary>
        private Guid m_guid = Guid.NewGuid();

        private IProgressBarInfo m_progressBarInfo;

        /// <summary>
        /// Maps each timing kind to its TimeSpan total.
        /// </summary>
        private readonly Hashtable m_accumulatedTimingList = new Hashtable();
        private readonly List<CalibrationDataTracked> m_calDataList = new List<CalibrationDataTracked>();
        private readonly List<ComponentTracked> m_componentList = new List<ComponentTracked>();
        private readonly List<ConnectionTracked> m_connectionList = new List<ConnectionTracked>();
        private readonly List<DataTracked> m_dataList = new List<DataTracked>();
        private readonly List<EquipmentTracked> m_equipmentList = new List<EquipmentTracked>();
        /// <summary>
        /// Maps each timing kind that is currently running to its DateTime start. An entry is
        /// removed when EndTiming completes for that kind.
        /// </summary>
        private readonly Hashtable m_startTimingList = new Hashtable();
        
        private IComponent m_host;
        /// <summary>
        /// Set only in constructors. When it is non-null, every timing and tracking call on this
        /// instance is repeated on it.
        /// </summary>
        private readonly IRunInfoService m_parent;

        #region Services

        private IAssetInformationService m_assetInformationService;
        private ConfigurationDataServiceLocal m_configurationDataService;
        /// <summary>
        /// May end with separators; the public properties return it trimmed.
        /// </summary>
        private string m_currentFieldPath;
        private ResultsServiceLocal m_resultsService;
        private string m_rootFieldPath;

        /// <summary>
        /// Looked up from the host on first use and cached. A null lookup result is not cached, so
        /// the next access tries again. The two service properties below work the same way.
        /// </summary>
        private IAssetInformationService AssetInformationService
        {
            get
            {
                if (m_assetInformationService != null) return m_assetInformationService;

                m_assetInformationService = TmDefaultServiceProviderLocal.GetService<IAssetInformationService>(m_host);
                return m_assetInformationService;
            }
        }

        private ConfigurationDataServiceLocal ConfigurationDataService
        {
            get
            {
                if (m_configurationDataService != null) return m_configurationDataService;

                m_configurationDataService = TmDefaultServiceProviderLocal.GetService<ConfigurationDataServiceLocal>(m_host);
                return m_configurationDataService;
            }
        }

        private ResultsServiceLocal ResultsService
        {
            get
            {
                if (m_resultsService != null) return m_resultsService;

                m_resultsService = TmDefaultServiceProviderLocal.GetService<ResultsServiceLocal>(m_host);
                return m_resultsService;
            }
        }

        #endregion

        #endregion
    }
}
