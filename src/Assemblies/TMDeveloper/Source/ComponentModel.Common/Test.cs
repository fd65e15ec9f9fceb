using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Diagnostics;
using System.Drawing;
using System.Reflection;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Text;

using Agilent.TMDeveloper.ComponentModel.Utility;
using Agilent.TMDeveloper.ComponentModel.Limits;
using Agilent.TMFramework.ComponentModel;
using Agilent.TMFramework.ComponentModel.Exceptions;
using Agilent.TMFramework.ComponentModel.Utility;
using Agilent.TMFramework.ComponentModel.StateMachine;
using Agilent.TMDeveloper.ComponentModel.Exceptions;
using Agilent.TMDeveloper.ComponentModel.Data;

namespace Agilent.TMDeveloper.ComponentModel
{
	/// <summary>
	/// A simple Test Technologies Executable class.
	/// </summary>
	[
		ToolboxBitmap(typeof(Test), "Test.Test.bmp"),
		Designer("Agilent.TMDeveloper.Design.TestRootDesigner, Agilent.TMDeveloper.Design, Version=3.20.0.0, Culture=neutral, PublicKeyToken=66d10a1c8bddf6f9", typeof(IRootDesigner)),
		DesignerSerializer("Agilent.TMDeveloper.Design.TestRootDesignerSerializer, Agilent.TMDeveloper.Design, Version=3.20.0.0, Culture=neutral, PublicKeyToken=66d10a1c8bddf6f9", typeof(TypeCodeDomSerializer)),
		ToolboxItemFilter("Agilent.TMDeveloper.ComponentModel.ITmExecutable"),
		TmComponentCategory("Test")
	]
	[Designer("Agilent.TMDeveloper.Design.TmComponentDesigner, Agilent.TMDeveloper.Design, Version=3.20.0.0, Culture=neutral, PublicKeyToken=66d10a1c8bddf6f9", typeof(IDesigner))]
	public class Test : TmExecutable, ITestRuntime, ITmRuntime
	{
		/// <summary>
		/// Represents a contract for when either <see cref="DataFlow.Loop"/> or <see cref="LoopDrivingData"/> is used.
		/// </summary>
		/// <param name="row">The indexer field that is provided when this set of methodology is used in <see cref="MethodBase.Invoke(object,object[])"/>.</param>
		/// <param name="loopCount">The zero based loop count of this driving data.
		/// It always gets incremented by 1 per data loop.</param>
		/// <returns>The <see cref="Outcome"/> of the user code in this column.</returns>
		public delegate Outcome UserDrivingData(DrivingData.Row row, int loopCount);

		/// <summary>
		/// Resource ids resolved through GetProgressBarDescriptions. The loop string is formatted
		/// with four arguments, the initial string with one.
		/// </summary>
		private const string progressBarDrivingDataLoopId = "ProgressBar_DrivingDataLoop";
		private const string progressBarInitialDrivingDataId = "ProgressBar_InitialDrivingData";

		protected ProgressBarAttribute m_assembleProgressAttribute;
		protected ProgressBarAttribute m_setupProgressAttribute;
		protected ProgressBarAttribute m_runProgressAttribute;
		protected ProgressBarAttribute m_cleanupProgressAttribute;
		protected bool m_progressBarInfoFound;

		private Utility.PolicyData m_Policies;

		/// <summary>
		/// Options for the PauseOnFailAction property.
		/// </summary>
		private PauseOnFailActions m_pauseOnFailAction = PauseOnFailActions.Continue;
		private int m_runCount;

		/// <summary>
		/// Called when a breakpoint has been reached.
		/// </summary>
		event EventHandler m_breakPointReached = null;	  

