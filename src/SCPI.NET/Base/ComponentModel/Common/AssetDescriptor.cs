namespace Agilent.TMDeveloper.ComponentModel
{
    #region Using Directives
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.ComponentModel.Design;
    using System.ComponentModel.Design.Serialization;
    using System.Diagnostics.CodeAnalysis;
    using System.Drawing;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using System.Xml.Serialization;
    using System.Windows.Forms;
    using Agilent.TMDeveloper.ComponentModel;
    using Agilent.TMDeveloper.ComponentModel.Utility;
    using Agilent.TMFramework.ComponentModel;
    #endregion

    // -------------------------------------------------------------------------
    #region AssetDescriptor Class
    /// <summary>
    /// The AssetDescriptor class provides an implementation of the
    /// IUserDefinedTypeDescriptor interface. This class assigns all standard values
    /// and type descriptors for all properties of classes that inherit from this
    /// class.
    /// </summary>
    /// <remarks>
    /// You should not derive from this class unless you are creating a new
    /// equipment type that is represented by this library (such as a generic
    /// oscilloscope). Otherwise you should simply add an instance of this class
    /// (or a specialized subclass) to your test plan.
    /// </remarks>
    [TmComponentCategory("AssetDescriptor")]
    [ToolboxBitmap(typeof(AssetDescriptor), "Bitmaps.AssetDescriptor.bmp")]
    [Designer(
        "Agilent.TMDeveloper.Design.TmComponentDesigner, " +
            "Agilent.TMDeveloper.Design, " +
            "Version=3.20.0.0, " +
            "Culture=neutral, " +
            "PublicKeyToken=66d10a1c8bddf6f9",
        typeof(IDesigner))]
    [Designer(
        "Agilent.TMDeveloper.Design.TestRootDesigner, " +
            "Agilent.TMDeveloper.Design, " +
            "Version=3.20.0.0, " +
            "Culture=neutral, " +
            "PublicKeyToken=66d10a1c8bddf6f9",
        typeof(IRootDesigner))]
    [DesignerSerializer(
        "Agilent.TMDeveloper.Design.TestRootDesignerSerializer, " +
            "Agilent.TMDeveloper.Design, " +
            "Version=3.20.0.0, " +
            "Culture=neutral, " +
            "PublicKeyToken=66d10a1c8bddf6f9",
        typeof(TypeCodeDomSerializer)),
        TypeConverter(typeof(AssetDescriptorConverter))]
    public class AssetDescriptor : TmComponent, IUserDefinedTypeDescriptor
    {
        /// <summary>
        /// A reference to the tm data service, this variable gets assigned if the
        /// TmDataService is required.
        /// </summary>
        private ITmDataService m_tmDataService = null;

        /// <summary>
        /// Cached icon. m_iconOwned is true only when the getter built it from the embedded bitmap.
        /// </summary>
        private Icon m_icon;
        private bool m_iconOwned;

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the asset descriptor class.
        /// </summary>
        /// <param name="container">The component's container.</param>
        public AssetDescriptor(IContainer container)
            : base(container)
        {
            // Add the component to the container so as to enable manual
            // programmatic initialization in the container.
            if (container != null)
            {
                // AssetName has not been assigned yet at this point, so the component is
                // registered under a null name. Initialize below sets it to an empty string.
                container.Add(this, AssetName);
            }

            this.Initialize();
        }

        /// <summary>
        /// Initializes a new instance of the asset descriptor class.
        /// </summary>
        public AssetDescriptor()
        {
            this.Initialize();
        }

        #endregion Constructors

        #region Initialization

        private void Initialize()
        {
            // If the locator is relative, insert the root location
            if (LocatorManipulator.IsRelativeLocator(this.Locator))
            {
                this.Locator = LocatorManipulator.CombineLocators(
                    LocatorManipulator.LocatorRoot,
                    this.Locator);
            }

            // An empty name makes the information getters return stored fields until a name is
            // set.
            this.AssetName = string.Empty;

            this.Images = new AssetImageCollection();

            this.Ports = new Dictionary<string, AssetPort>();

            // This matches the DefaultValue(true) declared on RequiresCalibration.
            this.RequiresCalibration = true;

            this.PropertyDescriptorOverride = new PropertyDescriptorOverrideHelper();

            // This virtual call runs inside the base constructor, so a derived class's field
            // initializers have run but its constructor body has not. It comes last so overrides
            // can already register entries in PropertyDescriptorOverride and see Images and Ports.
            this.PropertyInitialization();
        }

        /// <summary>
        /// Initializes new properties for the AssetDescriptor(Intended for Custom Asset Drivers)
        /// </summary>
        protected virtual void PropertyInitialization()
        {
        }

        /// <summary>
        /// Get's a value if the service is avaliable
        /// </summary>
        [RuntimeBrowsable(false)]
        [PublishAction(PublishActions.DoNotPublish)]
        protected ITmDataService TmDataService
        {
            get
            {
                // A null result is not remembered, so the service is looked up again on every
                // access until one is found.
                if (null == this.m_tmDataService)
                {
                    this.m_tmDataService =
                        (ITmDataService)(GetService(typeof(ITmDataService)));
                }

                return this.m_tmDataService;
            }
        }

        #endregion Initialization
        #region Asset Initialization

        /// <summary>
        /// Initializes an AssetDescriptor object based upon the configured
        /// data service or dependency injection services. If this method has
        /// already been called, then an exeption is thrown.
        /// </summary>
        /// <param name="acquisitionId">
        /// The acquisition ID, this is the asset name. This must correspond to a pre-configured
        /// asset (plug-and-play or otherwise).
        /// </param>
        public void Initialize(string acquisitionId)
        {
            // Both overloads share this guard, so a descriptor can be initialized only once, by
            // whichever overload is called first.
            if (this.IsInitialized)
            {
                throw new Exception(
                    "The AssetDescriptor object is already initialized, and can only be initialized once.");
            }

            this.AssetName = acquisitionId;
            m_UseServices = true;

            // IsInitialized must be set before the callback. SetUndetectedOptionProperties reads
            // Options, which goes through ManufacturerInformation, and only an initialized
            // descriptor asks the asset information service for it.
            this.IsInitialized = true;

            this.OnInitializationComplete();
        }

        /// <summary>
        /// Initializes an AssetDescriptor object with the specified
        /// name, manufacturer, environmental Conditions, and overall
        /// calibration status. If this method has already been called,
        /// then an exeption is thrown.
        /// </summary>
        /// <param name="name">
        /// A user specified name for this asset descriptor.
        /// </param>
        /// <param name="manufacturerInformation">
        /// Manufacturer information for this asset.
        /// </param>
        /// <param name="environmentalConditions">
        /// The environmental conditions for this asset.
        /// </param>
        /// <param name="calibrationStatus">
        /// The calibration status for this asset.
        /// </param>
        public void Initialize(
            string name,
            ManufacturerInformation manufacturerInformation,
            EnvironmentalConditions environmentalConditions,
            CalibrationStatus calibrationStatus)
        {
            if (this.IsInitialized)
            {
                throw new Exception(
                    "The AssetDescriptor object is already initialized, and can only be initialized once.");
            }

            this.AssetName = name;
            this.m_ManufacturerInformation = manufacturerInformation;
            this.m_EnvironmentalConditions = environmentalConditions;
            this.m_CalibrationStatus = calibrationStatus;
            // With services off, AssetInformationService returns null, so every information getter
            // returns the values passed in here rather than querying a service. Tracking
            // information is not among them and keeps whatever was set before.
            m_UseServices = false;

            this.IsInitialized = true;

            this.OnInitializationComplete();
        }

        /// <summary>
        /// Callback function invoked by the Initialize method when
        /// initialization has completed.
        /// </summary>
        public virtual void OnInitializationComplete()
        {
            SetUndetectedOptionProperties();
        }

        #endregion Asset Initialization

        #region IUserDefinedTypeDescriptor

        /// <summary>
        /// Overridden method of the AssetDescriptor returns whether the specified 
        /// property should be displayed at the run-time editor.
        /// </summary>
        /// <param name="property">The property descriptor.</param>
        /// <returns>Whether the specified property should be displayed as 
        /// runtimeBrowsable.</returns>
        public virtual bool GetRuntimeBrowsable(PropertyDescriptor property)
        {
            if (null == property)
            {
                return true;
            }

            object value = null;

            // With no override, or one that is neither a bool nor a matching function, the
            // property stays browsable.
            if ( this.PropertyDescriptorOverride.m_runtimeBrowsableValues.TryGetValue( property.Name, out value ) == true )
            {
                if ( value is bool )
                {
                    return (bool) value;
                }
                else if ( value is Func<AssetDescriptor, bool> )
                {
                    return ((Func<AssetDescriptor, bool>)value).Invoke( this );
                }
            }
        
            return true;
        }

        /// <summary>
        /// Overridden method of the AssetDescriptor returns whether the specified 
        /// property's values can be exchanged for a list of standard values at .
        /// </summary>
        /// <param name="property">The property descriptor.</param>
        /// <param name="isExclusive">True / False whether or not the standard values
        /// are exclusive.</param>
        /// <returns>The list of standard values to replace in the ranges.</returns>  
        public virtual System.ComponentModel.TypeConverter.StandardValuesCollection GetStandardValues(
            PropertyDescriptor property,
            out bool isExclusive)
        {
            if (null == property)
            {
                isExclusive = false;
                return null;
            }

            object value = null;

            if ( this.PropertyDescriptorOverride.m_standardValues.TryGetValue(
                property.Name,
                out value ) == true )
            {
                if ( value is ValuesAttribute )
                {
                    var attribute = (ValuesAttribute) value;

                    isExclusive = attribute.IsExclusive;

                    return new System.ComponentModel.TypeConverter.StandardValuesCollection( attribute.Values );
                }
                else if ( value is Func<AssetDescriptor, ValuesAttribute> )
                {
                    var attribute =
                        ((Func<AssetDescriptor, ValuesAttribute>) value).Invoke( this );

                    if ( attribute != null )
                    {
                        isExclusive = attribute.IsExclusive;

                        return new System.ComponentModel.TypeConverter.StandardValuesCollection( attribute.Values );
                    }
                    else
                    {
                        // A function that finds nothing yields an empty, non-exclusive list rather
                        // than falling back to the property's converter.
                        isExclusive = false;

                        return new System.ComponentModel.TypeConverter.StandardValuesCollection( new object[0] );
                    }
                }
            }

            // This is reached when no override is registered or when the registered value is
            // neither a ValuesAttribute nor a matching function.
            isExclusive = property.Converter.GetStandardValuesExclusive();
            return new System.ComponentModel.TypeConverter.StandardValuesCollection( property.Converter.GetStandardValues() );
        }

        /// <summary>
        /// Overridden method of the AssetDescriptor returns the default value of the 
        /// specified property.
        /// </summary>
        /// <param name="property">The property descriptor.</param>
        /// <returns>The default value of the specified property.</returns>
        public virtual object GetDefaultValue(PropertyDescriptor property)
        {
            if ( null == property )
            {
                return null;
            }

            object value;

            if ( this.PropertyDescriptorOverride.m_defaultValues.TryGetValue( property.Name, out value ) )
            {
                // A function is evaluated on every call, so its default can depend on the current
                // state of the asset. Any other registered value is returned as it is, including
                // null.
                if ( value is Func<AssetDescriptor, object> )
                {
                    return ((Func<AssetDescriptor, object>) value).Invoke( this );
                }
                else
                {
                    return value;
                }
            }

            // This is reached only when no override is registered. A property with no
            // DefaultValueAttribute has a null default.
            var attr = property.Attributes[typeof(DefaultValueAttribute)] as DefaultValueAttribute;
            if ( attr == null )
            {
                return null;
            }

            return attr.Value;
        }

        /// <summary>
        /// Overridden method of the AssetDescriptor returns the type editor for the 
        /// specified property.
        /// </summary>
        /// <param name="property">The property descriptor.</param>
        /// <returns>The type editor for the specified property.</returns>
        public virtual object GetTypeEditor(PropertyDescriptor property)
        {
            if (null == property)
            {
                return null;
            }

            object value = null;

            // A registered editor is returned even when it is null, which hides the property's own
            // editor.
            if (this.PropertyDescriptorOverride.m_editors.TryGetValue(
                property.Name,
                out value) == true)
            {
                return value;
            }
            else
            {
                return property.GetEditor(typeof(System.Drawing.Design.UITypeEditor));
            }
        }

        #endregion // IUserDefinedTypeDescriptor

        #region Undetectable Options

        /// <summary>
        /// Get the Undetectable Option properties. These are defined as any 
        /// property decorated with the UserDefinedOptionAttribute.
        /// </summary>
        /// <param name="assetDescriptor">The asset descriptor from which to retrieve the 
        /// undetectable option properties.</param>
        /// <returns>The property descriptors of the undetectable options.</returns>
        public static PropertyDescriptorCollection GetUndetectableOptionProperties(
            AssetDescriptor assetDescriptor)
        {
            List<PropertyDescriptor> properties = new List<PropertyDescriptor>();

            PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(assetDescriptor);
            foreach ( PropertyDescriptor property in pdc )
            {
                var attribute = property.Attributes[typeof(UserDefinedOptionAttribute)]
                    as UserDefinedOptionAttribute;

                if ( attribute != null )
                {
                    properties.Add( property );
                }
            }

            return new PropertyDescriptorCollection( properties.ToArray() );
        }

        /// <summary>
        /// Get a list of undetected options.
        /// </summary>
        /// <returns>The list of undetected options.</returns>
        public virtual System.Collections.ObjectModel.ReadOnlyCollection<string>
            GetUndetectedOptions()
        {
            List<string> undetectedOptions = new List<string>();
            foreach ( PropertyDescriptor property in AssetDescriptor.GetUndetectableOptionProperties( this ) )
            {
                string undetectableOptionString = (
                    (UserDefinedOptionAttribute)property.Attributes[typeof(UserDefinedOptionAttribute)] ).OptionDisplayString;

                // Every property marked with UserDefinedOptionAttribute must be a bool. Any other
                // type, or null, throws here.
                bool detectedValue = (bool)property.GetValue(this);

                if ( detectedValue)
                {
                    // The display string is added for each option property whose value is true.
                    undetectedOptions.Add( undetectableOptionString );
                }
            }

            return undetectedOptions.AsReadOnly();
        }

        #endregion // Undetectable Options

        #region Icon Handling and Disposal

        protected override void Dispose( bool disposing )
        {
            // The icon handle is released whether or not disposing is true, because it is a native
            // resource rather than a managed object.
            DisposeIcon();
            base.Dispose( disposing );
        }

        private void DisposeIcon()
        {
            if ( this.m_iconOwned && this.m_icon != null )
            {
                // Icon.FromHandle does not take ownership of the handle, so the HICON built by
                // GetHicon must be released explicitly. Only icons this class created are
                // destroyed; icons supplied through the setter are left to their owner.
                NativeMethods.DestroyIcon( m_icon.Handle );
                this.m_icon = null;
                this.m_iconOwned = false;
            }
        }

        private static class NativeMethods
        {
            [DllImport( "user32.dll", CharSet = CharSet.Auto )]
            public static extern bool DestroyIcon( IntPtr handle );
        }

        #endregion // Icon Dispose

        #region Private Methods
        // ---------------------------------------------------------------------

        /// <summary>
        /// Changes properties, which are undetectable via traditional I/O to true if 
        /// the option is present. If the value is false then it has not been detected
        /// in the options string.
        /// </summary>
        protected virtual void SetUndetectedOptionProperties()
        {
            // Cycle through every property that has a UserDefinedOption attribute on it.
            PropertyDescriptorCollection properties = GetUndetectableOptionProperties(this);
            foreach ( PropertyDescriptor property in properties )
            {
                // Matching is exact and case-sensitive against the installed option strings,
                // unlike HasOptions. Each read of Options rebuilds the array through
                // ManufacturerInformation, which may query the service once per property.
                string undetectableString = ( (UserDefinedOptionAttribute)property.Attributes[typeof(UserDefinedOptionAttribute)] ).OptionDisplayString;

                // Use Linq to determine if the Undetected Option Exists
                bool optionExists = ( from optionString in this.Options
                                      where optionString == undetectableString
                                      select true ).Any();

                // Find a property on the object by name.
                PropertyInfo undetectableProperty = this.GetType().GetProperty( property.Name );

                // Use Reflection to set the value, the setter may be non-public.
                // Otherwise set it through the property descriptor.
                if ( undetectableProperty != null )
                {
                    // The PropertyInfo path lets a property with a non-public setter still be
                    // assigned. GetProperty's default lookup only finds public properties, so
                    // properties that only exist through the type descriptor take the branch
                    // below.
                    undetectableProperty.SetValue(
                        this,
                        optionExists,
                        BindingFlags.Instance | BindingFlags.NonPublic,
                        null,
                        null,
                        CultureInfo.InvariantCulture );
                }
                else
                {
                    try
                    {
                        // Any failure here, such as a read-only descriptor, is ignored and the
                        // property keeps its current value.
                        property.SetValue( this, optionExists );
                    }
                    catch
                    {
                    }
                }
            }
        }
        #endregion Private Methods

        // ---------------------------------------------------------------------

        /// <summary>
        /// This is called right before "Update Definition" is about to update
        /// this component.  This is intended for AssetDescriptor derivatives to
        /// call SetValue on any properties that need to be updated before
        /// UpdateDefinition finishes.
        /// </summary>
        protected internal virtual void UpdateProperties()
        {
        }

        #region Protected Properties

        protected PropertyDescriptorOverrideHelper PropertyDescriptorOverride
        {
            get;
            private set;
        }

        #endregion

        #region Public Properties
        // ---------------------------------------------------------------------

        /// <summary>
        /// Get the name of this asset.
        /// </summary>
        [Category("General"),
        Description("A name assigned to the asset.")]
        public string AssetName
        {
            get;
            internal set;
        }

        protected IAssetInformationService AssetInformationService
        {
            get
            {
                // Null when the descriptor was initialized with explicit values. The service
                // reference is cached once found.
                if ( !m_UseServices )
                {
                    return null;
                }

                if ( m_assetInformationService == null )
                {
                    m_assetInformationService = this.GetService<IAssetInformationService>();
                }

                return m_assetInformationService;
            }
        }

        // ---------------------------------------------------------------------

        /// <summary>
        /// The icon representing this asset.
        /// </summary>
        [Category( "Product Information" ),
        UserDefined,
        Description( "Product information, typically provided by the manufacturer." )]
        public Icon Icon
        {
            get
            {
                if ( m_icon == null )
                {
                    if (this.Images != null && this.Images.DefaultImage != null)
                    {
                        // The icon is cached on first read. Adding a default image later does not
                        // change an icon that has already been built.
                        this.m_icon = 
                            Icon.FromHandle(((Bitmap)this.Images.DefaultImage.Image).GetHicon());
                    }
                    else
                    {
                        Assembly resourcesAssembly = typeof( AssetDescriptor ).Assembly;
                        Stream stream = resourcesAssembly.GetManifestResourceStream(
                            "Agilent.TMDeveloper.ComponentModel.Bitmaps.UnknownAsset.bmp" );
                        if ( stream != null )
                        {
                            using ( Bitmap unknownBitmap = new Bitmap( stream ) )
                            {
                                // GetHicon makes a separate icon handle, so disposing the bitmap
                                // afterwards leaves the icon usable.
                                m_icon = Icon.FromHandle( unknownBitmap.GetHicon() );
                                // Only this fallback path marks the icon as owned, so only it is
                                // destroyed by DisposeIcon.
                                m_iconOwned = true;
                            }
                        }
                        else
                        {
                            // A missing resource leaves the cache empty, so the next read tries to
                            // build the icon again.
                            m_icon = null;
                        }
                    }
                }

                return m_icon;
            }
            protected set
            {
                // Any icon this class owns is destroyed before the new one replaces it. The new
                // value is not marked as owned, so the caller keeps responsibility for its handle.
                DisposeIcon();
                this.m_icon = value;
            }
        }

        // ---------------------------------------------------------------------

        /// <summary>
        /// Get manufacturer information about this asset.
        /// </summary>
        [Category( "Product Information" ),
        UserDefined,
        Description( "Product information, typically provided by the manufacturer." )]
        public ManufacturerInformation ManufacturerInformation
        {
            get
            {
                // Before Initialize, when services are off, or when the name is empty, the stored
                // field is returned. Otherwise the service is asked on every read and the result
                // is not cached, so the setter has no visible effect while the service path is
                // active.
                if ( !IsInitialized ||
                    AssetInformationService == null ||
                    string.IsNullOrEmpty( AssetName ) )
                {
                    return this.m_ManufacturerInformation;
                }

                return AssetInformationService.GetManufacturerInformation( AssetName );
            }
            protected internal set { this.m_ManufacturerInformation = value; }
        }

        // ---------------------------------------------------------------------

        /// <summary>
        /// Gets a structure describing the current environmental Conditions
        /// for this asset.
        /// </summary>
        [Category( "State" ),
        UserDefined,
        Description( "External environmental conditions to which the asset is subjected." )]
        public EnvironmentalConditions EnvironmentalConditions
        {
            get
            {
                if ( !IsInitialized ||
                    AssetInformationService == null ||
                    string.IsNullOrEmpty( AssetName ) )
                {
                    return this.m_EnvironmentalConditions;
                }

                return AssetInformationService.GetEnvironmentalConditions( AssetName );
            }
            protected internal set { this.m_EnvironmentalConditions = value; }
        }

        // ---------------------------------------------------------------------

        /// <summary>
        /// Gets a value describing the overall Calibration State for
        /// this asset, indicating whether it has maintained Calibration.
        /// </summary>
        [Category( "State" ),
        UserDefined,
        Description( "The status of the most recent overall asset calibration." )]
        public CalibrationStatus CalibrationStatus
        {
            get
            {
                if ( !IsInitialized ||
                    AssetInformationService == null ||
                    string.IsNullOrEmpty( AssetName ) )
                {
                    return this.m_CalibrationStatus;
                }

                return AssetInformationService.GetCalibrationStatus( AssetName );
            }
            protected internal set { this.m_CalibrationStatus = value; }
        }

        // ---------------------------------------------------------------------

        /// <summary>
        /// Gets a value indicating whether or not the instrument requires calibration
        /// </summary>
        [Category( "State" ),
        DefaultValue( true ),
        UserDefined( SharingMode = UserPropertySharingMode.TestPlanMustMatch ),
        Description( "The Calibration requirement of the asset." )]
        public bool RequiresCalibration
        {
            get;
            protected set;
        }

        // ---------------------------------------------------------------------

        /// <summary>
        /// Gets user-sepcified values used to identify the tracking information about
        /// the asset.
        /// </summary>
        [Category( "State" ),
        UserDefined,
        Description( "A user-defined identifier suitable for tracking asset hardware throughout " +
            "the processes in which it is used or produced." )]
        public EquipmentTrackingInformation TrackingInformation
        {
            get
            {
                if ( !IsInitialized ||
                    AssetInformationService == null ||
                    string.IsNullOrEmpty( AssetName ) )
                {
                    return this.m_TrackingInformation;
                }

                return AssetInformationService.GetTrackingInformation( AssetName );
            }
            protected internal set { this.m_TrackingInformation = value; }
        }

        [Category( "General" )]
        [Description( "The product manufacturer's name." )]
        public string Manufacturer
        {
            get
            {
                // Each call reads ManufacturerInformation twice, which may mean two service
                // queries.
                return ( ManufacturerInformation != null ? this.ManufacturerInformation.Manufacturer : string.Empty );
            }
        }

        [Category( "General" )]
        [Description( "The product model number." )]
        public string Model
        {
            get
            {
                return ( ManufacturerInformation != null ? this.ManufacturerInformation.Model : string.Empty );
            }
        }

        [Category( "General" )]
        [Description( "The product serial number." )]
        public string Serial
        {
            get
            {
                return ( ManufacturerInformation != null ? this.ManufacturerInformation.Serial : string.Empty );
            }
        }

        [Category( "General" )]
        [Description( "This product's option codes." )]
        [TypeConverter( typeof( TmStringArrayTypeConverter ) )]
        public string[] Options
        {
            get
            {
                // The array is a copy, so changing it does not alter the manufacturer information.
                // With no information the result is empty.
                return ( ManufacturerInformation != null ? this.ManufacturerInformation.Options.ToArray() : new string[0] );
            }
        }

        #region Additional Properties

        [Category( "General" )]
        [Description( "Instrument firmware version." )]
        public string FirmwareVersion
        {
            get
            {
                return ( ManufacturerInformation != null ? this.ManufacturerInformation.FirmwareVersion : string.Empty );
            }
        }
        #endregion // Additional Properties

        #endregion Properties
        #region Member Functions
        // ---------------------------------------------------------------------

        /// <summary>
        /// Return true if the installed option string contains the
        /// specified options.
        /// </summary>
        /// <param name="options">
        /// The options to verify for existence.
        /// </param>
        public virtual bool HasOptions( params string[] options )
        {
            // An empty request returns false, unlike IsModel with no patterns, which returns true.
            if ( options.Length == 0 )
            {
                return false;
            }

            ArrayList curOptionsLower = new ArrayList();
            foreach ( string option in this.Options )
            {
                curOptionsLower.Add( option.ToLower() );
            }

            foreach ( string option in options )
            {
                // All requested options must be present, compared in lower case. Requested options
                // are trimmed but installed ones are not. A null entry makes the result false.
                // Example: installed {"OPT1", "b02"} and a request for ("opt1 ", "B02") returns
                // true.
                if ( option == null || !curOptionsLower.Contains( option.Trim().ToLower() ) )
                {
                    return false;
                }
            }
            return true;
        }

        // ---------------------------------------------------------------------

        /// <summary>
        /// Is the model number of the asset descriptor match the pattern expression
        /// provided.
        /// </summary>
        /// <param name="pattern">
        /// A regular expression pattern.
        /// </param>
        /// <returns>True if the model number matches the pattern, False otherwise.</returns>
        public virtual bool IsModel( string pattern )
        {
            // IsMatch finds the pattern anywhere unless it is anchored. Example: the pattern "363"
            // matches the model "E3631A"; use "^E3631A$" for an exact match. A single string
            // argument binds to this overload rather than the params one.
            return ( ( System.Text.RegularExpressions.Regex.IsMatch(
                Model.Trim(),
                pattern,
                System.Text.RegularExpressions.RegexOptions.IgnoreCase ) ) );
        }

        // ---------------------------------------------------------------------

        /// <summary>
        /// Returns true if the asset descriptor's model number exists
        /// in the list of model numbers provided.
        /// </summary>
        /// <param name="models">
        /// The regular expression patterns of an instrument model number.
        /// </param>
        public virtual bool IsModel( params string[] models )
        {
            // No patterns means any model is accepted.
            if ( models.Length == 0 )
            {
                return true;
            }

            bool isMatch = false;

            foreach ( string model in models )
            {
                // Short-circuiting skips the remaining regex evaluations once one pattern has
                // matched.
                isMatch = isMatch ||
                    ( ( System.Text.RegularExpressions.Regex.IsMatch(
                        Model.Trim(),
                        model,
                        System.Text.RegularExpressions.RegexOptions.IgnoreCase ) ) );
            }

            return isMatch;
        }

        #endregion Member Functions

        #region Private Properties
        // ---------------------------------------------------------------------

        /// <summary>
        /// Indicates if the asset descriptor has been initialized or not.
        /// </summary>
        public bool IsInitialized
        {
            // Set only by the Initialize overloads, and never reset.
            get;
            private set;
        }
        // ---------------------------------------------------------------------
        #endregion Private Properties
        #region Private Fields
        // ---------------------------------------------------------------------

        // reference to the asset information service (if needed).
        IAssetInformationService m_assetInformationService = null;

        // Cached calibration status for this asset.
        private CalibrationStatus m_CalibrationStatus;

        // Cached environmental Conditions for this asset.
        private EnvironmentalConditions m_EnvironmentalConditions;

        // Cached manufacturer information for this asset
        private ManufacturerInformation m_ManufacturerInformation;

        // Cached tracking information for this asset.
        private EquipmentTrackingInformation m_TrackingInformation;

        #endregion Private Fields

        /// <summary>
        /// Starts true, but the getters still return stored fields until IsInitialized is set.
        /// </summary>
        private Boolean m_UseServices = true;


        [Browsable(false)]
        public AssetDescriptor.AssetImageCollection Images
        {
            get;
            private set;
        }

        [Browsable(false)]
        public Dictionary<string, AssetPort> Ports
        {
            get;
            private set;
        }

        protected AssetImage AddImage(
            String name,
            Image image,
            Boolean isDefault,
            AssetDescriptor.PortImageLocation[] portLocations)
        {
            AssetImage assetImage = new AssetImage(name, image, portLocations);

            // A duplicate image name throws before the default changes. A later image with
            // isDefault replaces the earlier default.
            this.Images.Add( assetImage, isDefault );

            return assetImage;
        }

        protected AssetPort AddPort(String name)
        {
            AssetPort port = new AssetPort(name);
            
            // A duplicate port name throws an ArgumentException from Dictionary.Add.
            this.Ports.Add(name, port);

            return port;
        }

        protected static PortImageLocation CreatePortImageLocation(
            String name,
            SizeF position)
        {
            return new PortImageLocation(name, position);
        }


        /// <summary>
        /// Per-property overrides consulted by the IUserDefinedTypeDescriptor methods, keyed by
        /// property name. Each entry is either a fixed value or a function of the descriptor.
        /// </summary>
        protected class PropertyDescriptorOverrideHelper
        {
            internal readonly Dictionary<string, object> m_defaultValues = new Dictionary<string, object>();
            internal readonly Dictionary<string, object> m_editors = new Dictionary<string, object>();
            internal readonly Dictionary<string, object> m_runtimeBrowsableValues = new Dictionary<string, object>();
            internal readonly Dictionary<string, object> m_standardValues = new Dictionary<string, object>();


            /// <summary>
            /// Only code in this assembly can create the helper. Each descriptor gets exactly one,
            /// made in Initialize.
            /// </summary>
            internal PropertyDescriptorOverrideHelper( )
            {
            }


            public virtual void SetStandardValues( string propertyName, string[] values, Boolean isExclusive )
            {
                // Every registration uses Dictionary.Add, so registering the same property name
                // twice in one table throws an ArgumentException. Names must equal
                // PropertyDescriptor.Name, because the lookups use that.
                this.m_standardValues.Add( propertyName, new ValuesAttribute( values ) { IsExclusive = isExclusive } );
            }

            public virtual void SetStandardValues( string propertyName, ValuesAttribute values )
            {
                this.m_standardValues.Add( propertyName, values );
            }

            public virtual void SetStandardValues( string propertyName, Boolean isExclusive,
                                                   Dictionary<string, List<string>> filteredList )
            {
                var filteredEquipment = new Dictionary<CompatibleEquipment, List<string>>();

                foreach ( var key in filteredList.Keys )
                {
                    // The keys are parsed once, here, so an unparsable key fails at registration
                    // time. The value lists are kept by reference, so later edits to them show up
                    // in the offered values.
                    var compatibleEquipment = CompatibleEquipment.Parse( key );
                    filteredEquipment.Add( compatibleEquipment, filteredList[key] );
                }

                this.m_standardValues.Add( propertyName, new Func<AssetDescriptor, ValuesAttribute>( target =>
                {
                    foreach ( var kvp in filteredEquipment )
                    {
                        if ( kvp.Key.IsMatch( target ) == CompatabilityMatch.Complete )
                        {
                            return new ValuesAttribute( kvp.Value.ToArray() ) { IsExclusive = isExclusive };
                        }
                    }
                    return null;
                } ) );
            }

            public virtual void SetStandardValues( string propertyName, Func<AssetDescriptor, ValuesAttribute> typeConverterFunction )
            {
                // A null function is silently ignored, so the property falls back to its own
                // converter.
                if ( typeConverterFunction == null )
                    return;

                this.m_standardValues.Add( propertyName, typeConverterFunction );
            }


            public virtual void SetEditor( string propertyName, object editor )
            {
                this.m_editors.Add( propertyName, editor );
            }


            public virtual void SetDefaultValue( string propertyName, object defaultValue )
            {
                this.m_defaultValues.Add( propertyName, defaultValue );
            }

            public virtual void SetDefaultValue( string propertyName, Func<AssetDescriptor, object> defaultValueFunction )
            {
                if ( defaultValueFunction == null )
                    return;

                this.m_defaultValues.Add( propertyName, defaultValueFunction );
            }


            public virtual void SetRuntimeBrowsable( string propertyName, Boolean runtimeBrowsable )
            {
                this.m_runtimeBrowsableValues.Add( propertyName, runtimeBrowsable );
            }

            public virtual void SetRuntimeBrowsable( string propertyName,
                                                     Func<AssetDescriptor, Boolean> runtimeBrowsableFunction )
            {
                if ( runtimeBrowsableFunction == null )
                    return;

                this.m_runtimeBrowsableValues.Add( propertyName, runtimeBrowsableFunction );
            }
        }

        public class AssetImage
        {
            private readonly Image m_Image;
            private readonly string m_Name;
            private readonly PortImageLocation[] m_PortLocations;

            internal AssetImage( string name, Image image, PortImageLocation[] portLocations )
            {
                this.m_Name = name;
                this.m_Image = image;
                this.m_PortLocations = portLocations;
            }

            public string Name
            {
                get { return this.m_Name; }
            }

            public Image Image
            {
                get { return this.m_Image; }
            }

            public PortImageLocation[] PortLocations
            {
                get { return this.m_PortLocations; }
            }
        }

        public class AssetImageCollection : Dictionary<string, AssetImage>
        {
            private AssetImage m_default = null;

            public AssetImage DefaultImage
            {
                get
                {
                    // Null until an image is added with isDefault set.
                    return m_default;
                }
            }

            internal void Add(AssetDescriptor.AssetImage image, bool isDefault)
            {
                // The name is added first, so a duplicate leaves the current default unchanged.
                base.Add(image.Name, image);

                if (isDefault)
                {
                    this.m_default = image;
                }
            }
        }

        public class AssetPort
        {
            private readonly string m_Name;

            internal AssetPort(string name)
            {
                this.m_Name = name;
            }

            public string Name
            {
                get { return m_Name; }
            }
        }

        public class PortImageLocation
        {
            private readonly string m_PortName;
            private readonly SizeF m_Position;

            public PortImageLocation(string name, SizeF position)
            {
                this.m_PortName = name;
                this.m_Position = position;
            }

            public string PortName
            {
                get { return this.m_PortName; }
            }

            public SizeF Position
            {
                get { return this.m_Position; }
            }
        }
    }
    #endregion AssetDescriptor Class

    #region UUTDescriptor Class
    /// <summary>
    /// Adds no members. Both constructors defer to AssetDescriptor, so initialization is the same.
    /// </summary>
    public class UUTDescriptor : AssetDescriptor
    {
        public UUTDescriptor(IContainer container) : base(container) { }

        public UUTDescriptor() { }
    }
    #endregion UUTDescriptor Class
}
