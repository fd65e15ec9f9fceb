/*
 * Gives the property grid a modal dialog for editing a filter expression string. EditValue gets
 * the editor service from the provider, shows the form that CreateForm builds, and returns the
 * edited text only when the dialog closes with OK. It finds the text box by the name "Expression",
 * which ties the two methods together.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace Agilent.TMDeveloper.ComponentModel.Utility
{
	/// <summary>
	/// Edits the C# filter expression of a connection element in a dialog that shows the property's
	/// <see cref="FilterExpressionHelpAttribute"/> text.
	/// </summary>
	public class FilterExpressionEditor : UITypeEditor
	{
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.Modal;
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			// Without a provider or an editor service the value is returned unchanged.
			IWindowsFormsEditorService editorService = provider == null ? null : (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
			if (editorService == null)
			{
				return value;
			}
			// The text is read inside the using block, before the form is disposed.
			using (Form form = CreateForm(context, value as string))
			{
				return editorService.ShowDialog(form) == DialogResult.OK ? form.Controls["Expression"].Text : value;
			}
		}

		/// <summary>Builds the dialog: the help text, the expression and OK/Cancel buttons.</summary>
		internal static Form CreateForm(ITypeDescriptorContext context, string expression)
		{
			// The help text is empty when the context, its property descriptor or the attribute is
			// missing.
			FilterExpressionHelpAttribute help = context == null || context.PropertyDescriptor == null ? null
				: (FilterExpressionHelpAttribute)context.PropertyDescriptor.Attributes[typeof(FilterExpressionHelpAttribute)];
			Form form = new Form { Text = "Filter Expression", Width = 500, Height = 300 };
			TextBox text = new TextBox { Name = "Expression", Multiline = true, Dock = DockStyle.Fill, Text = expression ?? string.Empty };
			Label label = new Label { Name = "Help", Dock = DockStyle.Top, Height = 60, Text = help == null ? string.Empty : help.HelpText };
			// Right-to-left flow puts Cancel, which is added first, at the right edge, with OK to
			// its left.
			FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 35, FlowDirection = FlowDirection.RightToLeft };
			Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
			Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
			buttons.Controls.Add(cancel);
			buttons.Controls.Add(ok);
			// Enter in the multiline box triggers OK, and Escape triggers Cancel.
			form.AcceptButton = ok;
			form.CancelButton = cancel;
			// The Fill box is added first; docking runs from the last added control, so the label
			// and the buttons claim their edges and the box takes what remains.
			form.Controls.Add(text);
			form.Controls.Add(label);
			form.Controls.Add(buttons);
			return form;
		}
	}
}
