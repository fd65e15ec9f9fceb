using System;
using System.ComponentModel;				// for TypeConverterAttribute
using System.ComponentModel.Design.Serialization;	// for DesignerSerializerAttribute
using System.Drawing.Design;				// for UITypeEditor
using System.Windows.Forms.Design;			// for FileNameEditor


namespace Agilent.TMDeveloper.ComponentModel.Connections
{
	/// <summary>
	/// Provides information about what exactly a Prompt shows.
	/// </summary>
	[
	TypeConverter(typeof(PromptConverter)),
	DesignerSerializer(typeof(PromptConnectionSerializer), typeof(ConnectionSerializer))
	]
	public class Prompt : ConnectionElement, ICloneable
	{
		/// <summary>
		/// Kind is fixed at construction. Usually only the storage that matches it is set:
		/// m_SimplePrompt for Simple, m_filteredPrompts for Filtered.
		/// </summary>
		readonly PromptKind m_Kind;
		readonly PromptInfo m_SimplePrompt;
		readonly FilteredPromptCollection m_filteredPrompts;

		/// <summary>
		/// Initialize a Prompt instance with no kind and empty data.
		/// </summary>
		public Prompt() 
		{
			m_Kind = PromptKind.None;
			// A None prompt made here still holds an empty PromptInfo, but SimplePrompt refuses
			// access for None either way.
			m_SimplePrompt = new PromptInfo();
		}

		/// <summary> 
		/// Initializes a Prompt instance with the PromptKind specified as a parameter 
		/// </summary>
		/// <param name="kind">
		/// The kind of Prompt.  If Filtered an empty collection of Prompts is created.  
		/// If Simple an empty Prompt is created.  If None both can remain empty.
		/// </param>
		/// <remarks>
		/// A Prompt is used to provide associated information (usually an image file)
		/// for a Path.  A Simple prompt will provide a single image whereas a Filtered
		/// prompt will provide different images based on a filter expression.
		/// </remarks>
		public Prompt(PromptKind kind)
		{
			m_Kind = kind;
			if (kind == PromptKind.Simple)
			{
				m_SimplePrompt = new PromptInfo();
			}
			else if (kind == PromptKind.Filtered)
			{
				m_filteredPrompts = new FilteredPromptCollection();
			}
			else
			{
				// None, and any other value, leaves both the simple prompt and the filtered
				// prompts unset.
				m_filteredPrompts = null;
			}
		}

		/// <summary> 
		/// Initializes a Prompt instance with the PromptKind specified as a parameter and
		/// populates the FilteredPromptCollection with the contents of another FilteredPromptCollection.
		/// </summary>
		/// <param name="kind">
		/// The kind of Prompt.  This must be Filtered if using a FilteredPromptCollection.
		/// </param>
		/// <param name="prompts">
		/// A previously created FilteredPromptCollection that may contain any number of
		/// PromptInfos.
		/// </param>
		/// <remarks>
		/// A Prompt is used to provide associated information (usually an image file)
		/// for a Path.  A Simple prompt will provide a single image whereas a Filtered
		/// prompt will provide different images based on a filter expression.
		/// </remarks>
		public Prompt(PromptKind kind, FilteredPromptCollection prompts)
		{
			// Only Filtered is accepted, because only m_filteredPrompts is filled here.
			if (kind != PromptKind.Filtered)
			{
				throw new ArgumentException("Invalid value for 'kind'.");
			}
			m_Kind = PromptKind.Filtered;
			// The entries are copied into a new collection, so adding to or removing from the
			// argument later does not change this prompt.
			m_filteredPrompts = new FilteredPromptCollection();
			m_filteredPrompts.AddRange(prompts);
		}

		/// <summary> 
		/// Initializes a Prompt instance with the PromptKind specified as a parameter and
		/// initializes the Prompt information from either a HTML file or a text, image pair.
		/// </summary>
		/// <param name="kind">
		/// The kind of Prompt.  This must be Simple if using a PromptInfo.
		/// </param>
		/// <param name="isHtml">
		/// Denotes whether the prompt information to use is contained in an HTML file or 
		/// in a text - image pair.</param>
		/// <param name="htmlFile">
		/// The file name of the HTML file to use.  An empty string (not null) if using 
		/// the text and image.
		/// </param>
		/// <param name="graphicFile">
		/// The graphic file name to use.  An empty string (not null) if using the 
		/// HTML file.
		/// </param>
		/// <param name="text">
		/// The text to display.  An empty string (not null) if using the HTML file.
		/// </param>
		/// <remarks>
		/// A Prompt is used to provide associated information (usually an image file)
		/// for a Path.  A Simple prompt will provide a single image whereas a Filtered
		/// prompt will provide different images based on a filter expression.
		/// </remarks>
		public Prompt(PromptKind kind, bool isHtml, string htmlFile, string graphicFile, string text)
		{
			if (kind != PromptKind.Simple)
			{
				throw new ArgumentException("Invalid value for 'kind'.");
			}
			m_Kind = PromptKind.Simple;
			// PromptInfo replaces null strings with empty ones.
			m_SimplePrompt = new PromptInfo(isHtml, htmlFile, graphicFile, text);
		}

