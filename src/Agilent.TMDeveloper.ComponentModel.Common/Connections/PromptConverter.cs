using System;
using System.Collections;										// for IDictionary
using System.ComponentModel;									// for TypeConverter
using System.Globalization;										// for CultureInfo
using Agilent.TMDeveloper.ComponentModel.Properties;					// for localized resources


namespace Agilent.TMDeveloper.ComponentModel.Connections
{
	/// <summary>
	/// Custom type converter used to display a user-friendly connection File Editor
	/// for prompts.
	/// </summary>
	public class PromptConverter : ConnectionElementConverter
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

			// Sanity check
			Prompt prompt = value as Prompt;
			if (prompt == null)
			{
				// Values that are not Prompts get every property, unfiltered.
				return pdc;
			}

			// Filter the display based on the Kind type
			PromptKind kind = prompt.Kind;
			switch(kind)
			{
				case PromptKind.Simple:
					// IsHtml is safe to read here only because the kind is Simple. For other kinds
					// it throws.
					if (prompt.IsHtml)
					{
						pdc = FilterProperties(pdc, new string[] { "Kind", "IsHtml", "HtmlFile" });
					}
					else
					{
						pdc = FilterProperties(pdc, new string[] { "Kind", "IsHtml", "GraphicFile", "Text" });
					}
					break;
				case PromptKind.Filtered:
					pdc = FilterProperties(pdc, new string[] { "Kind", "FilteredPrompts" });
					break;
				case PromptKind.None:
					// Assumes all None kind have the same properties
					pdc = FilterProperties(pdc, new string[] { "Kind" });
					break;
			}
			return pdc;
		}


		/// <summary>
		/// Flag to indicate if a new instance of our object can be created.
		/// </summary>
		public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
		{
			// Prompt has no setters, so every grid edit rebuilds the prompt through
			// CreateInstance.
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
			// Kind is in every filtered list, so it is always present in propertyValues.
			PromptKind kind = (PromptKind)propertyValues["Kind"];
			FilteredPromptCollection fpCollection = null;
			PromptInfo pi = null;

			// Acquire the data
			if (propertyValues.Contains("FilteredPrompts"))
			{
				// At most one group is present, because GetProperties shows either FilteredPrompts
				// or the simple fields.
				fpCollection = (FilteredPromptCollection)propertyValues["FilteredPrompts"];
			}
			else if (propertyValues.Contains("IsHtml"))
			{
				bool isHtml = (bool)propertyValues["IsHtml"];
				// Only the fields of the chosen mode are kept. For example, an HTML prompt drops
				// any GraphicFile and Text.
				string htmlFile = isHtml ? (string)propertyValues["HtmlFile"] : String.Empty;
				string graphicFile = isHtml ? String.Empty : (string)propertyValues["GraphicFile"];
				string text = isHtml ? String.Empty : (string)propertyValues["Text"];
				pi = new PromptInfo(isHtml, htmlFile, graphicFile, text);
			}

			// Compose the new object instance with the proper code entry parameters
			if (kind == PromptKind.Simple)
			{
				if (pi != null)
				{
					// If the user switched from Filtered to Simple, the first filtered entry below
					// is reused without its filter. An empty collection falls through to an empty
					// Simple prompt.
					return new Prompt(kind, pi);
				}
				else if (fpCollection != null && fpCollection.Count > 0)
				{
					// Support changing kind without entering all the new data
					return new Prompt(PromptKind.Simple, PromptInfo.CreateFromFilteredPromptInfo(fpCollection[0]));
				}
			}
			else if (kind == PromptKind.Filtered)
			{
				if (fpCollection != null)
				{
					return new Prompt(kind, fpCollection);
				}
				else if (pi != null)
				{
					// When switching from Simple to Filtered, the old content becomes the single
					// filtered entry, with an empty filter.
					Prompt prompt = new Prompt(PromptKind.Filtered);
					prompt.FilteredPrompts.Add(FilteredPromptInfo.CreateFromPromptInfo(pi));
					return prompt;
				}
			}
			// Else no prompt at all
			return new Prompt(kind);
		}


		/// <summary>
		/// Converts the value to a string value if the object is a Prompt object
		/// </summary>
		/// <param name="context"></param>
		/// <param name="culture">Current _culture_.</param>
		/// <param name="value">Prompt instance.</param>
		/// <param name="destinationType">string.</param>
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			// Test for our right objects
			if (destinationType == typeof(string))
			{
				Prompt prompt = value as Prompt;

				if (prompt != null)
				{
					// For example, a filtered prompt shows as "(Filtered)".
					return string.Format("({0})", prompt.Kind);
				}
				else
				{
					// A null or non-Prompt value shows as an empty string.
					return String.Empty;
				}
			}
			// Call the base object for other undefined conversions
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
}
