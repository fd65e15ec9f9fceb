using System;
using System.Collections;										// for IDictionary
using System.ComponentModel;									// for TypeConverter
using System.Globalization;										// for CultureInfo
using Agilent.TMDeveloper.ComponentModel.Utility;
using Agilent.TMDeveloper.ComponentModel.Properties;


namespace Agilent.TMDeveloper.ComponentModel.Connections
{
	/// <summary>
	/// Provides information about what exactly a prompt shows.
	/// </summary>
	public class FilteredPromptInfo : PromptInfo, IFilterableConnectionElement
	{
		/// <summary>
		/// The filter is fixed at construction, so the cached evaluator in m_FilterExpression can
		/// never fall out of step with it.
		/// </summary>
		readonly string m_filter;
		/// <summary>
		/// This is built lazily on the first GetFilterExpression call and kept for the life of the
		/// instance.
		/// </summary>
		IExpressionEvaluator m_FilterExpression;

		/// <summary>
		/// Initialize the instance with default empty strings.
		/// </summary>
		public FilteredPromptInfo()
		{
			// The base constructor leaves the prompt fields empty and IsHtml false, so this
			// instance has no filter and no content.
			m_filter = String.Empty;
		}


		/// <summary>
		/// <para>Initializes an instance of the FilteredPromptInfo class, supplying media path/file string and text and a filter
		/// string to use.</para>
		/// </summary>
		/// <remarks>
		/// <para>FilteredPromptInfo instances are usually created in the FilteredPromptCollection class to provide the information 
		/// required for individual filtered prompts.</para>
		/// </remarks>
		public FilteredPromptInfo(bool isHtml, string htmlFile, string graphicFile, string text, string filter)
			: base(isHtml, htmlFile, graphicFile, text)
		{
			// The filter is stored as given. The base class turns null into an empty string for
			// its own strings, but no such substitution happens here.
			m_filter = filter;
		}


		/// <summary> 
		/// Returns the value that describes a filter that can be passed to a parser.
		///</summary>
		[DescriptionAttribute("An expression that is evaluated to determine which prompt to use.")]
		[
		EditorAttribute(typeof(FilterExpressionEditor), typeof(System.Drawing.Design.UITypeEditor)),
		FilterExpressionHelp(" Expression syntax: Any C-sharp expression.  TO use assets follow the syntax asset.IsModel, asset.HasOptions or asset.<any property or method>. Asset is the name of the asset added to the current connection file.")
		]
		public string Filter
		{
			get 
			{ 
				return m_filter; 
			}
		}


		/// <summary>
		/// Returns an IExpressionEvaluator from the filter string.
		/// </summary>
		/// <param name="filterProvider"></param>
		/// <returns></returns>
		public virtual IExpressionEvaluator GetFilterExpression(IFilterProvider filterProvider)
		{
			// The expression is built from the first provider passed in. Later calls return that
			// cached evaluator even if they pass a different provider.
			if (m_FilterExpression == null)
			{
				m_FilterExpression = filterProvider.MakeExpression(this.Filter);
			}
			return m_FilterExpression;
		}



		/// <summary>
		/// Creates a FilteredPromptInfo instance from a PromptInfo instance
		/// </summary>
		/// <param name="pi">The PromptInfo to convert</param>
		/// <returns>A FilteredPromptInfo instance representing the input PromptInfo</returns>
		public static FilteredPromptInfo CreateFromPromptInfo(PromptInfo pi)
		{
			// The new instance has an empty filter, so it carries the prompt content without any
			// filter condition.
			return new FilteredPromptInfo(pi.IsHtml, pi.HtmlFile, pi.GraphicFile, pi.Text, String.Empty);
		}


		#region Equals()  GetHashCode()

		/// <summary>Returns true if two FilteredPromptInfos are equal.</summary>
		public override bool Equals(object obj)
		{
			// Any object that is not a FilteredPromptInfo is unequal, including a plain PromptInfo
			// with the same prompt data.
			FilteredPromptInfo filteredPromptInfo = obj as FilteredPromptInfo;
			if (filteredPromptInfo == null)
			{
				return false;
			}
			return Equals(filteredPromptInfo);
		}

		/// <summary>Returns prompt Kind, and filter or prompt info as hash codes.</summary>
		public override int GetHashCode()
		{
			// Both parts hash only fields that Equals compares, so equal instances get equal hash
			// codes.
			return base.GetHashCode() | Filter.GetHashCode();
		}


		/// <summary>Returns true if two PromptInfos are equal.</summary>
		public bool Equals(FilteredPromptInfo fPI)
		{
			// base.Equals binds to the typed PromptInfo overload, which compares the four prompt
			// fields. The filter is then compared with ordinal, case-sensitive string ==.
			return base.Equals(fPI) && fPI.Filter == Filter;
		}
		#endregion
	}


	/// <summary>
	/// Custom type converter used to display a user-friendly connection File Editor
	/// for filtered prompts.
	/// </summary>
	public class FilteredPromptConverter : ConnectionElementConverter
	{
		/// <summary>
		/// Filters the display of property names shown in the property grid.
		/// </summary>
		/// <param name="context">ITypeDescriptorContext</param>
		/// <param name="value">Object</param>
		/// <param name="attributes">Attribute[]</param>
		/// <returns>PropertyDescriptorCollection</returns>
		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
		{
			PropertyDescriptorCollection pdc = base.GetProperties(context, value, attributes);
			// The grid shows only the fields for the current mode: HtmlFile for HTML, GraphicFile
			// and Text otherwise. Filter is always shown.
			if ((value as FilteredPromptInfo).IsHtml)
			{
				return FilterProperties(pdc, new string[] { "IsHtml", "HtmlFile", "Filter" });
			}
			return FilterProperties(pdc, new string[] { "IsHtml", "GraphicFile", "Text", "Filter" });
		}


		/// <summary>
		/// Flag to indicate if a new instance of our object can be created.
		/// </summary>
		public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
		{
			// FilteredPromptInfo has no setters, so every edit in the property grid has to build a
			// new instance through CreateInstance.
			return true;
		}


		/// <summary>
		/// Creates an instance of the custom object from the dictionary of property values.
		/// </summary>
		/// <param name="context">ITypeDescriptorContext</param>
		/// <param name="propertyValues">IDictionary</param>
		/// <returns>Object</returns>
		public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
		{
			// Compose the new object instance with the proper code entry parameters
			return new FilteredPromptInfo(
				(bool)propertyValues["IsHtml"],
				(string)propertyValues["HtmlFile"],
				(string)propertyValues["GraphicFile"],
				(string)propertyValues["Text"],
				(string)propertyValues["Filter"]);
		}
	}

}
