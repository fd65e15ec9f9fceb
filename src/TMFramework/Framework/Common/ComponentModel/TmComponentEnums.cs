namespace Agilent.TMFramework.ComponentModel
{
	/// <summary>
	/// Identifies the states for a TmComponent in respone to assemble and clear method calls.
	/// </summary>
	public enum TmComponentState {
		/// <summary>
		/// Indicates the test object has been created and its method exectued but the FXMC is not reconciled with
		/// the equipment installed
		/// </summary>
		UnAssembled=100 , 
		         
		/// <summary>
		/// Never used, included for completeness.
		/// </summary>
		Assembling=200, 
				
		/// <summary>
		/// The test object was actually assembled and reconciled with real equipment
		/// </summary>
		Assembled=400,  
	        
		/// <summary>
		/// Never used in TmComponents, included for completeness.
		/// </summary>
		Settingup=600, 
				  
		/// <summary>
		/// Never used in TmComponents, included for completeness.
		/// </summary>
		Setup=700, 
		       
		/// <summary>
		/// Never used in TmComponents, included for completeness.
		/// </summary>
		Running=900, 
		          
		/// <summary>
		/// Never used in TmComponents, included for completeness.
		/// </summary>
		Cleaningup=800, 
	           
		/// <summary>
		/// Never used in TmComponents, included for completeness.
		/// </summary>
		Cleanedup=500,
	        
		/// <summary>
		/// An inconsistent state that is considered an error condition and should never be returned by the
		/// framework.
		/// </summary>
		Error=1000,
		
		/// <summary>
		/// Indicated the component is in the process of clearing itself. This is not expected to be seen at developer time,
		/// and has been added for completeness.
		/// </summary>
		Clearing = 300,
		/// <summary>
		/// Indicates the component is processing the disposal (de-registration of external handlers / scopes that are not component internal, and therefore will be disposed of automatically.)
		/// </summary>
		Disposing = 50
	}

	/// <summary>
	/// Identifies the states for an executable component, including the run, pause and stop states.
	/// </summary>
	public enum TmExecutableState {
		/// <summary>
		/// The component has not been assembled.
		/// </summary>
		UnAssembled=100,

		/// <summary>
		/// The component is being assembled.
		/// </summary>
		Assembling=200,

		/// <summary>
		/// The component has been assembled.
		/// </summary>
		Assembled=400,

		/// <summary>
		/// The component is being set up.
		/// </summary>
		Settingup=600,

		/// <summary>
		/// The component has been set up.
		/// </summary>
		Setup=700,

		/// <summary>
		/// The component is running.
		/// </summary>
		Running=900,

		/// <summary>
		/// The component is in the process of pausing.
		/// </summary>
		Pausing=910,

		/// <summary>
		/// The component is paused.
		/// </summary>
		Paused=920,

		/// <summary>
		/// The component is in the process of stopping.
		/// </summary>
		Stopping=930,

		/// <summary>
		/// The component has stopped.
		/// </summary>
		Stopped=960,

		/// <summary>
		/// The component is being cleaned up.
		/// </summary>
		Cleaningup=800,

		/// <summary>
		/// The component has been cleaned up.
		/// </summary>
		Cleanedup=500,

		/// <summary>
		/// An inconsistent state that is considered an error condition.
		/// </summary>
		Error=1000,

		/// <summary>
		/// The component is in the process of clearing itself.
		/// </summary>
		Clearing = 300,

		/// <summary>
		/// The component is processing its disposal.
		/// </summary>
		Disposing = 50
	}
}
