/*
 * Holds a calibration record: header fields (agency, label, environmental conditions, expiration,
 * procedure, subject, time stamp, traceability status and a unique identifier) on top of the row
 * storage that TmDataComponent provides. Rows are added and read through the base, and
 * InstantiateRow builds CalibrationData.Row instances, which the casts in the typed indexer and
 * AddRow expect. For binary serialization, InternalGetObjectData writes the header fields under
 * named keys and the protected constructor reads them back under the same keys. Design-time
 * persistence goes through the CodeDom and XML serializers named in the attributes. The unique
 * identifier is created lazily and can be set only once.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Data;
using Agilent.TMDeveloper.ComponentModel.Serialization;
using Agilent.TMDeveloper.ComponentModel.Utility;
using Agilent.TMFramework.ComponentModel;
using Convert = System.Convert;
using CultureInfo = System.Globalization.CultureInfo;

namespace Agilent.TMDeveloper.ComponentModel.Data
{
	[
	Serializable,
	Designer("Agilent.TMDeveloper.Design.TmDataComponentRootDesigner, Agilent.TMDeveloper.Design, Version=3.20.0.0, Culture=neutral, PublicKeyToken=66d10a1c8bddf6f9", typeof(System.ComponentModel.Design.IRootDesigner)),
	DesignerSerializer(typeof(CalibrationDataCodeDomSerializer), typeof(CodeDomSerializer)),
	DesignerSerializer(typeof(CalibrationDataXmlDomSerializer), typeof(XmlDomSerializer)),
	RootDesignerSerializer("Agilent.TMDeveloper.Design.Serialization.TmDataComponentRootXmlDomSerializer, Agilent.TMDeveloper.Design, Version=3.20.0.0, Culture=neutral, PublicKeyToken=66d10a1c8bddf6f9", typeof(XmlDomSerializer), true),
	Generator("Agilent.TMDeveloper.Design.TmDataComponentGenerator, Agilent.TMDeveloper.Design, Version=3.20.0.0, Culture=neutral, PublicKeyToken=66d10a1c8bddf6f9"),
	TmComponentCategory("CalibrationData"),
	]
	public class CalibrationData : TmDataComponent, System.Runtime.Serialization.ISerializable
	{
		private string m_agency = string.Empty;
		private string m_calibrationLabel = string.Empty;
		/// <summary>
		/// Both EnvironmentConditions and EnvironmentalConditions read and write this field. Unlike
		/// the string setters, its setter does not replace null.
		/// </summary>
		private EnvironmentalConditions m_environment = new EnvironmentalConditions();
		/// <summary>
		/// Expiration starts at DateTime.MaxValue and TimeStamp at the local clock at construction.
		/// The serialization constructor overwrites both.
		/// </summary>
		private DateTime m_expiration = DateTime.MaxValue;
		private string m_procedure = string.Empty;
		private string m_procedureReference = string.Empty;
		private string m_subjectOfCalibration = string.Empty;
		private DateTime m_timeStamp = DateTime.Now;
		private CalibrationDataTraceabilityStatus m_traceabilityStatus = CalibrationDataTraceabilityStatus.Untraceable;
		/// <summary>
		/// Guid.Empty means no identifier has been assigned yet, and both UniqueIdentifier and
		/// SetUniqueIdentifier treat it that way.
		/// </summary>
		private Guid m_uniqueIdentifier = Guid.Empty;

		public CalibrationData() : base()
		{
		}

		/// <summary>
		/// The keys here must match those written in InternalGetObjectData. A key renamed on one
		/// side only makes GetString or GetValue throw SerializationException on load.
		/// VerifyInstance runs after every field holds its stored value.
		/// </summary>
		protected CalibrationData(
			System.Runtime.Serialization.SerializationInfo info, 
			System.Runtime.Serialization.StreamingContext context)
				: base(info, context)
		{
			m_agency = info.GetString("m_agency");
			m_calibrationLabel = info.GetString("m_calibrationLabel");
			m_environment = (EnvironmentalConditions)info.GetValue("m_environment", typeof(EnvironmentalConditions));
			m_expiration = info.GetDateTime("m_expiration");
			m_procedure = info.GetString("m_procedure");
			m_procedureReference = info.GetString("m_procedureReference");
			m_subjectOfCalibration = info.GetString("m_subjectOfCalibration");
			m_timeStamp = info.GetDateTime("m_timeStamp");
			m_traceabilityStatus = (CalibrationDataTraceabilityStatus)info.GetValue("m_traceabilityStatus", typeof(CalibrationDataTraceabilityStatus));
			m_uniqueIdentifier = (Guid)info.GetValue("m_uniqueIdentifier", typeof(Guid));
			this.VerifyInstance();
		}
		/// <summary>
		/// Hook for subclasses to check a freshly deserialized instance. It is empty here, and in
		/// this file only the serialization constructor calls it.
		/// </summary>
		protected virtual void VerifyInstance()
		{
		}
		
		/// <summary>
		/// Returns what TmDataComponent.GetEmpty gives for this type, cast to CalibrationData. The
		/// new modifier hides the base member so callers get the typed result.
		/// </summary>
		new public static CalibrationData Empty
		{
			get
			{
				return (CalibrationData)TmDataComponent.GetEmpty(typeof(CalibrationData));
			}
		}
		new public Row this[int index]
		{
			get
			{
				return (Row)base.GetRowAt(index);
			}
		}


		/// <summary>
		/// The string setters store null as string.Empty, so after a null assignment these
		/// properties read back an empty string.
		/// </summary>
		[
		Category("Standard fields"),
		StandardAttribute(true),
		]
		public string Agency
		{
			get
			{
				return this.m_agency;
			}
			set
			{
				this.m_agency = value ?? string.Empty;
			}
		}
		[
		Category("Standard fields"),
		StandardAttribute(true),
		]
		public string Label
		{
			get
			{
				return this.m_calibrationLabel;
			}
			set
			{
				this.m_calibrationLabel = value ?? string.Empty;
			}
		}
		/// <summary>
		/// Alias over the same field as EnvironmentalConditions. Obsolete with error set to true
		/// turns any compiled use into an error, and the other attributes hide it from the property
		/// grid and from designer serialization.
		/// </summary>
		[
		Obsolete("Misnamed property -- use 'EnvironmentalConditions' property instead", true),
		Category("Standard fields"),
		StandardAttribute(false),
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		]
		public EnvironmentalConditions EnvironmentConditions
		{
			get
			{
				return this.m_environment;
			}
			set
			{
				this.m_environment = value;
			}
		}
		[
		Category("Standard fields"),
		StandardAttribute(true),
		]
		public EnvironmentalConditions EnvironmentalConditions
		{
			get
			{				
				return this.m_environment;
			}
			set
			{
				this.m_environment=  value;
				
			}
		}
		[
		Category("Standard fields"),
		StandardAttribute(true),
		]
		public DateTime Expiration
		{
			get
			{
				return this.m_expiration;
			}
			set
			{
				this.m_expiration = value;
			}
		}
		[
		Category("Standard fields"),
		StandardAttribute(true),
		]
		public string ProcedureName
		{
			get
			{
				return this.m_procedure;
			}
			set
			{
				this.m_procedure = value ?? string.Empty;
			}
		}
		[
		Category("Standard fields"),
		StandardAttribute(true),
		]
		public string ProcedureReference
		{
			get
			{
				return this.m_procedureReference;
			}
			set
			{
				this.m_procedureReference = value ?? string.Empty;
			}
		}
		[
		Category("Standard fields"),
		StandardAttribute(true),
		]
		public string SubjectOfCalibration
		{
			get
			{
				return this.m_subjectOfCalibration;
			}
			set
			{
				this.m_subjectOfCalibration = value ?? string.Empty;
			}
		}
		[
		Category("Standard fields"),
		StandardAttribute(true),
		]
		public DateTime TimeStamp
		{
			get
			{
				return this.m_timeStamp;
			}
			set
			{
				this.m_timeStamp = value;
			}
		}
		[
		Category("Standard fields"),
		StandardAttribute(true),
		]
		public CalibrationDataTraceabilityStatus TraceabilityStatus
		{
			get
			{
				return this.m_traceabilityStatus;
			}
			set
			{
				this.m_traceabilityStatus = value;
			}
		}
		/// <summary>
		/// A read while the field is Guid.Empty generates and stores a new Guid, so the first read
		/// fixes the value. A later SetUniqueIdentifier with a different id then throws.
		/// </summary>
		[
		Category("Standard fields"),
		StandardAttribute(true),
		]
		public Guid UniqueIdentifier
		{
			get
			{
				if (this.m_uniqueIdentifier == Guid.Empty)
				{
					this.m_uniqueIdentifier = Guid.NewGuid();
				}
				return this.m_uniqueIdentifier;
			}
		}


		/// <summary>
		/// The array overload passes its values to InternalAddRow as the new row's parametric data.
		/// The CodeDom serializer emits that call shape for each row.
		/// </summary>
		new public Row AddRow()
		{
			return (Row)base.InternalAddRow();
		}
		new public Row AddRow(object[] parametricDataArray)
		{
			return (Row)base.InternalAddRow(parametricDataArray);
		}


		/// <summary>
		/// Same id again is a no-op, any id is accepted while the field is Guid.Empty, and a
		/// different id after that throws InvalidOperationException. Example: starting Empty,
		/// Set(A) stores A, Set(A) returns and Set(B) throws. Set(Guid.Empty) on an unset instance
		/// leaves it unset.
		/// </summary>
		public void SetUniqueIdentifier(Guid id) 
		{
			if (this.m_uniqueIdentifier == id)
			{
				return;
			}
			if (this.m_uniqueIdentifier == Guid.Empty)
			{
				this.m_uniqueIdentifier = id;
				return;
			}
			throw new System.InvalidOperationException();
		}


		protected override TmDataComponent.Row InstantiateRow(object rawRow)
		{
			return new Row(rawRow, this);
		}

        void System.Runtime.Serialization.ISerializable.GetObjectData(
			System.Runtime.Serialization.SerializationInfo info, 
			System.Runtime.Serialization.StreamingContext context)
		{
			this.InternalGetObjectData(info, context);
		}

		/// <summary>
		/// The base entries are written first, then each header field under the key the
		/// serialization constructor reads.
		/// </summary>
		protected override void InternalGetObjectData(
			System.Runtime.Serialization.SerializationInfo info, 
			System.Runtime.Serialization.StreamingContext context)
		{
			base.InternalGetObjectData(info, context);
			
			
			info.AddValue("m_agency", m_agency);
			info.AddValue("m_calibrationLabel", m_calibrationLabel);
			info.AddValue("m_environment", m_environment);
			info.AddValue("m_expiration", m_expiration);
			info.AddValue("m_procedure", m_procedure);
			info.AddValue("m_procedureReference", m_procedureReference);
			info.AddValue("m_subjectOfCalibration", m_subjectOfCalibration);
			info.AddValue("m_timeStamp", m_timeStamp);
			info.AddValue("m_traceabilityStatus", m_traceabilityStatus);
			info.AddValue("m_uniqueIdentifier", m_uniqueIdentifier);
		}

		/// <summary>
		/// The as-cast returns null if the base holds anything other than the
		/// CalibrationData.PolicyData that CreatePolicies supplies.
		/// </summary>
		new protected PolicyData Policies
		{
			get
			{
				return base.Policies as PolicyData;
			}
		}

		protected override TMDeveloper.ComponentModel.Utility.PolicyData CreatePolicies()
		{
			return new PolicyData(this);
		}
		/// <summary>
		/// The PolicyData here is owned by the service provider rather than by a component, and is
		/// handed to the base helper that lists policy properties.
		/// </summary>
		public static PropertyDescriptorCollection GetAllPolicies(IServiceProvider sp)
		{
			PolicyData policies = new PolicyData(sp);
			return TMDeveloper.ComponentModel.Utility.PolicyData.GetAllPolicies(policies);
		}

		public class Row : TmDataComponent.Row
		{
			protected internal Row(object rawRow, CalibrationData owner) : base(rawRow, owner)
			{
			}
		}

		public class PolicyData : TMDeveloper.ComponentModel.Utility.PolicyData
		{
			public PolicyData(object owner) : base(owner)
			{
			}

		}
	}
}
