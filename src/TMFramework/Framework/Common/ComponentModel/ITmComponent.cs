using System.ComponentModel;
using System.Xml.Serialization;
using Agilent.TMFramework.ComponentModel.Utility;

namespace Agilent.TMFramework.ComponentModel
{
    /// <summary>
    /// Defines the base properties and methods any TestMethod component must implement to support
    /// the testing contracts.
    /// </summary>
    /// <seealso cref="IPauseService"/>
    /// <seealso cref="IExecutionService"/>
    /// <seealso cref="IExecutionCheckService"/>
    /// <seealso cref="IExecutionQueryService"/>
    /// <remarks>TestMethod test atom, seuqnce, filter and component authors must implement this interface for the framework
    /// to manage these components.  This interface specifies the behavior for child components, FXCL properties and
    /// the 'active' bundle. Components must maintain certain behavior for their child components, ie. Assemble(), 
    /// Setup(), Cleanup() and Clear() must be propegated to children properly.
    /// </remarks>
    public interface ITmComponent :IComponent
    {
        /// <summary>
        /// Gets the current state of the component.
        /// </summary>
        TmComponentState State { get;}

        /// <summary>
        /// The name to use for the component in outcome reporting.
        /// </summary>
        /// <remarks>
        /// The value is not required to be unique, and may often be left null.  If present and not
        /// empty, this is the value (rather than Name) that is used by the
        /// outcome reporting service.  Using partitioned reporting, the ReportingName is also used
        /// to create a hierarchy of partitions in the reporting file system.
        /// </remarks>
        string ReportingName { get; set; }

        /// <summary>
        /// The componentmetadata that this component was catalogued with.
        /// </summary>
        string Locator { get; set;}
        
        /// <summary>
        /// Prepares the component for testing.
        /// </summary>
        /// <remarks>
        /// When Assemble is called in the UnAssembled state, the Assemble method should setup data and 
        /// all required services.  If this component allows components of any type to nested in, the 
        /// children will be created in this state.  The Assemble method is also designed to be called 
        /// multiple times during its lifetime.  Each time it is called it must clear local component 
        /// data and reset children back to default properties and state.  The Assemble method is 
        /// synonomous with reset in the 488.2 sense.  After Assemble is called the component state is 
        /// set to TmExecutableState.Assembled.
        /// </remarks>
        void Assemble();

        /// <summary>
        /// Disassembles the component and returns the entire hierarchy to the software initialized state.
        /// </summary>
        /// <remarks>
        /// The component state should be set to UnAssembled and the Clear() method should clear local data and
        /// focus on returning component to the software initialized state.  If any recursive behavior is needed
        /// the implementor must handle this.  Clear() should be the opposite of the SoftwareReset() call, ie.
        /// it should reverse any state imparied by the Assemble() call.
        /// 
        /// The component should also set the TmExecutableState flag to UnAssembled.
        /// </remarks>
        void Clear();

        /// <summary>
        /// Prepares the component to run by caching data and configuring state to a common state.
        /// </summary>
        /// <remarks>
        /// This method is used to aggregate all behaviors before running that are repetative in the atom or sequence
        /// method.  Setting up caching standard values is performed.  When Setup() is called under any state
        /// other than Assembled, Setup() first calls Assemble().  If this call's internal Assemble() throws an error,
        /// this error is rethrown to the caller.  State is set to TmExecutableState.Setup when this method completes.
        /// In addition the state is TmExecutableState.SettingUp when this method is called.
        /// </remarks>
        void Setup();

        /// <summary>
        /// Returns the component to a 'common' state when the component is not Assembled.
        /// </summary>
        /// <remarks>
        /// The Cleanup() method commonly is used to de-configure caching and command some bundle state to initialized states.
        /// The Cleanup() method is the opposite of the Setup() method.  State is set to TmExecutableState.Cleanedup
        /// when this method completes.  In addition th state is TmExecutableState.CleaningUp when this method is called. 
        /// </remarks>
        void Cleanup();

        /// <summary>
        /// Occurs when the state of a component changes.
        /// </summary>
        event TmComponentStateChangeEventHandler StateChanged;
        /// <summary>
        /// Reports changes in a child component's state, separately from StateChanged, which
        /// reports this component's own state. Do not judge lifecycle progress by comparing
        /// TmComponentState values numerically, because the numbers do not follow lifecycle order.
        /// For example, Cleanedup is 500 while Setup is 700, and Disposing is 50, below UnAssembled
        /// at 100. Every name TmComponentState shares with TmExecutableState has the same number,
        /// so casting a value from one enum to the other keeps its name. The executable-only values
        /// 910 to 960, Pausing through Stopped, have no TmComponentState member.
        /// </summary>
        event TmChildStateChangeEventHandler ChildStateChanged;
    }
}