		/// <summary>
		/// Initializes a new instance of the <see cref="Test"/> class.
		/// </summary>
		public Test()
		{
			Initialize();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Test"/> class within a container.
		/// </summary>
		/// <param name="container">The container.</param>
		public Test(IContainer container)
			: base(container)
		{
			Initialize();
		}

		/// <summary>
		/// Makes a relative locator absolute by combining it with the locator root.
		/// </summary>
		private void Initialize()
		{
			// Runs from both constructors, so a relative locator is made absolute from the start.
			if (LocatorManipulator.IsRelativeLocator(Locator))
				Locator = LocatorManipulator.CombineLocators(LocatorManipulator.LocatorRoot, Locator);
		}

		#region implements ITestRuntime

		#region IRunnable

		/// <summary>
		/// Steps to the next step.
		/// </summary>
		void ITestRuntime.Step()
		{
			// Only a PauseProvider supports stepping, and any other pause service makes this a
			// no-op. IsStepping is set before Step is called.
			PauseProvider pauseService = PauseService as PauseProvider;

			if (pauseService != null)
			{
				pauseService.IsStepping = true;
				pauseService.Step();
			}
		}

		#endregion

		#region IBreakable

		/// <summary>
		/// Called when this resource has reached the break point, pause here.
		/// </summary>
		event System.EventHandler ITestRuntime.BreakPointReached
		{
			add { m_breakPointReached += value; }
			remove { m_breakPointReached -= value; }
		}

		/// <summary>
		/// ClearAllBreakpoints removes all breakpoints on the component.
		/// </summary>
		void ITestRuntime.ClearAllBreakpoints()
		{
			this.ClearDrivingDataBreakpoints();
		}

		#endregion

		#region INodeDebuggable

		/// <summary>
		/// The children run nodes supported by this resource
		/// </summary>
		[Obsolete("Use GetExecutionNodes methd"), 
		Browsable(false), 
		PublishAction(PublishActions.DoNotPublish)]
		ExecutionNode[] ITestRuntime.ExecutionNodes { get { return GetExecutionNodes(true, false); } }

		#endregion

		#region IResourceConsumer Members

		/// <summary>
		/// Get Resource
		/// </summary>
		/// <returns></returns>
		ResourceDescriptorCollection ITestRuntime.GetResources()
		{
			return GetResourcesWorker();
		}

		#endregion

		#region Protected methods

		/// <summary>
		/// Clears the driving data breakpoints.
		/// Called after the driving data has finished running.
		/// </summary>
		protected virtual void ClearDrivingDataBreakpoints() { }

		#endregion

		#endregion

		#region Protected Properties


		/// <summary>
		/// The state of the connection system that the Test should initialize the connection system
		/// to on Setup
		/// </summary>
		[Description("The state of the connection system that the Test should initialize the connection system to on Setup"), DefaultValue("")]
		protected string InitialConnectionState
		{
			get { return this.m_initialConnectionState; }
			set { this.m_initialConnectionState = value; }
		}
		string m_initialConnectionState = string.Empty;

		#endregion

		#region Protected and Private methods

		/// <summary>
		/// Override of the transition notification method.
		/// </summary>
		/// <param name="toStateValue">The value of the transition-to state.</param>
		protected override void TransitionTo(int toStateValue, bool allowAsynchronous)
		{
			// RunInfoService must be read before m_progressBarInfoFound, because its getter is
			// what fills in the progress attributes and that flag. With the operands swapped, the
			// first transition would test a flag that is still false.
			if ((toStateValue == (int)TmExecutableState.Running) && (RunInfoService != null) && m_progressBarInfoFound)
			{
				// Categories are registered on entering Running, before OnStateChanged starts any
				// of them. Each key is the locator plus a phase suffix, and Start and Complete use
				// the same keys.
				this.RunInfoService.ProgressBarInfo.BeginAddCategory(this.Locator);

				if (this.m_assembleProgressAttribute != null)
				{
					this.RunInfoService.ProgressBarInfo.AddCategory(this.Locator + ":Assemble", this.m_assembleProgressAttribute.RelativeValue,
					 														this.m_assembleProgressAttribute.UseAutoTimer);
				}

				if (this.m_setupProgressAttribute != null)
				{
					this.RunInfoService.ProgressBarInfo.AddCategory(this.Locator + ":Setup", this.m_setupProgressAttribute.RelativeValue,
																			this.m_setupProgressAttribute.UseAutoTimer);
				}

				if (this.m_runProgressAttribute != null)
				{
					this.RunInfoService.ProgressBarInfo.AddCategory(this.Locator + ":Run", this.m_runProgressAttribute.RelativeValue,
																			this.m_runProgressAttribute.UseAutoTimer);
				}

				if (this.m_cleanupProgressAttribute != null)
				{
					this.RunInfoService.ProgressBarInfo.AddCategory(this.Locator + ":Cleanup", this.m_cleanupProgressAttribute.RelativeValue,
																			this.m_cleanupProgressAttribute.UseAutoTimer);
				}

				this.RunInfoService.ProgressBarInfo.EndAddCategory(this.Locator);
			}


			// When an error interrupts a transitioning state, the category of the interrupted
			// phase is completed, so the bar does not stay on an unfinished phase.
			if (toStateValue == (int)TmExecutableState.Error && this.ErroredState != null && this.ErroredState.IsTransitioningState)
			{
				switch ((TmExecutableState)this.ErroredState.GetEnumValue(typeof(TmExecutableState)))
				{
					case TmExecutableState.Assembling:
						{
							if (this.m_assembleProgressAttribute != null)
								this.RunInfoService.ProgressBarInfo.Complete(this.Locator + ":Assemble");
							break;
						}
					case TmExecutableState.Settingup:
						{
							if (this.m_setupProgressAttribute != null)
								this.RunInfoService.ProgressBarInfo.Complete(this.Locator + ":Setup");
							break;
						}
					case TmExecutableState.Running:
						{
							if (this.m_runProgressAttribute != null)
								this.RunInfoService.ProgressBarInfo.Complete(this.Locator + ":Run");
							break;
						}
					case TmExecutableState.Cleaningup:
						{
							if (this.m_cleanupProgressAttribute != null)
								this.RunInfoService.ProgressBarInfo.Complete(this.Locator + ":Cleanup");
							break;
						}
				}
			}


			// The base transition runs last, so the progress bookkeeping above is done before the
			// state actually changes.
			base.TransitionTo(toStateValue, allowAsynchronous);
		}

		protected override void OnStateChanged(Agilent.TMFramework.ComponentModel.StateMachine.State fromState, Agilent.TMFramework.ComponentModel.StateMachine.State toState)
		{
			// Nothing is tracked until the RunInfoService getter has set this flag. Before that,
			// every state change skips the progress bar.
			if (m_progressBarInfoFound)
			{

				switch ((TmExecutableState)toState.GetEnumValue(typeof(TmExecutableState)))
				{
					case TmExecutableState.Assembling:
						{
							if (this.m_assembleProgressAttribute != null)
								this.RunInfoService.ProgressBarInfo.Start(this.Locator + ":Assemble");
							break;
						}

					case TmExecutableState.Assembled:
						{
							if (this.m_assembleProgressAttribute != null)
								this.RunInfoService.ProgressBarInfo.Complete(this.Locator + ":Assemble");
							break;
						}
					case TmExecutableState.Settingup:
						{
							if (this.m_setupProgressAttribute != null)
								this.RunInfoService.ProgressBarInfo.Start(this.Locator + ":Setup");
							break;
						}
					case TmExecutableState.Setup:
						{
							if (this.m_setupProgressAttribute != null)
								this.RunInfoService.ProgressBarInfo.Complete(this.Locator + ":Setup");
							break;
						}
					case TmExecutableState.Cleaningup:
						{
							if (this.m_cleanupProgressAttribute != null)
								this.RunInfoService.ProgressBarInfo.Start(this.Locator + ":Cleanup");
							break;
						}
					case TmExecutableState.Cleanedup:
						{
							if (this.m_cleanupProgressAttribute != null)
								this.RunInfoService.ProgressBarInfo.Complete(this.Locator + ":Cleanup");
							break;
						}
					case TmExecutableState.Running:
						{
							if (this.m_runProgressAttribute != null)
							{
								// When a single test point is being run, the Run category is
								// neither started here nor completed on Stopped.
								if (string.IsNullOrEmpty(m_testPointId))
									this.RunInfoService.ProgressBarInfo.Start(this.Locator + ":Run");
							}
							break;
						}
					case TmExecutableState.Clearing:
						{
							// Clearing wipes all categories and immediately starts Assemble again.
							if (this.m_runProgressAttribute != null)
								this.RunInfoService.ProgressBarInfo.Clear(ProgressClear.Category);

							if (this.m_assembleProgressAttribute != null)
								this.RunInfoService.ProgressBarInfo.Start(this.Locator + ":Assemble");
							break;
						}
					case TmExecutableState.Stopped:
						{
							// The Run category is completed only when the state reaches Stopped;
							// no other state completes it here.
							if (this.m_runProgressAttribute != null && string.IsNullOrEmpty(m_testPointId))
								this.RunInfoService.ProgressBarInfo.Complete(this.Locator + ":Run");
							break;
						}
				}
			}

			base.OnStateChanged(fromState, toState);
		}

		/// <summary>
		/// Runs the test: counts the run, marks the outcome as incomplete and adds the run properties to the results.
		/// </summary>
		protected override void UserRun()
		{
			// The base runs first; then the run is counted and the outcome reset to Incomplete
			// before the run properties are added.
			base.UserRun();
			m_runCount++;
			SetOutcome(Outcome.Incomplete);

			if (ResultsService != null)
				ResultsService.AddProperties(this, this, new PropertyStateAttribute(PropertyState.Run), new ParametricAttribute(Parametric.Independent));

			// m_testPointId is never null because the setter maps null to empty, so this test
			// means a test point is selected. Automatic cleanup is then turned off.
			if ( this.m_testPointId != string.Empty)
				AutoCleanup = false;
		}

		/// <summary>
		/// Loops the driving data. <see cref="LoopDrivingData(DrivingData,string, bool,int,bool,UserDrivingData)"/>
		/// </summary>
		/// <param name="drivingdata">The drivingdata.</param>
		/// <param name="drivingDataMethod">The drivingdata method.</param>
		/// <returns></returns>
		protected Outcome LoopDrivingData(DrivingData drivingdata, UserDrivingData drivingDataMethod)
		{
			// Uses the table name as the display name, publishes results, uses 100 percent and
			// enables pause-on-fail checks.
			return LoopDrivingData(drivingdata, drivingdata.TableName, true, 100, true, drivingDataMethod);
		}

		/// <summary>
		/// Loops the driving data. <see cref="LoopDrivingData(DrivingData,string, bool,int,bool,UserDrivingData)"/>
		/// </summary>
		/// <param name="drivingdata">The drivingdata.</param>
		/// <param name="publishResults">if set to <c>true</c> [publish results].</param>
		/// <param name="percentage">The percentage.</param>
		/// <param name="drivingDataMethod">The drivingdata method.</param>
		/// <returns></returns>
		protected Outcome LoopDrivingData(DrivingData drivingdata, string drivingdataName, bool publishResults, int percentage, UserDrivingData drivingDataMethod)
		{
			// Same as the full overload, with pause-on-fail checks enabled.
			return LoopDrivingData(drivingdata, drivingdataName, publishResults, percentage, true, drivingDataMethod);
		}

		/// <summary>
		/// Loops the driving data.
		/// </summary>
		/// <param name="drivingdata">The drivingdata.</param>
		/// <param name="drivingdataName">Name of the drivingdata.</param>
		/// <param name="publishResults">if set to <c>true</c> [publish results].</param>
		/// <param name="percentage">The percentage.</param>
		/// <param name="drivingDataMethod">The drivingdata method.</param>
		/// <returns>The outcome for all the drivingdata's rows, accumulated with <see cref="Outcome"/>'s Accumulate method.
		/// </returns>
		protected Outcome LoopDrivingData(DrivingData drivingdata, string drivingdataName, bool publishResults, int percentage, bool checkForPauseOnFail, UserDrivingData drivingDataMethod)
		{
			// Starts at NotRun, so a table with no rows, or with every row filtered out, returns
			// NotRun.
			Outcome thisOutcome = Outcome.NotRun;

			if (publishResults)
			{
				if (ResultsService != null)
				{
					//Add drivingdata properies to components Result publisher
					ResultsService.AddProperties(this, drivingdata, null);

					// The fallback from an empty name to the table name, then to the type name,
					// only happens when a results service exists. Otherwise the progress text uses
					// the name as passed.
					if (drivingdataName == string.Empty)
						drivingdataName = drivingdata.TableName == string.Empty ? drivingdata.GetType().Name : drivingdata.TableName;

					// Indicate that we are now in a driving data loop.
					ResultsService.Open(this, drivingdataName, "TestPointCollection", null);
				}

				// With publishResults true this needs a run info service. The bar is sized from
				// SelectedRowCount, which is taken before the tag and run-policy filters below
				// skip any rows.
				RunInfoService.ProgressBarInfo.SetIncrements(drivingdata.SelectedRowCount, String.Format(GetProgressBarDescriptions(progressBarInitialDrivingDataId), drivingdataName), false, percentage);
			}

			int loopCounter = 0;

			foreach (DrivingData.Row row in drivingdata)
			{
				// Tags are read again for every row. A null or empty tag list lets every row
				// through.
				string[] tags = (string[])GetPolicy("DrivingData.ApplyTag", new string[0]);

				if ( tags == null || tags.Length == 0 || row.MatchesAnyTag(tags))
				{
					// Skip rows whose previous outcome the run policy excludes.
					bool shouldRun;
					// Without a status service every row runs. Otherwise the row's previous
					// status, looked up at the current field path indexed by row name, is tested
					// against the run policy.
					if (TestStatusService == null)
						shouldRun = true;
					else
						shouldRun = this.CheckPolicyToRun(TestStatusService.GetStatus(this, LocatorManipulator.CombineIndex(RunInfoService.CurrentFieldPath, row.Name)));
					if (shouldRun)
					{


						Outcome currentOutcome = Outcome.Incomplete;

						// The status text receives the name, a one-based index, the selected row
						// count and the row name. For example, the third row run out of ten, named
						// R7, shows 3, 10 and R7.
						if (publishResults)
						{
							//The indexer used to locate the appropriate driving data, not the data within.
							//The running numbers start at 0
							RunInfoService.ProgressBarInfo.Status(String.Format(GetProgressBarDescriptions(progressBarDrivingDataLoopId),
																				  new object[]{	drivingdataName, 
																								loopCounter + 1,
																								drivingdata.SelectedRowCount,
																							 	row.Name}));
							if (ResultsService != null)
							{
								//Indicate that we are now in a "Row";
								ResultsService.Open(this, row.Name, "Row", null);
								ResultsService.AddProperties(this, row, null);
							}
						}

						// Check if we should break before running this row.
						PauseService.BreakCheck(this, row.Breakpoint);
						PauseService.Check(this);

						int retryCount = this.Policies.RetryCount;
						// A negative policy value becomes 0, which still gives exactly one
						// attempt; for example, -2 yields a single call and no retries.
						retryCount = Math.Max(retryCount, 0);	// Ensure retry count to be positive.

						// Run the test, taking retries into consideration.
						bool shouldRetry = true; //If we should retry because the row failed:
						bool shouldAbortComponent = false;
						// Attempts run from 0 through retryCount inclusive, so a retry count of 3
						// allows up to 4 calls of the row method. The loop ends as soon as
						// shouldRetry turns false.
						for (int retry = 0; shouldRetry && retry <= retryCount; retry++)
						{
							// Reset test status before retry.
							currentOutcome = Outcome.Incomplete;
							if (publishResults)
							{
								if (TestStatusService != null)
									TestStatusService.SetStatus(this, "", currentOutcome);
							}

							// Run the test, using a try-catch block to handle errors and aborts specially for retries.
							try
							{
								// Only the outcome of the last attempt survives. Earlier attempts
								// are overwritten here and never reach the accumulated outcome.
								currentOutcome = drivingDataMethod(row, loopCounter);
							}
							catch (AbortedException)
							{
								if (publishResults && TestStatusService != null)
									TestStatusService.SetStatus(this, "", Outcome.Abort);

								throw;
							}
							catch (StoppedException)
							{
								if (publishResults && TestStatusService != null)
									TestStatusService.SetStatus(this, "", Outcome.Abort);
								throw;
							}
							catch (Exception e)
							{
								currentOutcome = Outcome.Error;

								// Evaluate the option to handle exception via the retry policy.
								if ((TestStatusService != null) && checkForPauseOnFail)
									shouldRetry = TestStatusService.CheckOnError(this, e, true);
								else
									shouldRetry = false;

								if (!shouldRetry)
									throw;
							}


							// If we're publishing, set the outcome of the component.
							if (publishResults)
								SetOutcome(currentOutcome);

							// Check if we should break/pause after running this row.
							if ((this.CheckPolicyToPause(currentOutcome)) && (TestStatusService != null))
							{
								if (checkForPauseOnFail)
								{
									shouldRetry = TestStatusService.CheckOnFail(this, GetPauseOnFailDescription(row, loopCounter), true);
									// When the local-action policy is true, the PauseOnFailAction
									// property overrides whatever CheckOnFail returned.
									if (((Boolean)GetPolicy("PauseOnFail.LocalAction", false)) == true)
									{
										switch (this.PauseOnFailAction)
										{
											case PauseOnFailActions.Continue:
												shouldRetry = false;
												break;
											case PauseOnFailActions.Retry:
												shouldRetry = true;
												break;
											case PauseOnFailActions.Abort:
												// This throw is outside the try block, so it is not
												// turned into an Error outcome and ends the loop
												// like any other abort.
												throw new AbortedException();
											case PauseOnFailActions.AbortComponent:
												// The current row still accumulates, publishes and
												// steps the progress bar. The break after the pause
												// check then skips all remaining rows.
												shouldAbortComponent = true;
												shouldRetry = false;
												break;
											default:
												break;
										}
									}
								}
								else
									shouldRetry = false;
							}
							else
							{
								shouldRetry = false;
							}
						}

						// Accumulate the outcome
						thisOutcome = thisOutcome.Accumulate(currentOutcome);

						if (publishResults)
						{
							//Publish data
							if (ResultsService != null)
								ResultsService.Publish(this);

							this.RunInfoService.ProgressBarInfo.Step();
						}

						// Counts only rows that passed the tag and run-policy filters, so it is
						// the zero-based index among rows actually run, not the row's position in
						// the table.
						loopCounter++;

						// A second pause point after the row is published, so a pause takes effect
						// between rows.
						this.PauseService.Check(this);

						if (shouldAbortComponent)
						{
							break;
						}
					}
				}
			}

			//By default, this method will publish
			if (publishResults && ResultsService != null)
				ResultsService.Publish(this);

			return thisOutcome;
		}

		/// <summary>
		/// This function computes the outcome of its children limits
		/// The default Policy Implementation is to count all of its children limits. 
		/// </summary>
		protected virtual Outcome ComputeOutcome()
		{
			// Only Limit children count; other components are ignored. With no limits the result
			// is Complete rather than Incomplete.
			Outcome accumulatedOutcome = Outcome.Incomplete;
			int count = 0;

			foreach (IComponent c in this.Components.Components)
			{
				Limit child = c as Limit;

				if (child != null)
				{
					Outcome childOutcome = child.Outcome;
					accumulatedOutcome = accumulatedOutcome.Accumulate(childOutcome);

					count++;
				}
			}
			if (count == 0)
			{
				accumulatedOutcome = Outcome.Complete;
			}
			return accumulatedOutcome;
		}

		/// <summary>
		/// Computes the outcome.
		/// </summary>
		/// <param name="limitCheckers">The limit checkers.</param>
		/// <returns></returns>
		protected virtual Outcome ComputeOutcome(Limit[] limitCheckers)
		{
			// An empty array gives Complete. The array itself must not be null, because the
			// foreach would throw.
			Outcome accumulatedOutcome = Outcome.Incomplete;
			int count = 0;

			foreach (Limit child in limitCheckers)
			{
				Outcome childOutcome = child.Outcome;
				accumulatedOutcome = accumulatedOutcome.Accumulate(childOutcome);

				count++;
			}

			if (count == 0)
			{
				accumulatedOutcome = Outcome.Complete;
			}
			return accumulatedOutcome;
		}

		/// <summary>
		/// This function returns the string the progress bar should display to represent the progress of the loop
		/// </summary>
		/// <remarks>
		/// This function searches the test's own resources for a string with the resourceStringId.
		/// If the string could not be found, the Test.Properties.Resources string which should always exist.
		/// 
		/// If the Test.Properties.Resources table does not have the string, the resourceStringId given is used
		/// as the string format and returned such that at least some debugging information is given. 
		/// </remarks>
		private string GetProgressBarDescriptions(string resourceStringId)
		{
			// Lookup order is the resources of the concrete type, then this assembly's
			// Properties.Resources, then the id itself, so a missing string still shows something.
			ResourceManager template = new ResourceManager(this.GetType());
			string returnString = null;


			try
			{
				if (template == null)
				{
					template = new ResourceManager(this.GetType().Namespace + ".Resources", this.GetType().Module.Assembly);
				}

				if (template != null)
				{
					try
					{
						returnString = template.GetString(resourceStringId);
					}
					catch (MissingManifestResourceException)
					{
						returnString = null;
					}
				}

				if (String.IsNullOrEmpty(returnString))
				{
					returnString = Properties.Resources.ResourceManager.GetString(resourceStringId);
				}

				if (String.IsNullOrEmpty(returnString))
				{
					return String.Format(resourceStringId);
				}
			}
			catch { }

			// Any exception during the lookup is swallowed, and whatever was found so far is
			// returned, which may be null.
			return returnString;
		}

		/// <summary>
		/// Gets the description on why PauseOnFail has paused.
		/// </summary>
		/// <remarks>
		/// The default implementation does nothing, so derived classes should override this to display a more meaningful
		/// description of why PauseOnFail has paused for a particular driving data row.
		/// </remarks>
		/// <param name="row">The row.</param>
		/// <param name="count">The count.</param>
		/// <returns>A description why PauseOnFail has paused.</returns>
		protected internal virtual string GetPauseOnFailDescription(DrivingData.Row row, int count)
		{
			return string.Empty;
		}

		/// <summary>
		/// Called when a breakpoint has been reached.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		protected override void m_pauseProvider_BreakPointReached(object sender, EventArgs e)
		{
			// The base handler runs before subscribers of BreakPointReached, and subscribers
			// receive the original sender.
			base.m_pauseProvider_BreakPointReached(sender, e);

			if (m_breakPointReached != null)
				m_breakPointReached(sender, e);
		}
		#endregion

		#region Utility

		/// <summary>
		/// Gets the children run nodes supported by this resource.
		/// </summary>
		/// <param name="evaluateEnabled">Toggle to reevaluate the driving data to determine which execution nodes are enabled and which are not.</param>
		/// <param name="refresh">Toggle to re-initialize the driving data such that it will look at the data file for updates, causing the execution nodes to be recalculated.</param>
		/// <returns>The execution nodes supported by this resource.</returns>
		ExecutionNode[] ITestRuntime.GetExecutionNodes(bool evaluateEnabled, bool refresh)
		{
			return this.GetExecutionNodes(evaluateEnabled, refresh);
		}

		/// <summary>
		/// Worker method for TmCore.GetExecutionNodes.
		/// </summary>
		/// <remarks>Used to allow test to override execution node generation</remarks>
		/// <param name="evaluateEnabled">Toggle to reevaluate the driving data to determine which execution nodes are enabled and which are not.</param>
		/// <param name="refresh">Toggle to re-initialize the driving data such that it will look at the data file for updates, causing the execution nodes to be recalculated.</param>
		/// <returns>The execution nodes supported by this resource.</returns>
		protected virtual ExecutionNode[] GetExecutionNodes(bool evaluateEnabled, bool refresh)
		{
			// Nodes are cached, and only refresh forces a rebuild. The interface's ExecutionNodes
			// property never refreshes.
			if (!refresh && m_executionNodes != null)
				return m_executionNodes;

			m_executionNodes = null;

			ArrayList descriptors = new ArrayList();

			PropertyDescriptorCollection nodes = ((ITmRuntime)this).GetProperties();

			foreach (PropertyDescriptor pd in nodes)
			{
				// IsSubclassOf is false for a property typed exactly as DrivingData, so only
				// derived driving data types are scanned.
				if (pd.PropertyType.IsSubclassOf(typeof(DrivingData)))
				{
					DrivingData dg = pd.GetValue(this) as DrivingData;

					if (dg != null)
					{
						string tableName = dg.TableName;
						if (tableName == string.Empty)
							tableName = dg.GetType().Name;

						string dgLocator = LocatorManipulator.CombineLocators(this.Locator, tableName);

						foreach (DrivingData.Row row in dg.AllRows)
						{
							string[] tags = (string[])GetPolicy("DrivingData.ApplyTag", new string[0]);

							if ( tags == null || tags.Length == 0 || row.MatchesAnyTag(tags))
							{
								// Each node's locator is the test locator combined with the table
								// name and indexed by row name. The tag filter matches the one in
								// LoopDrivingData, so nodes and looped rows agree.
								ExecutionNode node = new ExecutionNode(this, row.Name, row.Name, row, LocatorManipulator.CombineIndex(dgLocator, row.Name));
								descriptors.Add(node);
							}
						}
					}
				}
			}

			{
				// Driving data declared as a resource is read from the field of the same name. An
				// empty field is filled from the data service and written back, so later calls and
				// the run use that instance; if the service also returns null, the resource is
				// skipped.
				ResourceDescriptorCollection resources = ResourceAnalyzer.GetResources(this.Locator, this.GetType());
				foreach(ResourceDescriptor resource in resources)
				{
					if(resource.ResourceKind == ResourceKind.DrivingData)
					{
						FieldInfo fieldInfo = this.GetType().GetField(resource.LocalName, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public);
						if(fieldInfo != null)
						{
							DrivingData dg = fieldInfo.GetValue(this) as DrivingData;
							if(dg == null)
							{
								dg = (DrivingData)this.TmDataService.GetData(this, resource.AcquisitionName, resource.Type, false);
								if(dg == null)
									continue;
								fieldInfo.SetValue(this, dg);
							}
							string tableName = dg.TableName;
							if(tableName == string.Empty)
								tableName = dg.GetType().Name;

							string dgLocator = LocatorManipulator.CombineLocators(this.Locator, tableName);

							foreach(DrivingData.Row row in dg.AllRows)
							{
								string[] tags = (string[])GetPolicy("DrivingData.ApplyTag", new string[0]);

								if(tags == null || tags.Length == 0 || row.MatchesAnyTag(tags))
								{
									ExecutionNode node = new ExecutionNode(this, row.Name, row.Name, row, LocatorManipulator.CombineIndex(dgLocator, row.Name));
									descriptors.Add(node);
								}
							}
						}
					}
				}

				// When no rows were found, ToArray yields an empty array, and that empty array is
				// cached too.
				m_executionNodes = (ExecutionNode[])descriptors.ToArray(typeof(ExecutionNode));
				if(m_executionNodes != null)
					return m_executionNodes;

				return new ExecutionNode[0];
			}
		}

		/// <summary>
		/// Worker method for TmCore.GetResources.
		/// </summary>
		/// <remarks>Used to allow test to override resource generation.</remarks>
		/// <returns>Returns the resources consumed by the driving data</returns>
		protected virtual ResourceDescriptorCollection GetResourcesWorker()
		{
			// Resources are analyzed once per instance and never refreshed.
			if(m_resourceCollection == null)
			{
				m_resourceCollection = ResourceAnalyzer.GetResources(this);
			}
			return m_resourceCollection;
		}

		private ExecutionNode[] m_executionNodes;
		private ResourceDescriptorCollection m_resourceCollection;

		#endregion

		#region overrides of the framework methods

		/// <summary>
		/// Clears the outcome.
		/// </summary>
		public override void ClearOutcome()
		{
			// Skipped while heading to Stopped, so a stopped run keeps its outcome.
			if (this.DestinationStateValue == (Int32)TmExecutableState.Stopped)
				return;

			base.ClearOutcome();
		}

		/// <summary>
		/// Obtains the resources.
		/// </summary>
		protected override void ObtainResources()
		{
			// The ConnectionService getter performs a pause check on each access, so this
			// condition and the call below are both pause points. The connection system is
			// initialized before the base obtains resources.
			if ( ConnectionService != null)
			{
				ConnectionService.Initialize(this, this.InitialConnectionState);
			}
			base.ObtainResources();
		}

		#endregion

		#region Accumulate outcome method

		/// <summary>
		/// Accumulates the outcome.
		/// </summary>
		/// <param name="outcome">The first outcome.</param>
		[Obsolete("Use this.Outcome.Accumulate instead.")]
		protected void AccumulateOutcome(Outcome outcome)
		{
			this.Outcome.Accumulate(outcome);
		}

		/// <summary>
		/// Please use Outcome.AccumulateOutcome instead.
		/// </summary>
		/// <param name="outcome1"></param>
		/// <param name="outcome2"></param>
		/// <returns></returns>
		[Obsolete("Use Outcome.AccumulateOutcome instead.")]
		protected Outcome AccumulateOutcome(Outcome outcome1, Outcome outcome2)
		{
			return Outcome.Accumulate(outcome1, outcome2);
		}

		/// <summary>
		/// Gets the accumulated outcome of this test.
		/// </summary>
		/// <returns>The outcome.</returns>
		protected Outcome GetAccumulatedOutcome()
		{
			return Outcome;
		}

		#endregion

		#region Policy methods

		/// <summary>
		/// Determines whether the specified outcome meets run policy.
		/// </summary>
		/// <param name="outcome">The outcome.</param>
		/// <returns>
		/// 	<c>true</c> if [is to run specified outcome] [the specified outcome]; otherwise, <c>false</c>.
		/// </returns>
		private bool CheckPolicyToRun(Outcome outcome)
		{
			// Ordinal 9, which the pause check maps to PauseOnAbort, has no run policy. Like any
			// unknown ordinal it falls to the default, so such rows always run.
			switch (Outcome.GetCompatibilityOrdinal(outcome.PrimaryOutcome, outcome.SecondaryOutcome))
			{
				case 3: return Policies.RunOnPass;
				case 7: return Policies.RunOnFail;
				case 10: return Policies.RunOnInvalid;
				case 4: return Policies.RunOnProbablyPass;
				case 6: return Policies.RunOnProbablyFail;
				case 5: return Policies.RunOnIndeterminate;
				case 1: return Policies.RunOnIncomplete;
				case 0: return Policies.RunOnNotRun;
				case 2: return Policies.RunOnDone;
				case 8: return Policies.RunOnError;
				default:
					return true;
			}
		}

		/// <summary>
		/// Determines whether the specified outcome meets pause policy.
		/// </summary>
		/// <param name="outcome">The outcome.</param>
		/// <returns>
		/// 	<c>true</c> if [is to pause specified outcome] [the specified outcome]; otherwise, <c>false</c>.
		/// </returns>
		protected bool CheckPolicyToPause(Outcome outcome)
		{
			// The judgment name comes from the CurrentJudgement condition and defaults to Overall.
			// A supplemental outcome of that name replaces the overall outcome for the pause
			// decision. The test environment service is used directly, so it must be available
			// here.
			String judgmentName = (String)GetService<ITestEnvironmentService>().Conditions.GetCondition("CurrentJudgement", "Overall");
			Outcome policyOutcome = outcome.SupplementalOutcomes.ContainsKey(judgmentName) ? outcome.SupplementalOutcomes[judgmentName] : outcome;

			switch (Outcome.GetCompatibilityOrdinal(policyOutcome.PrimaryOutcome, policyOutcome.SecondaryOutcome))
			{
				case 6: return Policies.PauseOnProbablyFail;
				case 4: return Policies.PauseOnProbablyPass;
				case 7: return Policies.PauseOnFail;
				case 10: return Policies.PauseOnInvalid;
				case 5: return Policies.PauseOnIndeterminate;
				case 1: return Policies.PauseOnIncomplete;
				case 0: return Policies.PauseOnNotRun;
				case 9: return Policies.PauseOnAbort;
				case 8: return Policies.PauseOnError;
				// Ordinals with no pause policy, such as 3 and 2, which the run check maps to Pass
				// and Done, never pause.
				default:
					return false;
			}
		}

		/// <summary>
		/// Gets all polices for a given serviceprovider. Polices are used by the ExecutableComponents
		/// and DrivingCollectors.
		/// </summary>
		/// <param name="sp">The sp.</param>
		/// <returns>A collection of the Policies</returns>
		public static PropertyDescriptorCollection GetAllPolicies(IServiceProvider sp)
		{
			return PolicyData.GetAllPolicies(new PolicyData(sp));
		}

		/// <summary>
		/// This class provides other classes to access Policy Data.
		/// </summary>
		public class PolicyData : Agilent.TMDeveloper.ComponentModel.Utility.PolicyData
		{
			/// <summary>
			/// Initializes a new instance of the <see cref="PolicyData"/> class.
			/// </summary>
			/// <param name="owner">The owner.</param>
			public PolicyData(object owner)
				: base(owner)
			{
			}

			/// <summary>
			/// Gets the retry count.
			/// </summary>
			[Description("Sets the retry count for the maximum number of test failure retries."), DefaultValue(3)]
			public int RetryCount
			{
				// The stored policy must be a boxed int, since the unboxing cast throws for any
				// other type.
				get { return (int)GetPolicy("RetryCount"); }
			}

			/// <summary>
			/// Gets a value indicating whether [pause in fail].
			/// </summary>
			[Description("Determines whether to pause before continuing to run the next item if the outcome of the current item outcome was Fail."), DefaultValue(true)]
			public bool PauseOnFail
			{
				get { return (bool)GetPolicy("PauseOnFail"); }
			}

			/// <summary>
			/// Gets a value indicating whether [pause on invalid].
			/// </summary>
			[Description("Determines whether to pause before continuing to run the next item if the outcome of the current item outcome was Fail."), DefaultValue(true)]
			public bool PauseOnInvalid
			{
				get { return (bool)GetPolicy("PauseOnInvalid"); }
			}

			/// <summary>
			/// Gets a value indicating whether [pause in probably pass].
			/// </summary>
			[Description("Determines whether to pause before continuing to run the next item if the outcome of the current item outcome was PorbablyPass."), DefaultValue(false)]
			public bool PauseOnProbablyPass
			{
				get { return (bool)GetPolicy("PauseOnProbablyPass"); }
			}

			/// <summary>
			/// Gets a value indicating whether this instance is pause in probably fail.
			/// </summary>
			/// <value>
			/// 	<c>true</c> if this instance is pause in probably fail; otherwise, <c>false</c>.
			/// </value>
			[Description("Determines whether to pause before continuing to run the next item if the outcome of the current item outcome was PorbablyFail."), DefaultValue(true)]
			public bool PauseOnProbablyFail
			{
				get { return (bool)GetPolicy("PauseOnProbablyFail"); }
			}

			/// <summary>
			/// Gets a value indicating whether [pause in indeterminate].
			/// </summary>
			[Description("Determines whether to pause before continuing to run the next item if the outcome of the current item outcome was Indeterminate."), DefaultValue(true)]
			public bool PauseOnIndeterminate
			{
				get { return (bool)GetPolicy("PauseOnIndeterminate"); }
			}

			/// <summary>
			/// Gets a value indicating whether [pause in incomplete].
			/// </summary>
			[Description("Determines whether to pause before continuing to run the next item if the outcome of the current item outcome was Incomplete."), DefaultValue(false)]
			public bool PauseOnIncomplete
			{
				get { return (bool)GetPolicy("PauseOnIncomplete"); }
			}

			/// <summary>
			/// Gets a value indicating whether [pause in not run].
			/// </summary>
			[Description("Determines whether to pause before continuing to run the next item if the outcome of the current item outcome was NotRun."), DefaultValue(false)]
			public bool PauseOnNotRun
			{
				get { return (bool)GetPolicy("PauseOnNotRun"); }
			}

			/// <summary>
			/// Gets a value indicating whether [pause on abort].
			/// </summary>
			[Description("Determines whether to pause before continuing to run the next item if the outcome of the current item outcome was Abort."), DefaultValue(false)]
			public bool PauseOnAbort
			{
				get { return (bool)GetPolicy("PauseOnAbort"); }
			}

			/// <summary>
			/// Gets a value indicating whether [pause on error].
			/// </summary>
			[Description("Determines whether to pause before continuing to run the next item if the outcome of the current item outcome was Error."), DefaultValue(true)]
			public bool PauseOnError
			{
				get { return (bool)GetPolicy("PauseOnError"); }
			}

			/// <summary>
			/// Gets a value indicating whether [run in pass].
			/// </summary>
			[Description("Determines whether to run the current item if the outcome of the current item's previous run outcome was Pass."), DefaultValue(true)]
			public bool RunOnPass
			{
				get { return (bool)GetPolicy("RunOnPass"); }
			}

			/// <summary>
			/// Gets a value indicating whether [run in fail].
			/// </summary>
			[Description("Determines whether to run the current item if the outcome of the current item's previous run outcome was Fail."), DefaultValue(true)]
			public bool RunOnFail
			{
				get { return (bool)GetPolicy("RunOnFail"); }
			}

			/// <summary>
			/// Gets a value indicating whether [run on invalid].
			/// </summary>
			[Description("Determines whether to run the current item if the outcome of the current item's previous run outcome was Fail."), DefaultValue(true)]
			public bool RunOnInvalid
			{
				get { return (bool)GetPolicy("RunOnInvalid"); }
			}

			/// <summary>
			/// Gets a value indicating whether [run in probably pass].
			/// </summary>
			[Description("Determines whether to run the current item if the outcome of the current item's previous run outcome was ProbablyPass."), DefaultValue(true)]
			public bool RunOnProbablyPass
			{
				get { return (bool)GetPolicy("RunOnProbablyPass"); }
			}

			/// <summary>
			/// Gets a value indicating whether this instance is run in probably fail.
			/// </summary>
			/// <value>
			/// 	<c>true</c> if this instance is pause in probably fail; otherwise, <c>false</c>.
			/// </value>
			[Description("Determines whether to run the current item if the outcome of the current item's previous run outcome was ProbablyFail."), DefaultValue(true)]
			public bool RunOnProbablyFail
			{
				get { return (bool)GetPolicy("RunOnProbablyFail"); }
			}
			/// <summary>
			/// Gets a value indicating whether [run in indeterminate].
			/// </summary>
			[Description("Determines whether to run the current item if the outcome of the current item's previous run outcome was Indeterminate."), DefaultValue(true)]
			public bool RunOnIndeterminate
			{
				get { return (bool)GetPolicy("RunOnIndeterminate"); }
			}

			/// <summary>
			/// Gets a value indicating whether [run in incomplete].
			/// </summary>
			[Description("Determines whether to run the current item if the outcome of the current item's previous run outcome was Incomplete."), DefaultValue(true)]
			public bool RunOnIncomplete
			{
				get { return (bool)GetPolicy("RunOnIncomplete"); }
			}
			/// <summary>
			/// Gets a value indicating whether [run in not run].
			/// </summary>
			[Description("Determines whether to run the current item if the outcome of the current item's previous run outcome was NotRun."), DefaultValue(true)]
			public bool RunOnNotRun
			{
				get { return (bool)GetPolicy("RunOnNotRun"); }
			}

			/// <summary>
			/// Gets a value indicating whether [run on done].
			/// </summary>
			[Description("Determines whether to run the current item if the outcome of the current item's previous run outcome was Done."), DefaultValue(true)]
			public bool RunOnDone
			{
				get { return (bool)GetPolicy("RunOnDone"); }
			}

			/// <summary>
			/// Gets a value indicating whether [run on error].
			/// </summary>
			[Description("Determines whether to run the current item if the outcome of the current item's previous run outcome was Error."), DefaultValue(true)]
			public bool RunOnError
			{
				get { return (bool)GetPolicy("RunOnError"); }
			}

			/// <summary>
			/// Gets a value indicating whether [throw on invalid transition].
			/// </summary>
			[Description("Determines whether an Invalid StateTransition should throw an exception or not."), DefaultValue(true)]
			public bool ThrowOnInvalidTransition
			{
				get { return (bool)GetPolicy("ThrowOnInvalidTransition"); }
			}

			/// <summary>
			/// Gets a value indicating whether [pause with child].
			/// </summary>
			[Description("Determines whether the Sequence should pause if any one of its children pauses."), DefaultValue(true)]
			public bool PauseWithChild
			{
				get { return (bool)GetPolicy("PauseWithChild"); }
			}

			/// <summary>
			/// Gets a value indicating whether [stop with child].
			/// </summary>
			[Description("Determines whether the Sequence should stop if any one of its children stops."), DefaultValue(true)]
			public bool StopWithChild
			{
				get { return (bool)GetPolicy("StopWithChild"); }
			}

			/// <summary>
			/// Gets a value indicating whether [abort with child].
			/// </summary>
			[Description("Determines whether the Sequence should abort if any one of its children aborts."), DefaultValue(true)]
			public bool AbortWithChild
			{
				get { return (bool)GetPolicy("AbortWithChild"); }
			}

		  [DefaultValue(true)]
		  [Description("")]
		  public bool TransitionToErrorStateOnException
		  {
			 get { return (bool)GetPolicy( "TransitionToErrorStateOnException" ); }
		  }

		}

		/// <summary>
		/// Returns a Policy Data class which provides information about Polices.
		/// </summary>
		/// <remarks>This function is used internally</remarks>
		/// <returns></returns>
		protected virtual Utility.PolicyData CreatePolicies()
		{
			return new PolicyData(this);
		}

		/// <summary>
		/// Gets the policies.
		/// </summary>
		protected PolicyData Policies
		{
			get
			{
				// Created lazily on first use and kept for the lifetime of the instance.
				if (this.m_Policies == null)
				{
					this.m_Policies = CreatePolicies();
				}

				// An override of CreatePolicies must return a Test.PolicyData or a subclass; any
				// other Utility.PolicyData makes this property null.
				return this.m_Policies as PolicyData;
			}
		}

		/// <summary>
		/// The options for exiting a test method loop when a test step fails.
		/// </summary>
		public PauseOnFailActions PauseOnFailAction
		{
			get { return m_pauseOnFailAction; }
			set { m_pauseOnFailAction = value; }
		}

		private IComponentService m_componentService;
		private IAssetDescriptorService m_assetDescriptorService;
		private ICalibrationDataService m_calibrationDataService;
		private IConnectionService m_connectionService;
		private IDriverSessionService m_DriverSessionService;
		private IRunInfoService m_RunInfoService;

		/// <summary>
		/// Gets the run info service.
		/// </summary>
		/// <value>The run info service.</value>
		[RuntimeBrowsable(false), PublishAction(PublishActions.DoNotPublish)]
		protected override IRunInfoService RunInfoService
		{
			get
			{
				// Results are cached only once the base service is non-null. While it returns
				// null, the lookup and the reflection below repeat on every access.
				if (m_RunInfoService == null)
				{
					m_RunInfoService = base.RunInfoService;

					//get the 4 methods and check if they are null
					MethodInfo assembleMethodInfo = this.GetType().GetMethod("UserAssemble", BindingFlags.NonPublic | BindingFlags.Instance);
					MethodInfo setupMethodInfo = this.GetType().GetMethod("UserSetup", BindingFlags.NonPublic | BindingFlags.Instance);
					MethodInfo runMethodInfo = this.GetType().GetMethod("UserRun", BindingFlags.NonPublic | BindingFlags.Instance);
					MethodInfo cleanupMethodInfo = this.GetType().GetMethod("UserCleanup", BindingFlags.NonPublic | BindingFlags.Instance);

					//If all the methods are null, we get out 
					if ((assembleMethodInfo == null) && (setupMethodInfo == null) && (runMethodInfo == null) && (cleanupMethodInfo == null))
					{
						m_progressBarInfoFound = false;
						return m_RunInfoService;
					}

					// Progress tracking is enabled only when at least one of UserAssemble,
					// UserSetup, UserRun or UserCleanup carries a ProgressBarAttribute. Each is
					// looked up as a non-public instance method on the runtime type.
					m_assembleProgressAttribute = (assembleMethodInfo != null) ? Attribute.GetCustomAttribute(assembleMethodInfo, typeof(ProgressBarAttribute)) as ProgressBarAttribute : null;
					m_setupProgressAttribute = (setupMethodInfo != null) ? Attribute.GetCustomAttribute(setupMethodInfo, typeof(ProgressBarAttribute)) as ProgressBarAttribute : null;
					m_runProgressAttribute = (runMethodInfo != null) ? Attribute.GetCustomAttribute(runMethodInfo, typeof(ProgressBarAttribute)) as ProgressBarAttribute : null;
					m_cleanupProgressAttribute = (cleanupMethodInfo != null) ? Attribute.GetCustomAttribute(cleanupMethodInfo, typeof(ProgressBarAttribute)) as ProgressBarAttribute : null;

					//if all the attributes are null, we get out
					if ((m_assembleProgressAttribute == null) && (m_setupProgressAttribute == null) && (m_runProgressAttribute == null) && (m_cleanupProgressAttribute == null))
					{
						m_progressBarInfoFound = false;
						return m_RunInfoService;
					}

					m_progressBarInfoFound = true;
				}

				return m_RunInfoService;
			}
		}

		/// <summary>
		/// Gets the DriverSessionService.
		/// </summary>
		[RuntimeBrowsable(false)]
		[Obsolete("DriverSessionService has replaced this property.")]
		[PublishAction(PublishActions.DoNotPublish)]
		protected IDriverSessionService EquipmentService
		{
			get
			{
				if (m_DriverSessionService == null)
				{
					// Shares the cached field with DriverSessionService, so both properties return
					// the same instance.
					m_DriverSessionService = (IDriverSessionService)GetService(typeof(IDriverSessionService));
				}

				return m_DriverSessionService;
			}
		}	  

		/// <summary>
		/// Gets the DriverSessionService.
		/// </summary>
		[RuntimeBrowsable(false), PublishAction(PublishActions.DoNotPublish)]
		protected IDriverSessionService DriverSessionService
		{
			get
			{
				if (m_DriverSessionService == null)
				{
					m_DriverSessionService = (IDriverSessionService)GetService(typeof(IDriverSessionService));
				}

				return m_DriverSessionService;
			}
		}

		/// <summary>
		/// Gets the connection service.
		/// </summary>
		[RuntimeBrowsable(false), PublishAction(PublishActions.DoNotPublish)]
		protected IConnectionService ConnectionService
		{
			get
			{
				// Every access is a pause point, even when the service is already cached.
				PauseService.Check(this);

				if (m_connectionService == null)
				{
					m_connectionService = (IConnectionService)GetService(typeof(IConnectionService));
				}

				return m_connectionService;
			}
		}

		/// <summary>
		/// Gets the calibration data service.
		/// </summary>
		[RuntimeBrowsable(false), PublishAction(PublishActions.DoNotPublish)]
		protected ICalibrationDataService CalibrationDataService
		{
			get
			{
				if (m_calibrationDataService == null)
				{
					m_calibrationDataService = (ICalibrationDataService)GetService(typeof(ICalibrationDataService));
				}

				return m_calibrationDataService;
			}
		}

		/// <summary>
		/// Help get UnitUnderTest AssetDescriptor. Shortcut for: <code>(base.GetService(typeof(ITestEnviromentService)) as ITestEnvironmentService).UnitUnderTest</code>.
		/// </summary>
		[RuntimeBrowsable(false), PublishAction(PublishActions.DoNotPublish)]
		protected AssetDescriptor UUT
		{
			get
			{
				ITestEnvironmentService tes = this.GetService(typeof(ITestEnvironmentService)) as ITestEnvironmentService;


				if(tes != null)
				{
					// A UUTDescriptor is returned as is. Otherwise the unit under test is returned
					// only if it is an AssetDescriptor, else null; the result is also null without
					// a test environment service.
					UUTDescriptor uutDescriptor = tes.UnitUnderTest as UUTDescriptor;

					if(uutDescriptor == null)
					{
						return tes.UnitUnderTest as AssetDescriptor;
					}

					return uutDescriptor;
				}

				return null;
			}
		}

		/// <summary>
		/// Gets the asset descriptor service.
		/// </summary>
		[RuntimeBrowsable(false), PublishAction(PublishActions.DoNotPublish)]
		protected IAssetDescriptorService AssetDescriptorService
		{
			get
			{
				if (m_assetDescriptorService == null)
				{
					m_assetDescriptorService = (IAssetDescriptorService)GetService(typeof(IAssetDescriptorService));
				}

				return m_assetDescriptorService;
			}
		}



		/// <summary>
		/// Gets the component service.
		/// </summary>
		[RuntimeBrowsable(false), PublishAction(PublishActions.DoNotPublish)]
		protected IComponentService ComponentService
		{
			get
			{
				if (m_componentService == null)
				{
					m_componentService = (IComponentService)GetService(typeof(IComponentService));
				}

				return m_componentService;
			}
		}

		/// <summary>
		/// Initializes the child components and adds the custom resource redirections.
		/// </summary>
		protected override void InitializeChildComponents()
		{
			base.InitializeChildComponents();
			this.AddCustomRedirections();
		}

		/// <summary>
		/// Tests may be redirected to different targets that are determined by the test's redirection attributes and
		/// the station entity. Each redirection applies when it names no entity or the current station's entity.
		/// </summary>
		private void AddCustomRedirections()	 //setupses the custom redirections for the test.
		{
			// The true flag includes redirection attributes inherited from base classes.
			Attribute[] customRedirections = Attribute.GetCustomAttributes(this.GetType(), typeof(ResourceRedirectionAttribute), true);
			try
			{
				string stationEntity = ConfigurationDataService.GetData(this, "Station.Entity", typeof(string)) as string;

				foreach (Attribute customRedirection in customRedirections)
				{
					ResourceRedirectionAttribute resourceRedirectionAttribute = (ResourceRedirectionAttribute)customRedirection;

					// Attributes whose redirector type is not a CustomResourceRedirection are
					// ignored here.
					if (typeof(CustomResourceRedirection).IsAssignableFrom(resourceRedirectionAttribute.ResourceRedirectorType))
					{
						// string.Compare orders null before the empty string, so this holds for a
						// null or empty Entity. Such a redirection applies to every station.
						if (string.Compare(resourceRedirectionAttribute.Entity, string.Empty) <= 0 || resourceRedirectionAttribute.Entity.Equals(stationEntity))
						{
							ResourceNameService.Add(this, this, resourceRedirectionAttribute.ResourceRedirectorType, resourceRedirectionAttribute.Target);
						}
					}
				}
			}
			catch (Exception e)
			{
				if (TmTraceSwitch.TestSwitch.TraceError)
					Trace.Write(new TmTraceEntry(this, TmTraceSwitch.TestSwitch, TmTraceLevel.Error, e));

				// Failures are traced and rethrown; in design mode they are only traced.
				if (!this.DesignMode)
					throw;
			}
		}

		private string m_testPointId = string.Empty;
		/// <summary>
		/// Gets or sets the test point id to run.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string TestPointId
		{
			get { return m_testPointId; }
			// Null is stored as empty, so other code can compare this value against string.Empty.
			set { m_testPointId = value ?? string.Empty; }
		}

		/// <summary>
		/// Gets the number of times the <see cref="Test"/> has been run.
		/// </summary>
		protected int RunCount
		{
			get
			{
				return m_runCount;
			}
		}

		private PropertyDescriptor m_indexDescriptor = null;
		/// <summary>
		/// Gets the test point id.
		/// </summary>
		/// <returns>The test point id.</returns>
		protected virtual string GetTestPointId()
		{
			// The descriptor is cached after the first lookup. A missing TestPointId property
			// raises a TestException.
			if (this.m_indexDescriptor == null)
			{
				this.m_indexDescriptor = TypeDescriptor.GetProperties(this)["TestPointId"];
			}

			if (this.m_indexDescriptor == null)
			{
				throw new TestException(string.Format("Could not find index property on component {0}.", this.GetType()));
			}

			return this.m_indexDescriptor.GetValue(this).ToString();
		}

		#endregion
	}
}
