namespace Agilent.TMFramework.ComponentModel.Utility
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Drawing;
	using System.Drawing.Design;
	using System.Windows.Forms;
	using System.Windows.Forms.Design;

	/// <summary>
	/// UI Type Editor for Enum types that could have flags (indicated by the FlagsAttribute).
	/// </summary>
	/// <remarks>
	/// To use this UI type editor, implement the Flags enum (with its FlagsAttribute) and the property
	/// (with its TypeConverterAttribute.  For example:
	/// 
	/// [Flags]
	/// public enum MyFlags {None=0, On1=2, On2=4, On3=8, On4=16, On5=32, On6=64, All=126}
	/// 
	/// [TypeConverter(typeof(Agilent.TMFramework.ComponentModel.Utility.FlagsEnumConverter))]
	/// [Editor(typeof(Agilent.TMFramework.ComponentModel.Utility.FlagsEnumUITypeEditor),typeof(UITypeEditor))]
	/// 	public MyFlags ExampleProperty
	/// [...Getter/Setter]
	/// 
	/// Use the FlagsEnumUITypeEditor (your test module must reference the TMFramework.Core assembly).
	/// </remarks>
	public class FlagsCheckBoxControl : UserControl
	{
		#region Designer Variables
		private CheckedListBox checkedListBox1;
		private Button clearButton;
		private Button closeButton;
		private IWindowsFormsEditorService m_edSvc;
		private Panel panel1;
		#endregion

		#region Fields
		/// <summary>
		/// Stays Cancel unless Close, a double-click or Return sets OK. EditValue applies the
		/// selection only on OK.
		/// </summary>
		private DialogResult m_dialogResult = DialogResult.Cancel;
		#endregion

		/// <summary>
		/// A constructor for FlagsControl
		/// </summary>
		public FlagsCheckBoxControl()
		{
			// This constructor leaves m_edSvc null, so Close and double-click do nothing and the
			// result stays Cancel.
			this.InitializeComponent();
		}

		/// <summary>
		/// A constructor for FlagsControl
		/// </summary>
		/// <param name="edSvc">The IWindowsFormsEditorService</param>
		/// <param name="items">The items</param>
		/// <param name="selectedItems">The selected items</param>
		public FlagsCheckBoxControl(IWindowsFormsEditorService edSvc, string[] items, IEnumerable<string> selectedItems)
		{
			this.InitializeComponent();
			m_edSvc = edSvc;
			// m_edSvc must be set before Initialize so the control is complete as soon as it is
			// built.
			this.Initialize(items, selectedItems);
		}

		/// <summary>
		/// Gets the checked items
		/// </summary>
		public string[] SelectedItems
		{
			get
			{
				ArrayList items = new ArrayList();
				for (int i = 0; i < checkedListBox1.Items.Count; i++)
				{
					// Only fully checked items are returned; indeterminate items are left out.
					if (checkedListBox1.GetItemCheckState(i) == CheckState.Checked)
						items.Add(checkedListBox1.Items[i]);
				}

				return (string[])items.ToArray(typeof(string));
			}
		}

		/// <summary>
		/// Gets the dialog result for the control
		/// </summary>
		public DialogResult DialogResult
		{
			get 
			{ return this.m_dialogResult; }
		}

		#region Private
		private void InitializeComponent()
		{
			this.clearButton = new System.Windows.Forms.Button();
			this.panel1 = new System.Windows.Forms.Panel();
			this.closeButton = new System.Windows.Forms.Button();
			this.checkedListBox1 = new System.Windows.Forms.CheckedListBox();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// clearButton
			// 
			this.clearButton.BackColor = System.Drawing.SystemColors.Control;
			this.clearButton.Dock = System.Windows.Forms.DockStyle.Left;
			this.clearButton.Location = new System.Drawing.Point(0, 0);
			this.clearButton.Name = "clearButton";
			this.clearButton.Size = new System.Drawing.Size(144, 24);
			this.clearButton.TabIndex = 2;
			this.clearButton.Text = "Clea&r";
			this.clearButton.Click += new System.EventHandler(this.clearButton_Click);
			// 
			// panel1
			// 
			this.panel1.BackColor = System.Drawing.SystemColors.ControlDark;
			this.panel1.Controls.Add(this.closeButton);
			this.panel1.Controls.Add(this.clearButton);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panel1.Location = new System.Drawing.Point(0, 160);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(288, 24);
			this.panel1.TabIndex = 3;
			// 
			// closeButton
			// 
			this.closeButton.BackColor = System.Drawing.SystemColors.Control;
			this.closeButton.Dock = System.Windows.Forms.DockStyle.Fill;
			this.closeButton.Location = new System.Drawing.Point(144, 0);
			this.closeButton.Name = "button2";
			this.closeButton.Size = new System.Drawing.Size(144, 24);
			this.closeButton.TabIndex = 3;
			this.closeButton.Text = "&Close";
			this.closeButton.Click += new System.EventHandler(this.closeButton_Click);
			// 
			// checkedListBox1
			// 
			this.checkedListBox1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.checkedListBox1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.checkedListBox1.Size = new System.Drawing.Size(288, 160);
			this.checkedListBox1.TabIndex = 1;
			this.checkedListBox1.DoubleClick += new System.EventHandler(this.checkedListBox1_DoubleClick);
			this.checkedListBox1.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.checkedListBox1.CheckOnClick = true;
			this.checkedListBox1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.checkedListBox1.IntegralHeight = false;
			this.checkedListBox1.Name = "checkedListBox1";
			this.checkedListBox1.Size = new System.Drawing.Size(296, 160);
			// 
			// FlagsCheckBoxControl
			// 
			this.Controls.Add(this.checkedListBox1);
			this.Controls.Add(this.panel1);
			this.Name = "FlagsCheckBoxControl";
			this.Size = new System.Drawing.Size(288, 184);
			this.Load += new System.EventHandler(this.FlagsCheckBoxControl_Load);
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Clean resources
		/// </summary>
		/// <param name="disposing">Whether managed resources are being released</param>
		protected override void Dispose(bool disposing)
		{
			// Drops the editor service so a later click or double-click cannot call CloseDropDown
			// on it.
			if (disposing)
				m_edSvc = null;

			base.Dispose(disposing);
		}

		private void Initialize(string[] items, IEnumerable<string> selectedItems)
		{
			this.checkedListBox1.Items.AddRange(items);
			foreach (string item in selectedItems)
			{
				// Names not in the list are skipped. These include None and an empty string left
				// by Split.
				int index = this.checkedListBox1.Items.IndexOf(item);
				if (index >= 0)
					this.checkedListBox1.SetItemChecked(index, true);
			}

			// Re-size textbox to fit items
			float neededWidth = 0;
			Graphics graph = checkedListBox1.CreateGraphics();
			foreach (string item in items)
				neededWidth = Math.Max(neededWidth, graph.MeasureString(item, this.Font).Width);
			graph.Dispose();
			// Adds 15 pixels to the widest measured item. For example, a widest width of 120.6
			// truncates to 120 and gives 135.
			this.Width = (int)neededWidth + 15;
		}

		private void clearButton_Click(object sender, EventArgs e)
		{
			for (int i = 0; i < this.checkedListBox1.Items.Count; i++)
			{
				this.checkedListBox1.SetItemChecked(i, false);
			}
		}

		private void FlagsCheckBoxControl_Load(object sender, EventArgs e)
		{
			// Clear takes about half the width, rounded up; closeButton fills the rest. At 288
			// pixels wide, (288 + 7) / 2 = 147.
			this.clearButton.Width = (this.Width + 7) / 2;
		}

		private void closeButton_Click(object sender, EventArgs e)
		{
			if (m_edSvc != null)
			{
				// OK is set before closing because DropDownControl returns as soon as the
				// drop-down closes, and EditValue reads the result then.
				this.m_dialogResult = DialogResult.OK;
				m_edSvc.CloseDropDown();
			}
		}

		private void checkedListBox1_DoubleClick(object sender, EventArgs e)
		{
			if (m_edSvc != null)
			{
				this.m_dialogResult = DialogResult.OK;
				m_edSvc.CloseDropDown();
			}
		}

		/// <summary>
		/// A ctrl-a / return keypress will trigger a list selecting all of the items.
		/// This is a work around to get the dialog to close
		/// </summary>
		/// <param name="keyData">The key pressed</param>
		/// <returns>Whether the key was processed</returns>
		protected override bool ProcessDialogKey(Keys keyData)
		{
			// Return marks OK before base handling, which may close the drop-down, so the
			// selection is applied.
			if (keyData == Keys.Return)
				this.m_dialogResult = DialogResult.OK;
			return base.ProcessDialogKey(keyData);
		}
		#endregion
	}
	#region FlagsEnumUITypeEditor
	/// <summary>
	/// FlagsEnumUITypeEditor class.
	/// </summary>
	/// <remarks>
	/// To use this UI type editor, implement the Flags enum (with its FlagsAttribute) and the property
	/// (with its TypeConverterAttribute:  For example:
	/// 
	/// [Flags]
	/// public enum MyFlags {None=0, On1=2, On2=4, On3=8, On4=16, On5=32, On6=64, All=126}
	/// 
	/// [TypeConverter(typeof(Agilent.TMFramework.ComponentModel.Utility.FlagsEnumConverter))]
	/// [Editor(typeof(Agilent.TMFramework.ComponentModel.Utility.FlagsEnumUITypeEditor),typeof(UITypeEditor))]
	/// 	public MyFlags ExampleProperty
	/// [...Getter/Setter]
	/// 
	/// Use the FlagsEnumUITypeEditor (your test module must reference the TMFramework.Core assembly).
	/// </remarks>
	public class FlagsEnumUITypeEditor : UITypeEditor
	{
		/// <summary>
		/// Used to specify the editor as a drop down box.
		/// </summary>
		/// <param name="context">The context</param>
		/// <returns>The edit style</returns>
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.DropDown;
		}

		/// <summary>
		/// Used to edited value of the property
		/// </summary>
		/// <param name="context">The context</param>
		/// <param name="provider">The service provider</param>
		/// <param name="value">The current value</param>
		/// <returns>The generated value </returns>
		public override object EditValue
			(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			// With no provider or no editor service, the value is returned unchanged.
			if (provider != null)
			{
				IWindowsFormsEditorService editorService =
					(IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));

				if (editorService != null)
				{
					// value must not be null, because its type is read here and again for
					// Enum.Parse.
					ArrayList stringArray = new ArrayList(Enum.GetNames(value.GetType()));
					// None cannot be checked. An empty selection maps back to the name None below,
					// so the enum must define None or Enum.Parse throws ArgumentException.
					stringArray.Remove("None");
					string[] items = (string[])stringArray.ToArray(typeof(string));

					Enum flag = value as Enum;
					string textval = string.Empty;
					if (flag != null)
					{
						// The F format lists set flags as, for example, "On1, On3". A zero value
						// formats as "None", which matches no item.
						textval = flag.ToString("F");
					}

					// Spaces are stripped so that Split(',') yields exact names, for example
					// ["On1", "On3"].
					textval = textval.Replace(" ", "");
					FlagsCheckBoxControl flagControl =
						new FlagsCheckBoxControl(editorService, items, textval.Split(','));

					// Blocks until the drop-down closes.
					editorService.DropDownControl(flagControl);
					// Any other way of closing leaves value as it was.
					if (flagControl.DialogResult == DialogResult.OK)
					{
						string selected = "None";
						if (flagControl.SelectedItems.Length > 0)
						{
							string text = string.Empty;
							bool first = true;
							foreach(string item in flagControl.SelectedItems)
							{
								if (first)
								{
									text = item;
									first = false;
								}
							
								text = text + ", " + item;
							}
							selected = text;
						}

						// Enum.Parse accepts comma-separated names, ignores case here, and
						// combines the names with bitwise OR.
						value = Enum.Parse(value.GetType(), selected, true);
					}
				}
			}

			return value;
		}
	}
	#endregion
}