		/// <summary> 
		/// Initializes a Prompt instance with the PromptKind specified as a parameter using
		/// an existing instance of a PromptInfo
		/// </summary>
		/// <param name="kind">
		/// The kind of Prompt.  This must be Simple if using a PromptInfo.
		/// </param>
		/// <param name="promptInfo">
		/// The instance of the PromptInfo to be used.
		/// </param>
		/// <remarks>
		/// A Prompt is used to provide associated information (usually an image file)
		/// for a Path.  A Simple prompt will provide a single image whereas a Filtered
		/// prompt will provide different images based on a filter expression.
		/// </remarks>
		public Prompt(PromptKind kind, PromptInfo promptInfo)
		{
			if (kind != PromptKind.Simple)
			{
				throw new ArgumentException("Invalid value for 'kind'.");
			}
			m_Kind = kind;
			// The PromptInfo is kept by reference. Its fields are readonly, so sharing it between
			// prompts cannot change either prompt.
			m_SimplePrompt = promptInfo;
		}

		/// <summary>
		/// Indicates whether the prompt is Simple or Filtered.
		/// </summary>
		[DescriptionAttribute("The Prompt Kind. Should be set to Simple or Filtered to enter prompt information.")]
		public PromptKind Kind
		{
			get { return m_Kind; }
		}

		/// <summary>
		/// Returns a collection of Filtered prompts if this is a Filtered Prompt.  
		/// </summary>
		[DescriptionAttribute("Defines a Collection of prompts that are Filtered to provide different prompt based on different runtime configuration.")]
		public virtual FilteredPromptCollection FilteredPrompts
		{
			// This is null for Simple and None prompts.
			get { return (m_Kind == PromptKind.Filtered) ? m_filteredPrompts : null; }
		}

		/// <summary>
		/// Returns a PromptInfo instance if this is a Simple Prompt.  Otherwise 
		/// throws an InvalidOperationException.  This is to allow derived classes to override
		/// the returned object.
		/// </summary>
		[BrowsableAttribute(false)]
		protected virtual PromptInfo SimplePrompt
		{
			get
			{
				// This throws for None as well as Filtered. IsHtml, HtmlFile, GraphicFile and Text
				// all go through here, so they may only be read on Simple prompts.
				if (m_Kind != PromptKind.Simple)
				{
					throw new InvalidOperationException("Cannot access SimplePrompt.");
				}
				return m_SimplePrompt;
			}
		}


		/// <summary>
		/// Indicates whether the simple prompt is an HTML file or a text - image pair.	
		/// </summary> 
		[DescriptionAttribute("Defines whether the prompt information is contained in a HTML file or a Graphic and Text.")]
		public bool IsHtml
		{
			get { return SimplePrompt.IsHtml; }
		}


		/// <summary>
		/// The file name of the HTML file.	
		/// </summary>
		[
		EditorAttribute(typeof(HtmlFileNameEditor), typeof(UITypeEditor)),
		DescriptionAttribute("The HTML file that contains the Prompt information.")
		]
		public string HtmlFile
		{
			get { return SimplePrompt.HtmlFile; }
		}


		/// <summary>
		/// The file name of the graphic file.  
		/// </summary>
		[
		EditorAttribute(typeof(GraphicFileNameEditor), typeof(UITypeEditor)),
		DescriptionAttribute("The GrpahicFile name associated with the Prompt.")
		]
		public string GraphicFile
		{
			get { return SimplePrompt.GraphicFile; }
		}


		/// <summary>
		/// The text used to display the prompt.  
		/// </summary>
		[DescriptionAttribute("The Text information of the Prompt.")]
		public string Text
		{
			get { return SimplePrompt.Text; }
		}


		#region ICloneable Members
		object ICloneable.Clone()
		{
			return Clone();
		}
		#endregion



