/*
 * Shows a modal dialog that asks for a line or block of text and returns what was typed. The
 * static Show overloads build the form, set the prompt, title and default text, and can place it
 * at given screen coordinates. They attach a validator, run the dialog with ShowDialog, and copy
 * the text into an InputBoxExResult only when the dialog ends with OK. The text box's Validating
 * event calls the stored validator; a Cancel from it keeps focus in the box and shows Message
 * through the error provider until the text is edited.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Sputnik
{
    public sealed class InputBoxEx
        : System.Windows.Forms.Form
    {
        public System.Windows.Forms.Button buttonOK;
        public System.Windows.Forms.Button buttonCancel;
        public System.Windows.Forms.Label labelPrompt;
        public System.Windows.Forms.TextBox textBoxText;
        public System.Windows.Forms.ErrorProvider errorProviderText;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        public InputBoxEx()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components owns the error provider created in InitializeComponent, so disposing it
            // also releases that provider.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.textBoxText = new System.Windows.Forms.TextBox();
            this.labelPrompt = new System.Windows.Forms.Label();
            this.errorProviderText = new System.Windows.Forms.ErrorProvider(this.components);
            System.ComponentModel.ISupportInitialize errorProviderTextInit = this.errorProviderText;
            errorProviderTextInit.BeginInit();
            this.SuspendLayout();
            // 
            // buttonOK
            // 
            this.buttonOK.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.buttonOK.DialogResult = DialogResult.OK;
            this.buttonOK.Location = new Point(288, 299);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new Size(75, 23);
            this.buttonOK.TabIndex = 2;
            this.buttonOK.Text = "OK";
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.buttonCancel.CausesValidation = false;
            this.buttonCancel.DialogResult = DialogResult.Cancel;
            this.buttonCancel.Location = new Point(376, 299);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new Size(75, 23);
            this.buttonCancel.TabIndex = 3;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // textBoxText
            // 
            this.textBoxText.Location = new Point(16, 32);
            this.textBoxText.Multiline = true;
            this.textBoxText.Name = "textBoxText";
            this.textBoxText.ScrollBars = ScrollBars.Both;
            this.textBoxText.Size = new Size(416, 248);
            this.textBoxText.TabIndex = 1;
            this.textBoxText.TextChanged += new System.EventHandler(this.textBoxText_TextChanged);
            this.textBoxText.Validating += new System.ComponentModel.CancelEventHandler(this.textBoxText_Validating);
            // 
            // labelPrompt
            // 
            this.labelPrompt.AutoSize = true;
            this.labelPrompt.Location = new Point(15, 15);
            this.labelPrompt.Name = "labelPrompt";
            this.labelPrompt.Size = new Size(39, 13);
            this.labelPrompt.TabIndex = 0;
            this.labelPrompt.Text = "Prompt";
            // 
            // errorProviderText
            // 
            this.errorProviderText.ContainerControl = this;
            this.errorProviderText.DataMember = "";
            // 
            // InputBoxEx
            // 
            this.AcceptButton = this.buttonOK;
            this.AutoScaleBaseSize = new Size(5, 13);
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new Size(464, 350);
            this.Controls.Add(this.labelPrompt);
            this.Controls.Add(this.textBoxText);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "InputBoxEx";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "InputBoxEx";
            errorProviderTextInit.EndInit();
            this.ShowInTaskbar = false;
            this.ResumeLayout();
        }

        /// <summary>
        /// Clearing Validator makes any later Validating event return without calling the delegate,
        /// and the button's DialogResult of Cancel leaves the result with OK false.
        /// </summary>
        private void buttonCancel_Click(object sender, System.EventArgs e)
        {
            Validator = null;
            Close();
        }

        /// <summary>
        /// Show reads the OK outcome from the button's DialogResult property, not from anything set
        /// in this handler.
        /// </summary>
        private void buttonOK_Click(object sender, System.EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Negative coordinates keep the centred start position, and both must be at least 0 to
        /// take effect: with xpos 100 and ypos -5 the dialog is still centred.
        /// </summary>
        public static InputBoxExResult Show(string prompt, string title, string defaultResponse, InputBoxExValidatingHandler validator, int xpos, int ypos)
        {
            using (InputBoxEx inputbox = new InputBoxEx())
            {
                inputbox.labelPrompt.Text = prompt;
                inputbox.Text = title;
                inputbox.textBoxText.Text = defaultResponse;

                // position the dialog if values are >= 0
                if (xpos >= 0 && ypos >= 0)
                {
                    // Manual is needed because CenterScreen would override Left and Top when the
                    // form is shown.
                    inputbox.StartPosition = FormStartPosition.Manual;
                    inputbox.Left = xpos;
                    inputbox.Top = ypos;
                }

                inputbox.Validator = validator;

                DialogResult result = inputbox.ShowDialog();

                // The result starts with OK false and Text null, so Cancel, Escape or closing the
                // window returns null Text.
                InputBoxExResult inputBoxResult = new InputBoxExResult();

                if (result == DialogResult.OK)
                {
                    // The text is read inside the using block, before the form is disposed.
                    inputBoxResult.Text = inputbox.textBoxText.Text;
                    inputBoxResult.OK = true;
                }

                return inputBoxResult;
            }
        }

        /// <summary>
        /// Passing -1, -1 keeps the dialog centred on screen.
        /// </summary>
        public static InputBoxExResult Show(string prompt, string title, string defaultText, InputBoxExValidatingHandler validator)
        {
            return Show(prompt, title, defaultText, validator, -1, -1);
        }

        private void textBoxText_TextChanged(object sender, System.EventArgs e)
        {
            // Any edit clears the error icon, so a validation message stays only until the user
            // changes the text.
            errorProviderText.SetError(textBoxText, "");
        }

        private void textBoxText_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (Validator != null)
            {
                // Fresh arguments are built on each call with Cancel false, so a validator that
                // never sets Cancel accepts the text.
                InputBoxExValidatingArgs inputBoxEventArgs = new InputBoxExValidatingArgs();

                inputBoxEventArgs.Text = textBoxText.Text;

                Validator(this, inputBoxEventArgs);

                if (inputBoxEventArgs.Cancel == true)
                {
                    e.Cancel = true;
                    // e.Cancel keeps focus in the text box.
                    errorProviderText.SetError(textBoxText, inputBoxEventArgs.Message);
                }
            }
        }

        public InputBoxExValidatingHandler _validator = null;

        /// <summary>
        /// Show sets this and the Cancel button clears it; while it is null, any text is accepted.
        /// </summary>
        public InputBoxExValidatingHandler Validator
        {
            get
            {
                return _validator;
            }

            set
            {
                _validator = value;
            }
        }
    }

    /// <summary>
    /// OK is true only when the dialog closed with DialogResult.OK, and only then is Text filled.
    /// </summary>
    public sealed class InputBoxExResult
    {
        public bool OK = false;
        public string Text;
    }

    /// <summary>
    /// The validator reads Text and sets Cancel and Message to reject it.
    /// </summary>
    public sealed class InputBoxExValidatingArgs
        : EventArgs
    {
        public string Text;
        public string Message;
        public bool Cancel = false;
    }

    /// <summary>
    /// Checks the entered text; setting Cancel keeps the dialog open and shows Message.
    /// </summary>
    public delegate void InputBoxExValidatingHandler(object sender, InputBoxExValidatingArgs e);
}
