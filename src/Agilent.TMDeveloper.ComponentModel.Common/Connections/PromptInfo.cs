using System;
using System.ComponentModel;				// for DescriptionAttribute
using System.Windows.Forms.Design;			// for FileNameEditor
using System.Drawing.Design;				// for UITypeEditor


namespace Agilent.TMDeveloper.ComponentModel.Connections
{
	/// <summary>
	/// Provides information about what exactly a prompt shows.
	/// </summary>
	public class PromptInfo : ConnectionElement
	{
		/// <summary>
		/// All fields are readonly, so one PromptInfo can be shared by several prompts.
		/// </summary>
		readonly bool m_isHtml;
		readonly string m_graphicFileName;
		readonly string m_htmlFileName;
		readonly string m_text;

		/// <summary>
		/// Initialize the instance with default empty strings.
		/// </summary>
		public PromptInfo()
		{
			// IsHtml stays false by default, so a default instance is a text-and-image prompt with
			// no content.
			m_graphicFileName = String.Empty;
			m_htmlFileName = String.Empty;
			m_text = String.Empty;
		}

		/// <summary>
		/// <para>Initializes an instance of the PromptInfo class with isHtml flag as to whether to use an HTML file or Text-
		/// Image Pair.  Saves the file names in the class members.</para>
		/// </summary>
		/// <remarks>
		/// <para>This really needs to be private but is public for easier testing.  PromptInfo instances are usually created 
		/// in the Prompt class to provide the information required for individual prompts.</para>
		/// </remarks>
		public PromptInfo(bool isHtml, string htmlFile, string graphicFile, string text)
		{
			m_isHtml = isHtml;
			// Replacing null with empty keeps GetHashCode and Equals free of null strings.
			m_htmlFileName = (htmlFile == null) ? String.Empty : htmlFile;
			m_graphicFileName = (graphicFile == null) ? String.Empty : graphicFile;
			m_text = (text == null) ? String.Empty : text;
		}


		/// <summary> 
		/// Returns the IsHtml flag. 
		///</summary>
		[DescriptionAttribute("Defines whether the prompt information is contained in a HTML file or a Graphic and Text.")]
		public bool IsHtml
		{
			get { return m_isHtml; }
		}


		/// <summary> 
		/// Gets the _htmlFileName. 
		/// </summary>
		[
		System.ComponentModel.Editor(typeof(FileNameEditor), typeof(UITypeEditor)),
		DescriptionAttribute("The HTML file that contains the Prompt information.")
		]
		public string HtmlFile
		{
			get { return m_htmlFileName; }
		}

		/// <summary> 
		/// Gets the m_graphicFileName. 
		/// </summary>
		[
		System.ComponentModel.Editor(typeof(FileNameEditor), typeof(UITypeEditor)),
		DescriptionAttribute("The GrpahicFile name associated with the Prompt.")
		]
		public string GraphicFile
		{
			get { return m_graphicFileName; }
		}

		/// <summary> 
		/// Gets the m_text. 
		/// </summary>
		[DescriptionAttribute("The Text information of the Prompt.")]
		public string Text
		{
			get { return m_text; }
		}


		#region GetHashCode()  Equals()

		/// <summary>Returns true if the object is a PromptInfo with equal data.</summary>
		public override bool Equals(object obj)
		{
			// Objects that are not PromptInfo are unequal.
			PromptInfo promptInfo = obj as PromptInfo;
			if (promptInfo == null)
			{
				return false;
			}
			return Equals(promptInfo);
		}

		/// <summary>Returns prompt Kind, and filter or prompt info as hash codes.</summary>
		public override int GetHashCode()
		{
			// Only fields compared in Equals feed the hash, so equal instances get equal hash
			// codes.
			return IsHtml.GetHashCode() | GraphicFile.GetHashCode() | HtmlFile.GetHashCode() | Text.GetHashCode();
		}


		/// <summary>Returns true if two PromptInfos are equal.</summary>
		public bool Equals(PromptInfo prompt)
		{
			// All four fields must match, and strings are compared ordinally and case-sensitively.
			if (prompt.IsHtml == IsHtml && prompt.GraphicFile == GraphicFile && prompt.HtmlFile == HtmlFile && prompt.Text == Text) return true;
			return false;
		}
		#endregion

		/// <summary>
		/// Creates a PromptInfo instance from a FilteredPromptInfo instance
		/// </summary>
		/// <param name="fpi">The FilteredPromptInfo to convert</param>
		/// <returns>A PromptInfo instance representing the input FilteredPromptInfo</returns>
		public static PromptInfo CreateFromFilteredPromptInfo(FilteredPromptInfo fpi)
		{
			// The filter is dropped. Only the prompt content carries over.
			return new PromptInfo(fpi.IsHtml, fpi.HtmlFile, fpi.GraphicFile, fpi.Text);
		}
	}
}