		#region Equals()  GetHashCode()
/// <summary>
/// Returns the PromptInfo that applies for the given filter provider.
/// </summary>
		public PromptInfo GetPrompt(IFilterProvider filterProvider)
		{
			// A None prompt has no prompt to show.
			if (Kind == PromptKind.None)
			{
				return null;
			}
			if (Kind == PromptKind.Simple)
			{
				// This reads the field directly, so an override of SimplePrompt in a derived class
				// does not affect which prompt is returned here.
				return m_SimplePrompt;
			}
			else if (Kind == PromptKind.Filtered)
			{
				// Choosing among the filtered entries is left to the collection and the provider.
				return FilteredPrompts.GetPrompt(filterProvider);
			}
			return null;
		}

		/// <summary>Returns true if the object is a Prompt with equal data.</summary>
		public override bool Equals(object obj)
		{
			Prompt prompt = obj as Prompt;
			if (prompt == null)
			{
				return false;
			}
			return Equals(prompt);
		}

		/// <summary>Returns prompt Kind, and filter or prompt info as hash codes.</summary>
		public override int GetHashCode()
		{
			if (Kind == PromptKind.Filtered)
			{
				return Kind.GetHashCode() | FilteredPrompts.GetHashCode();
			}
			else if (Kind == PromptKind.Simple)
			{
				// The Simple fields are read only under this branch, because they throw for other
				// kinds.
				return Kind.GetHashCode() | IsHtml.GetHashCode() | GraphicFile.GetHashCode() | HtmlFile.GetHashCode() | Text.GetHashCode();
			}
			return Kind.GetHashCode();
		}

		/// <summary>Returns true if two Prompts are equal.</summary>
		public bool Equals(Prompt prompt)
		{
			// The kinds must match. Simple compares the four prompt fields, Filtered compares the
			// collections, and two None prompts are equal by kind alone.
			if (prompt.Kind == Kind
				&& ((prompt.Kind != PromptKind.Simple)
					|| (prompt.IsHtml == IsHtml && prompt.GraphicFile == GraphicFile && prompt.HtmlFile == HtmlFile && prompt.Text == Text))
				&& ((prompt.Kind != PromptKind.Filtered) || prompt.FilteredPrompts.Equals(FilteredPrompts)))
			{
				return true;
			}
			return false;
		}
#endregion
		/// <summary>
		/// Returns a cloned instance of of the Prompt.
		/// </summary>
		public Prompt Clone()
		{
			Prompt prompt;
			if (Kind == PromptKind.None)
			{
				prompt = new Prompt();
			}
			else if (Kind == PromptKind.Simple)
			{
				// The PromptInfo is shared, not copied. It is immutable, so the clone stays
				// independent.
				prompt = new Prompt(Kind, this.m_SimplePrompt);
			}
			else if (Kind == PromptKind.Filtered)
			{
				// The collection is cloned, so the new prompt does not share this one's list.
				FilteredPromptCollection fpc = this.m_filteredPrompts.Clone();
				prompt = new Prompt(Kind, fpc);
			}
			else
			{
				// An unknown kind gives no clone.
				prompt = null;
			}
			return prompt;
		}
	}


	/// <summary>
	/// Provides a file name editor for graphic files.
	/// </summary>
	/// <exclude/>
	class GraphicFileNameEditor : FileNameEditor
	{
		/// <summary>
		/// Specifies what types of files are acceptable.
		/// </summary>
		/// <param name="openFileDialog">Standard OpenFileDialog from base class.</param>
		protected override void InitializeDialog(System.Windows.Forms.OpenFileDialog openFileDialog)
		{
			// If graphics is used, provide a list of acceptable methods for browse
			const string filterString = "Image Files(*.bmp;*.gif;*.jpg;*.jpeg;*.pcx;*.tif;*.png)|*.bmp;*.gif;*.jpg;*.jpeg;*.pcx;*.tif;*.png|All files (*.*)|*.*";

			// The base setup runs first, so the image filter set next replaces whatever filter it
			// set.
			base.InitializeDialog(openFileDialog);
			openFileDialog.Filter = filterString;
		}
	}


	/// <summary>
	/// Provides a file name editor for HTML files.
	/// </summary>
	/// <exclude/>
	class HtmlFileNameEditor : FileNameEditor
	{
		/// <summary>
		/// Specifies what types of files are acceptable.
		/// </summary>
		/// <param name="openFileDialog">Standard OpenFileDialog from base class.</param>
		protected override void InitializeDialog(System.Windows.Forms.OpenFileDialog openFileDialog)
		{
			// If HTML is chosen, then provide a browser for HTML files
			const string filterString = "Web Pages(*.htm;*.html)|*.htm;*.html|All files (*.*)|*.*";

			// The base setup runs first, so the HTML filter set next replaces whatever filter it
			// set.
			base.InitializeDialog(openFileDialog);
			openFileDialog.Filter = filterString;
		}
	}
}
