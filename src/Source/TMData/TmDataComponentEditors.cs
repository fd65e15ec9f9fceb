/*
 * Property-grid support for data components. The converter shows a component as its class name and
 * row count and still expands into its properties. The editor opens a component's table view in a
 * modal grid dialog with some columns hidden. The editor always returns the object it was given,
 * never a replacement.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Globalization;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Agilent.TMDeveloper.ComponentModel.Data;

namespace Agilent.TMDeveloper.ComponentModel.Utility
{
    /// <summary>
    /// Shows a data component in the property grid as its type and row count.
    /// </summary>
    public class TmDataComponentTypeConverter : ExpandableObjectConverter
    {
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            TmDataComponent data = value as TmDataComponent;
            if (data != null && destinationType == typeof(string))
            {
                // For example, a component whose class is named Limits and which holds 12 rows
                // shows as "Limits (12 rows)". Any other value or target type falls back to the
                // expandable converter.
                return string.Format(CultureInfo.CurrentCulture, "{0} ({1} rows)", data.GetType().Name, data.RowCount);
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }

    /// <summary>
    /// Opens a data component's table in a grid from the property grid.
    /// </summary>
    public class TmDataComponentUITypeEditor : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            ITmDataTableView table = value as ITmDataTableView;
            // Without a provider or an editor service, or when the value offers no table view, the
            // value comes back unchanged and no dialog opens.
            IWindowsFormsEditorService editorService = provider == null ? null : (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
            if (table == null || editorService == null)
            {
                return value;
            }
            using (Form form = new Form())
            using (DataGridView grid = new DataGridView())
            {
                form.Text = value.GetType().Name;
                grid.Dock = DockStyle.Fill;
                grid.DataSource = table.GetView();
                form.Controls.Add(grid);
                // Hiding waits for DataBindingComplete because the grid has no generated columns
                // until binding finishes. Names with no matching column are skipped, and each name
                // is cast to string.
                grid.DataBindingComplete += delegate
                {
                    foreach (object name in table.HiddenColumnNames)
                    {
                        if (grid.Columns.Contains((string)name)) grid.Columns[(string)name].Visible = false;
                    }
                };
                editorService.ShowDialog(form);
            }
            return value;
        }
    }
}
