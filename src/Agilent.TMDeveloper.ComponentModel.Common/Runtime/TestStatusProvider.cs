using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml;

using Agilent.TMDeveloper.ComponentModel.Services.Runtime;
using Agilent.TMFramework.ComponentModel;
using Agilent.TMFramework.ComponentModel.Utility;

namespace Agilent.TMDeveloper.ComponentModel.Utility
{
	/// <summary>
	/// Defines a status provider for unrelated objects.
	/// </summary>
	/// <remarks>
	/// This status provider also serves as a base class because some of its properties have access restrictions that limit its usefulness to 
	/// derived classes.
	/// </remarks>
	/// <threadsafety static="true" instance="true" />
	public class TestStatusProvider : ITestStatusService
	{
		/// <summary>
		/// Owners that are not an IComponent are stored as null. Table access in this class locks
		/// the dictionary's ICollection.SyncRoot.
		/// </summary>
		private readonly IComponent m_host;
		private readonly ITestStatusService m_parent;

		private IResultsService m_resultsService;

		#region Constructors
		/// <summary>
		/// Initializes a new instance of the <see cref="TestStatusProvider"/> class.
		/// </summary>
		/// <param name="owner">
		/// The owner; may be null.
		/// </param>
		/// <remarks>
		/// The owner is only necessary to retrieve a local <see cref="ITestStatusService"/> instance or a <see cref="IRunInfoService"/>.
		/// It is not associated with the test status provider otherwise.  This enables the owner to call the <see cref="ClearStatus"/> and 
		/// <see cref="IsStatusDefined"/> methods with empty test status keys.
		/// </remarks>
		public TestStatusProvider(object owner)
		{
			m_host = owner as IComponent;
			Statuses = new Dictionary<string, Status>();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="TestStatusProvider"/> class.
		/// </summary>
		/// <param name="owner">
		/// The owner; may be null.
		/// </param>
		/// <param name="parent">
		/// The parent; may be null.
		/// </param>
		/// <remarks>
		/// The owner is only necessary to retrieve a local <see cref="ITestStatusService"/> instance or a <see cref="IRunInfoService"/>.
		/// It is not associated with the test status provider otherwise.  This enables the owner to call the <see cref="ClearStatus"/> and 
		/// <see cref="IsStatusDefined"/> methods with empty test status keys.
		/// </remarks>
		public TestStatusProvider(object owner, ITestStatusService parent)
		{
			m_host = owner as IComponent;
			m_parent = parent;
			Statuses = new Dictionary<string, Status>();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="TestStatusProvider"/> class.
		/// </summary>
		public TestStatusProvider()
		{
			Statuses = new Dictionary<string, Status>();
		}
		#endregion

		#region Properties
		/// <summary>
		/// Gets the <see cref="IResultsService"/> 
		/// </summary>
		protected IResultsService ResultsService
		{
			get
			{
				// Cached after the first non-null lookup. A null result is not cached, so the
				// lookup repeats on every access.
				if (m_resultsService != null)
					return m_resultsService;
				m_resultsService = TmDefaultServiceProvider.GetService<IResultsService>(m_host);
				return m_resultsService;
			}
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// Checks whether a failure or warning status will result in a test failure for a specified requestor.
		/// </summary>
		/// <param name="requestor">
		/// The requestor; may not be null.
		/// </param>
		/// <returns>
		/// true if the failure or warning result will fail the test for the requestor; otherwise, false.
		/// </returns>
		bool ITestStatusService.CheckOnFail(object requestor)
		{
			// Without a parent nothing fails the test. The requestor doubles as the failure
			// description, and retry is passed as true.
			if (m_parent == null) return false;
			return m_parent.CheckOnFail(requestor, requestor, true);
		}

		/// <summary>
		/// Checks an exception thrown by a test so see if it represents a test failure for a specified requestor.
		/// </summary>
		/// <param name="requestor">
		/// The requestor; may not be null.
		/// </param>
		/// <param name="exception">
		/// The exception; may not be null.
		/// </param>
		/// <param name="retry">
		/// A flag indicating if the caller has a retry loop.  If true, the method will return true if the error result is set, but 
		/// the error will not fail the test unless the caller overrides the automatically returned flag.
		/// </param>
		/// <returns>
		/// true if the exception represents a test failure for the requestor; otherwise, false.
		/// </returns>
		bool ITestStatusService.CheckOnError(object requestor, Exception exception, bool retry)
		{
			// Without a parent an exception never counts as a failure here.
			if (m_parent == null) return false;
			return m_parent.CheckOnError(requestor, exception, retry);
		}

		/// <summary>
		/// Checks whether a test measurement is valid or not and presets its test failure flag.
		/// </summary>
		/// <param name="requestor">
		/// The requestor; may not be null.
		/// </param>
		/// <param name="description">
		/// A Description of the test failure; may not be null.
		/// </param>
		/// <param name="retry">
		/// A flag indicating if the caller has a retry loop.  If true, the method will return the OnFail state but 
		/// the test failure result will not be set until the caller overrides the flag.
		/// </param>
		/// <returns>
		/// true if the measurement is not valid for the requestor and the test failure flag should be set; otherwise, false. 
		/// </returns>
		bool ITestStatusService.CheckOnFail(object requestor, object description, bool retry)
		{
			if (m_parent == null) return false;
			return m_parent.CheckOnFail(requestor, description, retry);
		}

		/// <summary>
		/// Deserializes test status from an xml node.
		/// </summary>
		/// <param name="caller">
		/// The caller; may not be null.
		/// </param>
		/// <param name="xml">
		/// The xml node; may not be null.
		/// </param>
		/// <remarks>
		/// This status provider is self-serializing because there is no other provider that is capable of persisting its state unless 
		/// serviced by IServiceStateManager.  This method invokes <see cref="SetStatus"/> to provide a simple way to update the test status 
		/// provider state after deserializing <see cref="Statuses"/>.  This is especially useful to deserializers using more complex data 
		/// structures than the provider data structure.
		/// </remarks>
		public virtual void Deserialize(object caller, XmlNode xml)
		{
			// Existing entries are dropped first, so the table holds exactly the deserialized
			// statuses. Each child node must carry Key and ResultId attributes; a missing one
			// throws.
			Statuses.Clear();

			foreach (XmlNode node in xml)
			{
				// The text is tried first as the name of a static Outcome field, then parsed as a
				// PrimaryOutcome name. Text matching neither makes Enum.Parse throw.
				System.Reflection.FieldInfo field = typeof(Outcome).GetField(node.InnerText);
				Outcome outcome = field != null ? (Outcome)field.GetValue(null)
					: new Outcome((PrimaryOutcome)Enum.Parse(typeof(PrimaryOutcome), node.InnerText));
				// The four-argument overload is used so restoring state raises no
				// TestStatusChanged and does not reach the parent.
				SetStatus(caller, node.Attributes["Key"].Value, outcome, new Guid(node.Attributes["ResultId"].Value));
			}
		}

		/// <summary>
		/// Serializes the test status an xml document.
		/// </summary>
		/// <param name="caller">
		/// The caller; may not be null.
		/// </param>
		/// <param name="document">
		/// The xml document; may not be null.
		/// </param>
		/// <returns>The serialized object.</returns>
		/// <remarks>
		/// This status provider is self-serializing because there is no other provider that is capable of persisting its state unless 
		/// serviced by IServiceStateManager.  This method serializes <see cref="Statuses"/> and returns an <see cref="XmlNode"/> for the object.
		/// </remarks>
		public virtual object Serialize(object caller, XmlDocument document)
		{
			XmlNode node = document.CreateElement("Statuses");
			foreach (KeyValuePair<string, Status> pair in Statuses)
			{
				XmlNode xnode = document.CreateElement("Status");
				SerializeStatus(pair.Key, pair.Value, xnode, document);
				node.AppendChild(xnode);
			}
			return node;
		}

		/// <summary>
		/// Serializes the status.
		/// </summary>
		/// <param name="statusNode">
		/// The xml node; may not be null.
		/// </param>
		/// <param name="key">
		/// The status key; may not be null.
		/// </param>
		/// <param name="sT">The status object, may be null.</param>
		/// <param name="document">
		/// The xml document; may not be null.
		/// </param>
		/// <remarks>
		/// This method is invoked by <see cref="Serialize"/> for serialization of each status.  The inheritor can override the method to add 
		/// data to the serialized status.
		/// </remarks>
		protected virtual void SerializeStatus(string key, Status sT, XmlNode statusNode, XmlDocument document)
		{
			XmlAttribute k = document.CreateAttribute("Key");
			k.Value = key;
			statusNode.Attributes.Append(k);
			XmlAttribute guidAttr = document.CreateAttribute("ResultId");
			guidAttr.Value = sT.RunId.ToString();
			statusNode.Attributes.Append(guidAttr);
			// Deserialize reads this text back as an Outcome field name or a PrimaryOutcome name,
			// so Outcome.ToString must produce one of those.
			statusNode.InnerText = sT.Outcome.ToString();
		}
		#endregion

		#region Properties
		/// <summary>
		/// Gets the status keys.
		/// </summary>
		/// <value>The keys of the status table.</value>
		public ICollection<string> StatusKeys
		{
			// This is the dictionary's live key view, not a copy, so it reflects later changes.
			get { return Statuses.Keys; }
		}

		/// <summary>
		/// Gets the status table.
		/// </summary>
		/// <value>The status hashtable.</value>
		public Dictionary<string, Status> Statuses
		{
			get;
			private set;
		}
		#endregion

		#region ITestStatusService Members
		/// <summary>
		/// Gets the test status of a test status provider; allows derived classes to call the test status definition.
		/// </summary>
		/// <param name="caller">
		/// The caller; may not be null.
		/// </param>
		/// <param name="testStatusKey">
		/// The test status key; may not be null.
		/// </param>
		/// <returns>
		/// The test status.
		/// </returns>
		public virtual Outcome GetStatus(object caller, string testStatusKey)
		{
			// Lookup is local first. A missing key goes to the parent with the unresolved key, so
			// the parent resolves it by its own rules; with no parent the result is NotRun.
			lock(((ICollection)Statuses).SyncRoot)
			{
				string actualKey = ResolveKey(caller, testStatusKey);
				if (Statuses.ContainsKey(actualKey))
				{
					return Statuses[actualKey].Outcome;
				}
				if (m_parent == null)
				{
					return Outcome.NotRun;
				}
				return m_parent.GetStatus(caller, testStatusKey);
			}
		}

		/// <summary>
		/// Sets the test status;  allows derived classes to call the test status definition.
		/// </summary>
		/// <param name="caller">
		/// The caller; may not be null.
		/// </param>
		/// <param name="testStatusKey">
		/// The test status key; may not be null.
		/// </param>
		/// <param name="status">The status; if null, it is interpreted as Outcome.NotRun.</param>
		/// <remarks>
		/// <para>
		/// This method recursively invokes itself on its parent with any test status key, but it does not invoke <typeparamref name="SetStatus"/> 
		/// on itself because the owner of it's parent is only interested in test status set by child components.
		/// </para>
		/// <para>
		/// This method raises <see cref="TestStatusChanged"/> only when the status actually changes, even if the status is repeated several 
		/// times.
		/// </para>
		/// </remarks>
		public virtual void SetStatus(object caller, string testStatusKey, Outcome status)
		{
			// A null status is stored and reported as NotRun.
			if (status == null) status = Outcome.NotRun;
			Outcome priorStatus;
			string resolvedKey;
			Status priorTestStatus;
			lock(((ICollection)Statuses).SyncRoot)
			{
				resolvedKey = ResolveKey(caller, testStatusKey);
				// The prior outcome comes only from the local table. A key held only by the parent
				// counts as NotRun here.
				priorStatus = Statuses.ContainsKey(resolvedKey) ? Statuses[resolvedKey].Outcome : Outcome.NotRun;
				// For an existing key this returns the stored Status itself and updates it in
				// place. Its run ids therefore change even when the outcome is equal and no
				// assignment follows.
				priorTestStatus = GetStatus(caller, testStatusKey, status, Guid.Empty);
				if (status != priorStatus)
				{
					Statuses[resolvedKey] = priorTestStatus;
				}
			}
			// The event is raised after the lock is released, so handlers do not run while
			// SyncRoot is held.
			if (status != priorStatus)
			{
				OnTestStatusChanged(resolvedKey, status, priorStatus, priorTestStatus.RunId);
			}
			// The parent is told on every call, whether or not the outcome changed, and it gets
			// the unresolved key.
			if (m_parent != null)
			{
				m_parent.SetStatus(caller, testStatusKey, status);
			}
		}

		/// <summary>
		/// Clears the test status;  allows derived classes to to call the test status definition.
		/// </summary>
		/// <param name="caller">
		/// The caller; may not be null.
		/// </param>
		/// <param name="testStatusKey">
		/// The test status key; may not be null.
		/// </param>
		/// <param name="clearSubstatuses">
		/// If true, statuses whose keys lie beneath the test status key are cleared too;
		/// passed through to the parent status service.
		/// </param>
		/// <remarks>
		/// This method recursively invokes itself on its parent with any test status key, but it does not invoke <typeparamref name="ClearStatus"/> 
		/// on itself because the owner of it's parent is only interested in test status cleared by child components.
		/// <para>
		/// The test status only changes if the key is in the test status table.
		/// </para>
		/// </remarks>
		public virtual void ClearStatus(object caller, string testStatusKey, bool clearSubstatuses)
		{
			// outcomes is index-aligned with affectedKeys, and the event loop below pairs them by
			// position.
			ArrayList outcomes = new ArrayList();
			ArrayList affectedKeys = new ArrayList();
			string actualKey;
			lock(((ICollection)Statuses).SyncRoot)
			{
				actualKey = ResolveKey(caller, testStatusKey);
				// Keys are collected first and removed in a second pass because removing from a
				// Dictionary while enumerating it throws.
				foreach (KeyValuePair<string, Status> pair in Statuses)
				{
					// The separator is appended so only true descendants match. Clearing Step1
					// does not clear Step10.
					string dottedStatusKey = actualKey + LocatorManipulator.LocatorSeparator;
					if ((pair.Key == actualKey) ||
						(clearSubstatuses && pair.Key.StartsWith(dottedStatusKey)))
					{
						affectedKeys.Add(pair.Key);
					}
				}
				foreach (string limitKey in affectedKeys)
				{
					if (Statuses.ContainsKey(limitKey))
					{
						outcomes.Add(Statuses[limitKey].Outcome);
					}
					else
					{
						outcomes.Add(Outcome.NotRun);
					}
					Statuses.Remove(limitKey);
				}
			}
			int i = 0;
			foreach (string changedKey in affectedKeys)
			{
				Outcome prior = (Outcome)outcomes[i++];
				// Keys that were already NotRun raise no event. A clear reports Guid.Empty as the
				// result id.
				if (prior != Outcome.NotRun)
				{
					OnTestStatusChanged(changedKey, Outcome.NotRun, prior, Guid.Empty);
				}
			}
			// As in SetStatus, the parent gets the unresolved key and the same flag.
			if (m_parent != null)
			{
				m_parent.ClearStatus(caller, testStatusKey, clearSubstatuses);
			}
		}

		/// <summary>
		/// Checks whether the <see cref="Outcome"/> is defined; allows derived classes to call the test status definition.
		/// </summary>
		/// <param name="caller">
		/// The caller; may not be null.
		/// </param>
		/// <param name="testStatusKey">
		/// The test status key; may not be null.
		/// </param>
		/// <returns>
		/// true if the test status is defined; otherwise, false.
		/// </returns>
		public virtual bool IsStatusDefined(object caller, string testStatusKey)
		{
			lock(((ICollection)Statuses).SyncRoot)
			{
				// Only the local table is consulted, so a key defined solely in the parent reports
				// false.
				return Statuses.ContainsKey(ResolveKey(caller, testStatusKey));
			}
		}
		#endregion

		/// <summary>
		/// Sets the test status;  allows derived classes to call the test status definition.
		/// </summary>
		/// <param name="caller">
		/// The caller; may not be null.
		/// </param>
		/// <param name="testStatusKey">
		/// The test status key; may not be null.
		/// </param>
		/// <param name="status">The status; if null, it is interpreted as Outcome.NotRun.</param>
		/// <param name="runId">The run Id.</param>
		/// <remarks>
		/// Unlike the public overload, this method only updates the local status table; it neither invokes the parent 
		/// nor raises <see cref="TestStatusChanged"/>.
		/// </remarks>
		protected virtual void SetStatus(object caller, string testStatusKey, Outcome status, Guid runId)
		{
			if (status == null) status = Outcome.NotRun;
			string resolvedKey;
			Outcome priorStatus;
			Status priorTestStatus;
			lock (((ICollection)Statuses).SyncRoot)
			{
				resolvedKey = ResolveKey(caller, testStatusKey);
				priorStatus = Statuses.ContainsKey(resolvedKey) ? Statuses[resolvedKey].Outcome : Outcome.NotRun;
				// A non-empty runId is written straight to RunId. Guid.Empty falls back to the run
				// info service, and an existing Status is again updated in place.
				priorTestStatus = GetStatus(caller, testStatusKey, status, runId);
				if (status != priorStatus)
				{
					Statuses[resolvedKey] = priorTestStatus;
				}
			}
		}

		#region Events
		#region TestStatusChanged Event
		/// <summary>
		/// Defines the event delegate.
		/// </summary>
		public event TestStatusChangedHandler TestStatusChanged;

		/// <summary>
		/// Raises the TestStatusChanged event.
		/// </summary>
		/// <param name="testStatusKey">test status key</param>
		/// <param name="status">status</param>
		/// <param name="previousStatus">prior status value</param>
		/// <param name="guid">associated test result guid</param>
		protected virtual void OnTestStatusChanged(string testStatusKey, Outcome status, Outcome previousStatus, Guid guid)
		{
			if (TestStatusChanged != null)
				TestStatusChanged(this, new TestStatusChangedEventArgs(testStatusKey, status, previousStatus, guid));
		}
		#endregion
		#endregion

		#region Test Status Keys

		/// <summary>
		/// Validates and resolves the test status key to account for relative keys.
		/// </summary>
		/// <param name="caller">
		/// The caller; may not be null.
		/// </param>
		/// <param name="key">
		/// The key; may not be null.
		/// </param>
		/// <returns>The resolved test status key.</returns>
		protected virtual string ResolveKey(object caller, string key)
		{
			ITmComponent tmc = caller as ITmComponent;
			// Relative keys are resolved only for ITmComponent callers. Any other caller gets the
			// key back unchanged.
			if (LocatorManipulator.IsRelativeLocator(key) && tmc != null)
			{
				string locator = tmc.Locator;
				// An empty key stands for the current field: the root field path is stripped from
				// the front of the current field path. If the root path is longer than the current
				// path, Remove throws.
				if (string.IsNullOrEmpty(key))
				{
					IRunInfoService ris = GetRunInfoService(caller);
					key = ris.CurrentFieldPath.Remove(0, ris.RootFieldPath.Length);
				}
				// A component without a locator, or a key that is no longer relative, keeps the
				// key as it stands.
				if (locator != null && LocatorManipulator.IsRelativeLocator(key))
				{
					return LocatorManipulator.CombineLocators(locator, key);
				}
			}
			// A null key that was not replaced above is rejected.
			if (key == null)
				throw new ArgumentException("statusKey");
			return key;
		}

		/// <summary>
		/// Creates a new test status initializing a status object at status and a test status provider at guid.
		/// </summary>
		/// <param name="caller">The caller; may not be null.</param>
		/// <param name="key">
		/// The key; may not be null.
		/// </param>
		/// <param name="status">
		/// The status; may not be null.
		/// </param>
		/// <param name="guid">The global unique id; may be empty, in which case, query the run info service.</param>
		/// <returns></returns>
		protected virtual Status GetStatus(object caller, string key, Outcome status, Guid guid)
		{
			// Reads Statuses without locking. Both SetStatus overloads call it while holding
			// SyncRoot.
			string actualKey = ResolveKey(caller, key);

			// An existing entry is returned and mutated, not copied. A new Status is not added to
			// the table here.
			Status priorTestStatus = Statuses.ContainsKey(actualKey) ? Statuses[actualKey] : new Status();
			if (guid.Equals(Guid.Empty))
			{
				if (caller is ITmComponent)
				{
					IRunInfoService ris = GetRunInfoService(caller);
					// This tests the raw key, not the resolved one. An empty key sets RunId to the
					// current run; any other key sets ParentRunId and leaves RunId as it was.
					if (key == string.Empty)
					{
						priorTestStatus.RunId = ris.RunId;
					}
					else
					{
						priorTestStatus.ParentRunId = ris.RunId;
					}
				}
				else
				{
					// Non-component callers get Guid.Empty, since guid is empty in this branch.
					priorTestStatus.RunId = guid;
				}
			}
			else
			{
				priorTestStatus.RunId = guid;
			}
			priorTestStatus.Outcome = status;
			return priorTestStatus;
		}
		#endregion

		#region Test Status Services

		/// <summary>
		/// Checks status table to determine if the status has any children.
		/// </summary>
		/// <param name="caller">
		/// The caller; may not be null.
		/// </param>
		/// <param name="testStatusKey">
		/// The test status key; may not be null.
		/// </param>
		/// <param name="statusTable">
		/// The status table; may not be null.
		/// </param>
		/// <returns>
		/// <c>true</c> if this key has any children; <c>false</c> otherwise
		/// </returns>
		/// <exception cref="ArgumentException">if <paramref name="testStatusKey"/> is null</exception>
		protected virtual bool IsChildrenPresent(object caller, string testStatusKey, Dictionary<string, Status> statusTable)
		{
			// Only descendants count; an entry for the key itself does not.
			string actualKey = ResolveKey(caller, testStatusKey);

			// find the limit
			string limitStem = actualKey + LocatorManipulator.LocatorSeparator;
			foreach (KeyValuePair<string, Status> pair in statusTable)
			{
				if (pair.Key.StartsWith(limitStem))
					return true; // at least one descendant found
			}
			return false; // no children found
		}

		/// <summary>
		/// Accumulates <see cref="Outcome"/> from all children given this status key.
		/// </summary>
		/// <param name="caller">
		/// The caller; may not be null.
		/// </param>
		/// <param name="testStatusKey">
		/// The test status key; may not be null.
		/// </param>
		/// <param name="statusTable">
		/// The status table; may not be null.
		/// </param>
		/// <returns>
		/// The accumulated status.
		/// </returns>
		/// <exception cref="ArgumentException">if <paramref name="testStatusKey"/> is null</exception>
		protected virtual Outcome GetStatusFromChildren(object caller, string testStatusKey, Dictionary<string, Status> statusTable)
		{
			string actualKey = ResolveKey(caller, testStatusKey);

			// find the limit
			string limitStem = actualKey + LocatorManipulator.LocatorSeparator;
			// Starts at NotRun, so a key without descendants yields NotRun.
			Outcome limitStatus = Outcome.NotRun;
			foreach (KeyValuePair<string, Status> pair in statusTable)
			{
				if (pair.Key.StartsWith(limitStem))
				{
					string savedField = pair.Key;
					if (actualKey != savedField)
					{
						string cursorKey = savedField;
						while (actualKey == cursorKey)
						{
							savedField = cursorKey;
							cursorKey = LocatorManipulator.RemoveLast(savedField);
						}
						// Each child is read through the public GetStatus, which takes the lock
						// and may fall back to the parent.
						limitStatus = limitStatus.Accumulate(GetStatus(caller, savedField));
					}
				}
			}
			return limitStatus;
		}

		/// <summary>
		/// Gets the run info service for a given caller.
		/// </summary>
		/// <param name="caller">The caller.</param>
		/// <returns>The run info service.</returns>
		protected IRunInfoService GetRunInfoService(object caller)
		{
			return TmDefaultServiceProvider.GetService<IRunInfoService>(caller);
		}
		#endregion

		#region TestStatus

		/// <summary>
		/// Defines the test status struct.
		/// </summary>
		public class Status
		{
			/// <summary>
			/// A new Status starts as NotRun with empty run ids.
			/// </summary>
			private Outcome m_outcome = Outcome.NotRun;
			private Guid m_parentRunId = Guid.Empty;
			private Guid m_runId = Guid.Empty;

			/// <summary>
			/// Internal, so Status objects are created only inside this assembly, such as by
			/// GetStatus.
			/// </summary>
			internal Status()
			{
			}

			/// <summary>
			/// Gets or sets the outcome.
			/// </summary>
			/// <value>The outcome.</value>
			public Outcome Outcome
			{
				get { return m_outcome; }
				set { m_outcome = value; }
			}

			/// <summary>
			/// Gets or sets the run id.
			/// </summary>
			/// <value>The run id.</value>
			public Guid RunId
			{
				get { return m_runId; }
				set { m_runId = value; }
			}

			/// <summary>
			/// Gets or sets the parent run id.
			/// </summary>
			/// <value>The parent run id.</value>
			public Guid ParentRunId
			{
				get { return m_parentRunId; }
				set { m_parentRunId = value; }
			}

			/// <summary>
			/// Returns a <see cref="T:System.String"></see> that represents the current <see cref="T:System.Object"></see>.
			/// </summary>
			/// <returns>
			/// A <see cref="T:System.String"></see> that represents the current <see cref="T:System.Object"></see>.
			/// </returns>
			public override string ToString()
			{
				return string.Format("{0} for run {1}", m_outcome.ToString(), m_runId);
			}
		}
		#endregion
	}
}
