using Agilent.TMDeveloper.ComponentModel.Utility;

namespace Agilent.TMDeveloper.ComponentModel
{
    #region Services


    /// <summary>
    /// The interface for services that detect presence and validation of Units Under Test based on user needs.
    /// </summary>
    /// <remarks>UUT detection services are those that implement this interface and execute within automated client testing programs. This
    /// is called from the overridden virtual methods in the TmComponent.  This method is overridden within generated user detectors
    /// to update the pre-detection information (e.g. serial number) based on user information.</remarks>
    public interface IUutDetectionService
    {
        /// <summary>
        /// Pre-Detection.  Updates the Serial Number to be input by the user.
        /// </summary>
        /// <returns>A boolean representing whether the UUT has already been validated.</returns>
        bool UpdatePredetectionInformation();

        /// <summary>
        /// Validation.  Calls the verify routine and ensures that the UUT matches the expected test system.
        /// </summary>
        /// <returns>A nullable boolean representing whether the UUT has been validated based on current determination.</returns>
        bool? ValidateDetection();

        /// <summary>
        /// Presence.  Determines whether the UUT is present.
        /// </summary>
        /// <returns>A nullable boolean representing whether the UUT has been validated based on current determination.</returns>
        bool? VerifyPresence();
    }
    #endregion

}
