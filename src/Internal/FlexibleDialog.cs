namespace UIBuilder.Internal {
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using UIBuilder.Internal.Control;
using UIBuilder.Internal.Widget;

using System;
using System.Resources;

/// <summary>
/// The class to render the actual Window.  The parsing of the XML, the
/// creation of the GUI elements, and the handling of callbacks are all
/// in here.
/// </summary>
public class FlexibleDialog : Form, IFlexibleDialog
{
	// constants

private const int MINIMUM_HEIGHT = 75; // extra height for cancel and OK buttons
private const int PADDING = 5; // amount of space in between widgets
private const int INITIAL_TAB_INDEX = 3; // Location where dynamically allocated tab orders begin

	// maches UI elements to script callbacks and dependencies
private Hashtable m_ControlToTagMap = new Hashtable();
private Hashtable m_ControlToCondMap = new Hashtable();

  private System.Windows.Forms.Button m_OKBtn;
  private System.Windows.Forms.Button m_CancelBtn;

	// code to render UI
  private LayoutFileParser m_LayoutParser;
	private IFlexItemCallback m_CallbackListener = null;
	private ISubmitCallback m_SubmitCallback = null;
  private System.Windows.Forms.Label m_WarningIcon;
  private System.Windows.Forms.ToolTip m_Tooltip;


  
  private System.ComponentModel.IContainer components;
  
  	/// <summary>
 /// Constructor for the Dialog
  /// </summary>
  internal FlexibleDialog()
  {
    //
    // Required for Windows Form Designer support
    //
    InitializeComponent();

		// The layout's window title replaces this in DecorateDialog.
		Text = "Flexible Dialog";

    // default size when no dimensions are specified
    this.Size = new System.Drawing.Size(300, 300);
    
    // make room for the default widgets (cancel, ok, warning)
    this.Height += MINIMUM_HEIGHT;    
  }

  /// <summary>
  /// Clean up any resources being used.
  /// </summary>
  protected override void Dispose( bool disposing )
  {
    if (disposing && components != null)
    {
      components.Dispose();
    }
    base.Dispose( disposing );
  }

  #region Windows Form Designer generated code
  /// <summary>
  /// Required method for Designer support - do not modify
  /// the contents of this method with the code editor.
  /// </summary>
  private void InitializeComponent()
  {
    this.components = new System.ComponentModel.Container();
    System.Resources.ResourceManager resources = new System.Resources.ResourceManager( typeof( FlexibleDialog ) );
    this.m_OKBtn = new System.Windows.Forms.Button();
    this.m_CancelBtn = new System.Windows.Forms.Button();
    this.m_WarningIcon = new System.Windows.Forms.Label();
    this.m_Tooltip = new System.Windows.Forms.ToolTip(this.components);
    this.SuspendLayout();
    // 
    // m_OKBtn
    // 
    this.m_OKBtn.Location = new System.Drawing.Point(128, 232);
    this.m_OKBtn.Name = "m_OKBtn";
    this.m_OKBtn.TabIndex = 1;
    this.m_OKBtn.Text = "&OK";
    this.m_OKBtn.Click += new System.EventHandler(this.m_OKBtn_Click);
    // 
    // m_CancelBtn
    // 
    this.m_CancelBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
    this.m_CancelBtn.Location = new System.Drawing.Point(208, 232);
    this.m_CancelBtn.Name = "m_CancelBtn";
    this.m_CancelBtn.TabIndex = 2;
    this.m_CancelBtn.Text = "&Cancel";
    // 
    // m_WarningIcon
    // 
    this.m_WarningIcon.Image = ((System.Drawing.Image)(resources.GetObject( "m_WarningIcon.Image" )));
    this.m_WarningIcon.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
    this.m_WarningIcon.Location = new System.Drawing.Point(16, 232);
    this.m_WarningIcon.Name = "m_WarningIcon";
    this.m_WarningIcon.Size = new System.Drawing.Size(32, 24);
    this.m_WarningIcon.TabIndex = 7;
    this.m_WarningIcon.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
    this.m_WarningIcon.Visible = false;
    // 
    // FlexibleDialog
    // 
    this.AcceptButton = this.m_OKBtn;
    this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
    this.CancelButton = this.m_CancelBtn;
    this.ClientSize = new System.Drawing.Size(292, 264);
    this.Controls.Add(this.m_WarningIcon);
    this.Controls.Add(this.m_CancelBtn);
    this.Controls.Add(this.m_OKBtn);
    this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
    this.MaximizeBox = false;
    this.MinimizeBox = false;
    this.Name = "FlexibleDialog";
    this.ShowInTaskbar = false;
    this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
    this.Text = "FlexibleDialog";
    this.ResumeLayout( false );

  }
  #endregion

	/// <summary>
	/// once the dialog has un-hidden itself, the startup
	/// widgets have been resized, so we can now update their position accordingly.  The MINIMUM_HEIGHT
	/// is the amount of room left at the bottom of the dialog for these controls, but before the
	/// layout has been loaded, the height is wrong, and we cannot properly position the widgets.
	/// </summary>
	protected void InitDefaultWidgets()
	{
		m_WarningIcon.Top = Height - 60;
		m_WarningIcon.Left = Left + 10;

		// Places Cancel 15 pixels into the bottom MINIMUM_HEIGHT band. For example, Height 375
		// gives Top 315.
		m_CancelBtn.Top = Height - MINIMUM_HEIGHT + 15;
		m_CancelBtn.Left = Right - m_CancelBtn.Width - 20;
		m_CancelBtn.TabIndex = 2;

		m_OKBtn.Top = m_CancelBtn.Top;
		// OK sits to the left of Cancel, separated by PADDING.
		m_OKBtn.Left = m_CancelBtn.Left - m_OKBtn.Width - PADDING;
		m_OKBtn.TabIndex = 1;

		// Forces an immediate repaint so the repositioned buttons show at once.
		Update();
	}

	/// <summary>
	/// Displays the dialog modally, and registers the callback to be called when the user submits changes
	/// </summary>
	/// <param name="submitCallback">Callback for user Submit.  The callback passes all flex messages 
	/// that correspond to the UI.  The UI is considered compatible if the callback returns TRUE, in which
	/// case the dialog is dismissed.  If the callback
	/// returns FALSE, the dialog remains open for further changes.
	/// </param>
	/// <param name="autoSubmit">if true, the dialog automatically perform the Submit with current values and close without user input</param>
	/// <returns>DialogResult.OK if the user exited and submitted the dialog successfully, DialogResult.Cancel otherwise</returns>
	public DialogResult DisplayDialog(ISubmitCallback submitCallback, bool autoSubmit)
	{
		this.m_SubmitCallback = submitCallback;

		if ( autoSubmit )
		{
			// Runs the OK handler without ever showing the form. The result is whatever that
			// handler leaves in DialogResult: OK if the submit callback accepts or none is set,
			// None if the callback rejects.
			m_OKBtn_Click(this,null);
			return DialogResult;
		}
		else
		{
			return base.ShowDialog();
		}
	}

	/// <summary>
	/// Parses the layout and adds the UI elements to the dialog.  Each UI element is given
	/// a Tab Order to allow for proper keyboard tabbing  
	/// </summary>
	/// <param name="layout">The WUI (window UI) xml file</param>
	public void DecorateDialog(string layout)
	{
		// A dialog can be decorated only once. A second call reaches the throw below, because the
		// controls and the tag and condition maps are already filled.
		if (m_LayoutParser == null)
		{
			// create the XML parser
			m_LayoutParser = new LayoutFileParser(layout);	// parses and validates WUI file

			// temporarily pause callbacks to self redrawing
			this.SuspendLayout();

			// set the window title
			String title = m_LayoutParser.GetWindowTitle();
			this.Text = title;

			// adjust the window size
			Size dimensions = m_LayoutParser.GetDialogSize();
			// This replaces the constructor's default of 300 plus MINIMUM_HEIGHT. The default
			// widgets are placed against this new height in InitDefaultWidgets.
			this.Size = dimensions;

			// add labels as specified
			UIBuilder.Internal.Widget.Label[] labels = m_LayoutParser.GetLabels();
			for (int i = 0; i < labels.Length; i ++) 
			{
				System.Windows.Forms.Label label = new System.Windows.Forms.Label();
				label.Text = labels[i].Text;
				label.Location = labels[i].Location;
				label.Size = labels[i].Size;
				// Offsetting by INITIAL_TAB_INDEX keeps layout tab orders above OK (1) and Cancel
				// (2). For example, a layout TabOrder of 0 becomes TabIndex 3.
				label.TabIndex = labels[i].TabOrder + INITIAL_TAB_INDEX; // allocate enough space
				this.Controls.Add(label);
				EnableDebug(label);
			}

			// add textboxes as specified
			UIBuilder.Internal.Widget.TextBox[] textBoxes = m_LayoutParser.GetTextBoxes();
			for (int i = 0; i < textBoxes.Length; i ++) 
			{
				System.Windows.Forms.TextBox textBox = new System.Windows.Forms.TextBox();
				textBox.Text = textBoxes[i].Text;
				textBox.Location = textBoxes[i].Location;
				textBox.Size = textBoxes[i].Size;
				textBox.TabIndex = textBoxes[i].TabOrder + INITIAL_TAB_INDEX;
				textBox.ReadOnly = textBoxes[i].Readonly;
				// The callback value overrides the layout text. It is used only if a listener was
				// registered before DecorateDialog.
				if (m_CallbackListener != null && textBoxes[i].Callback)
				{
					textBox.Text = m_CallbackListener.GetStringItem(textBoxes[i].Tag);
				}
				// Each control is a new key, so Add cannot meet a duplicate. Several controls may
				// still share one tag value.
				m_ControlToTagMap.Add(textBox, textBoxes[i].Tag);
				m_ControlToCondMap.Add(textBox,textBoxes[i].EnableCondition);
				this.Controls.Add(textBox);
				// The handler is attached after the initial and callback values are set, so
				// populating the box does not trigger EnableControls.
				textBox.TextChanged +=new EventHandler(textBox_TextChanged);
				EnableDebug(textBox);
			}

			// add comboboxes as specified
			UIBuilder.Internal.Widget.ComboBox[] comboBoxes = m_LayoutParser.GetComboBoxes();
			for (int i = 0; i < comboBoxes.Length; i ++) 
			{
				System.Windows.Forms.ComboBox comboBox = new System.Windows.Forms.ComboBox();
				comboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
				comboBox.Items.AddRange(comboBoxes[i].Choices);
				// If Text is not one of Choices, the box starts with no selection.
				comboBox.SelectedItem= comboBoxes[i].Text;
				comboBox.Location = comboBoxes[i].Location;
				comboBox.Size = comboBoxes[i].Size;
				comboBox.TabIndex = comboBoxes[i].TabOrder + INITIAL_TAB_INDEX;
				if (m_CallbackListener != null && comboBoxes[i].Callback)
				{
					comboBox.Items.Clear();
					int selectedIndex = 0;
					comboBox.Items.AddRange(m_CallbackListener.GetStringListItem(comboBoxes[i].Tag, ref selectedIndex));
					// An index outside the callback's list throws here. It is ignored, leaving the
					// box with no selection. This includes the default 0 when the list is empty.
					try
					{
						comboBox.SelectedIndex = selectedIndex;
					}
					catch
					{
						// do nothing
					}
				}
				m_ControlToTagMap.Add(comboBox, comboBoxes[i].Tag);
				m_ControlToCondMap.Add(comboBox,comboBoxes[i].EnableCondition);
				this.Controls.Add(comboBox);
				comboBox.SelectedIndexChanged +=new EventHandler(comboBox_SelectedIndexChanged);
				EnableDebug(comboBox);				
			}

			// add checkboxes as specified
			UIBuilder.Internal.Widget.CheckBox[] checkBoxes = m_LayoutParser.GetCheckBoxes();
			for (int i = 0; i < checkBoxes.Length; i ++) 
			{
				System.Windows.Forms.CheckBox checkBox = new System.Windows.Forms.CheckBox();
				checkBox.Text = checkBoxes[i].Text;
				checkBox.Location = checkBoxes[i].Location;
				checkBox.Size = checkBoxes[i].Size;
				checkBox.TabIndex = checkBoxes[i].TabOrder + INITIAL_TAB_INDEX;
				checkBox.Checked = checkBoxes[i].Checked;
				checkBox.CheckAlign = checkBoxes[i].Alignment;
				if (m_CallbackListener != null && checkBoxes[i].Callback)
				{
					checkBox.Checked = m_CallbackListener.GetCheckState(checkBoxes[i].Tag);
				}
				m_ControlToTagMap.Add(checkBox, checkBoxes[i].Tag);
				m_ControlToCondMap.Add(checkBox,checkBoxes[i].EnableCondition);
				this.Controls.Add(checkBox);
				checkBox.CheckedChanged +=new EventHandler(checkBox_CheckedChanged);
				EnableDebug(checkBox);				
			}

			// add label/filedialog combo control as specified
			UIBuilder.Internal.Widget.FileBrowse[] fileBrowses = m_LayoutParser.GetFileBrowses();
			for (int i = 0; i < fileBrowses.Length; i ++) 
			{
				FileBrowseControl fileBrowse = new FileBrowseControl(fileBrowses[i].Text,fileBrowses[i].Filter,fileBrowses[i].FilterIndex);
				fileBrowse.Location = fileBrowses[i].Location;
				fileBrowse.Size = fileBrowses[i].Size;
				fileBrowse.TabIndex = fileBrowses[i].TabOrder + INITIAL_TAB_INDEX;
				if (m_CallbackListener != null && fileBrowses[i].Callback)
				{
					fileBrowse.Text= m_CallbackListener.GetStringItem(fileBrowses[i].Tag);
				}
				m_ControlToTagMap.Add(fileBrowse, fileBrowses[i].Tag);
				m_ControlToCondMap.Add(fileBrowse,fileBrowses[i].EnableCondition);
				this.Controls.Add(fileBrowse);
				fileBrowse.TextChanged +=new FileBrowseControl.TextChangedEventHandler(fileBrowse_TextChanged);
				EnableDebug(fileBrowse);
			}

			InitDefaultWidgets();
			// Conditions are evaluated only after every widget exists, so a condition may refer to
			// a tag defined later in the layout.
			EnableControls();
			this.ResumeLayout();

			// default selection is the first dynamic UI element
			int initialSelection = 0;
			int lowestTabOrder = Int32.MaxValue;

			for (int i=0;i<base.Controls.Count;i++)
			{
				// Only dynamic, focusable controls are considered. Anything below
				// INITIAL_TAB_INDEX (OK = 1, Cancel = 2) and all labels, including the warning
				// icon, are skipped. "<=" means that on equal tab indices the later control in
				// Controls wins. If nothing qualifies, index 0 is selected.
				if (base.Controls[i].TabIndex<=lowestTabOrder && base.Controls[i].TabIndex>=INITIAL_TAB_INDEX && !(base.Controls[i] is System.Windows.Forms.Label) )
				{
					lowestTabOrder = base.Controls[i].TabIndex;
					initialSelection = i;
				}
			}
			base.Controls[initialSelection].Select();
		}
		else
		{
			throw new Exception("Flexible dialog already decorated once.");
		}
	}

	/// <summary>
	/// Called once the callback has returned.
	/// </summary>
	/// <param name="canClose">if TRUE, the script callback did NOT find any issues
	/// allowing the dialog to close without warning</param>
	public void AsyncSubmitCompleted(bool canClose, string errorMsg)
	{
		if (canClose)
		{
			// Shows the same outcome as a synchronous accepted submit. Rejection instead shows the
			// warning icon with errorMsg as its tooltip.
			DialogResult = System.Windows.Forms.DialogResult.OK;
			Close();
		}
		else
		{
			m_WarningIcon.Visible=true;
			m_Tooltip.SetToolTip(m_WarningIcon,errorMsg);
		}
	}
	
	/// <summary>
	/// Adds a listener that can populate the contents of the UI elements
	/// </summary>
	/// <param name="callback">allows scripter to support accessor/mutators to populate
	/// runtime values to UI</param>
	public void RegisterCallbackListener(IFlexItemCallback callback)
	{
		m_CallbackListener = callback;
	}

	/// <summary>
	/// removes the listener that was used to populate UI elements
	/// </summary>
	/// <param name="callback">the callback that was registered</param>
	public void UnregisterCallbackListener(IFlexItemCallback callback)
	{
		// Clears the listener whatever argument is passed. It only affects a DecorateDialog call
		// made afterwards.
		m_CallbackListener = null;
	}

	// background highlight to easily spot dynamically created UI elements
	// this is a debug tool only and is not intended for shipping applications
	private void EnableDebug(System.Windows.Forms.Control control)
	{
		if(m_LayoutParser.IsDebugging())
		{
			control.BackColor = System.Drawing.SystemColors.Highlight;
		}
	}

	// event handler for OK button.  This is the final say on whether the
	// user has successfully edited the item - the script callback can test
	// for inconsistencies, and return control to the editor if there are
	// problems
	private void m_OKBtn_Click(object sender, System.EventArgs e)
	{
		// hide any previous warnings
		m_WarningIcon.Visible=false;


		// if there is no script callback, just close the dialog
		if (m_SubmitCallback != null)
		{
			// gather the values for each UI element from the dialog
			// and prepare them for delivery to the callback
			IPropertyPair []pairs = new PropertyPair[m_ControlToTagMap.Count];
			int i=0;
			// Hashtable enumeration order is not insertion order, so the order of pairs passed to
			// the callback is unspecified.
			foreach (System.Windows.Forms.Control key in m_ControlToTagMap.Keys)
			{
				string val="";

				if (key is System.Windows.Forms.TextBox)
				{
					val = ((System.Windows.Forms.TextBox)key).Text;
				}
				else if (key is System.Windows.Forms.ComboBox)
				{
					// For a DropDownList, Text is the selected item's text, or empty when nothing
					// is selected.
					val = ((System.Windows.Forms.ComboBox)key).Text;
				}
				else if (key is System.Windows.Forms.CheckBox)
				{
					// Boolean.ToString gives "True" or "False". This differs from the lowercase
					// "true"/"false" that EnableControls compares against.
					val = ((System.Windows.Forms.CheckBox)key).Checked.ToString();
				}
				else if (key is FileBrowseControl)
				{
					val = ((FileBrowseControl)key).Text;
				}
				else
				{
					val = key.ToString();
				}

				string tag = m_ControlToTagMap[key].ToString();

				pairs[i] = new PropertyPair(tag,val);
				i++;
			}

			// call the callback
			if (m_SubmitCallback.SubmitChanges(pairs))
			{
				DialogResult = System.Windows.Forms.DialogResult.OK;
				Close();
			}
			else
			{
				// None keeps the modal form open for further edits.
				DialogResult = System.Windows.Forms.DialogResult.None;
			}
		}
		else
		{
			// no callback registered - do not even validate the inputs
			DialogResult = System.Windows.Forms.DialogResult.OK;
			Close();
		}
	}

	/// <summary>
	/// Enables/Disables UI elements based upon the specified dependencies
	/// </summary>
	private void EnableControls()
	{
		foreach (System.Windows.Forms.Control key in m_ControlToCondMap.Keys)
		{
			BaseWidget.EnableConditionClass enableCondition = (BaseWidget.EnableConditionClass)m_ControlToCondMap[key];

			// if the stuff is in this main loop, then it has dependencies, so it will
			// be enabled/disabled based upon other widget's values

			if ((enableCondition.Tag != "") && (enableCondition.Values.Length > 0))
			{
				// iterate through all the UI elements that potentially hold our
				// target 'tag'
				foreach (System.Windows.Forms.Control control in m_ControlToTagMap.Keys)
				{
					string tag = (string)m_ControlToTagMap[control];
					if (tag == enableCondition.Tag)
					{
						// this is one of our candidates - grab the value
						string val = "";
						if (control is System.Windows.Forms.CheckBox)
						{
							// Check boxes are compared as lowercase "true"/"false", file-browse boxes
							// by their path. Every other control is compared by its Text.
							val = ((System.Windows.Forms.CheckBox)control).Checked ? "true" : "false";
						}
						else
						{
							val = control is FileBrowseControl ? ((FileBrowseControl)control).Text : control.Text;
						}

						// check to see if our dependent UI element contained
						// the desired value
						bool found = false;
						for (int i=0;i<enableCondition.Values.Length;i++)
						{
							// found a match, run away
							if (val == enableCondition.Values[i])
							{
								found = true;
								break;
							}
						}
						
						// enable the UI element if it matches the dependency
						key.Enabled=found;

					}
				}			
			}
		}
	}

	// event handler to trigger a test for updated dependencies
	private void textBox_TextChanged(object sender, System.EventArgs e)
	{
		EnableControls();
	}

	// event handler to trigger a test for updated dependencies
	private void comboBox_SelectedIndexChanged(object sender, System.EventArgs e)
	{
		EnableControls();
	}

	// event handler to trigger a test for updated dependencies
	private void checkBox_CheckedChanged(object sender, System.EventArgs e)
	{
		EnableControls();
	}

	// event handler to trigger a test for updated dependencies
	private void fileBrowse_TextChanged(object sender, System.EventArgs e)
	{
		EnableControls();
	}
}
}
