/*
 * Composite input made of a text box and a small "..." button that opens a file dialog and puts
 * the chosen path into the text box. The constructor sets the initial text, the dialog filter and
 * the filter index, then connects the text box's changes to this control's own TextChanged event.
 * Size and Location are redeclared so that resizing stretches the text box and keeps the button
 * against its right edge.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace UIBuilder.Internal.Control
{
	public class FileBrowseControl : System.Windows.Forms.UserControl
	{
        public delegate void TextChangedEventHandler(object sender, System.EventArgs e);

        /// <summary>
        /// Raised from m_Text's TextChanged with the inner TextBox as sender; it is a separate
        /// event from the inherited Control.TextChanged.
        /// </summary>
        public event TextChangedEventHandler TextChanged;

        private System.Windows.Forms.TextBox m_Text;
        private System.Windows.Forms.Button m_BrowseBtn;
        private System.Windows.Forms.OpenFileDialog m_OpenFileDialog;

        private System.ComponentModel.Container components = null;

        public FileBrowseControl(string initialFilename, string filter, int filterIndex)
        {
            InitializeComponent();

            m_Text.Text = initialFilename;
            m_OpenFileDialog.Filter = filter;
            m_OpenFileDialog.FilterIndex = filterIndex;
            // Hooked after the initial text is assigned, so that first assignment is not
            // forwarded.
            m_Text.TextChanged += new System.EventHandler(this.m_Text_TextChanged);
        }

        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }


        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_Text = new System.Windows.Forms.TextBox();
            this.m_BrowseBtn = new System.Windows.Forms.Button();
            this.m_OpenFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.SuspendLayout();
            // 
            // m_Text
            // 
            this.m_Text.Location = new System.Drawing.Point(0, 0);
            this.m_Text.Name = "m_Text";
            this.m_Text.Size = new System.Drawing.Size(224, 20);
            this.m_Text.TabIndex = 0;
            this.m_Text.Text = "";
            this.m_Text.WordWrap = false;
            // 
            // m_BrowseBtn
            // 
            this.m_BrowseBtn.Location = new System.Drawing.Point(224, 2);
            this.m_BrowseBtn.Name = "m_BrowseBtn";
            this.m_BrowseBtn.Size = new System.Drawing.Size(24, 19);
            this.m_BrowseBtn.TabIndex = 1;
            this.m_BrowseBtn.Text = "...";
            this.m_BrowseBtn.Click += new System.EventHandler(this.m_BrowseBtn_Click);
            // 
            // FileBrowseControl
            // 
            this.Controls.Add(this.m_BrowseBtn);
            this.Controls.Add(this.m_Text);
            this.Name = "FileBrowseControl";
            this.Size = new System.Drawing.Size(248, 22);
            this.ResumeLayout(false);

        }
        #endregion
      
        public new System.Drawing.Size Size
        {
            get
            {
                return base.Size;
            }

            set
            {
                base.Size = value;
                // The text box fills the width left of the button: a 248x22 control gives a
                // 224-wide text box and a 20-high button.
                m_Text.Width = Size.Width - m_BrowseBtn.Width;
                m_Text.Height = Size.Height;
                m_BrowseBtn.Height = Size.Height - 2;
                // Assigning Location to itself reruns the redeclared setter, which moves the
                // button to the text box's new right edge.
                this.Location = this.Location;
            }
        }

        public new System.Drawing.Point Location
        {
            get
            {
                return base.Location;
            }
            set
            {
                base.Location = value;
                m_Text.Location = new Point(0,0);
                m_BrowseBtn.Location = new Point(m_Text.Width, 1);
            }
        }

        /// <summary>
        /// Hides the inherited Text and reads or writes the inner text box directly.
        /// </summary>
        public string Text
        {
            get
            {
                return m_Text.Text;
            }
            set
            {
                m_Text.Text = value;
            }
        }

        private void m_BrowseBtn_Click(object sender, System.EventArgs e)
        {
            //Open the browsefiledialog 
            if (m_OpenFileDialog.ShowDialog() == DialogResult.OK)
            {
                // Assigning the chosen path raises m_Text's TextChanged and so this control's
                // event; a cancelled dialog changes nothing.
                m_Text.Text = m_OpenFileDialog.FileName;
                m_Text.SelectAll();
            }
        }

        private void m_Text_TextChanged(object sender, System.EventArgs e)
        {
            // forward to parent
            if (TextChanged != null)
            {
                TextChanged(sender, e);
            }
        }      
	}
}
