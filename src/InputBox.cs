using System.Drawing;
using System.Windows.Forms;

namespace Sputnik
{
    /// <summary>
    /// What the input box gave back: whether OK was pressed, and the text ("" on Cancel).
    /// </summary>
    public sealed class InputBoxResult
    {
        public bool OK = false;
        public string Text = "";
    }

    /// <summary>
    /// A modal dialog with a prompt, a text field and OK/Cancel buttons.
    /// </summary>
    public static class InputBox
    {
        public static InputBoxResult Show(string title, string prompt, string defaultValue, IWin32Window owner)
        {
            // Disposing the form also disposes its controls, so the text is read inside this
            // block.
            using (Form form = new Form())
            {
                Label label = new Label();
                TextBox textBox = new TextBox();
                Button buttonOK = new Button();
                Button buttonCancel = new Button();

                form.Text = title;
                label.Text = prompt;
                // Pixel bounds within the 396 x 123 client area; the controls end at x = 384,
                // which leaves a 12-pixel right margin.
                label.SetBounds(9, 10, 372, 40);
                textBox.Text = defaultValue;
                textBox.SetBounds(12, 56, 372, 20);
                buttonOK.Text = "OK";
                // A button's DialogResult closes the modal form with that result, so no click
                // handlers are needed.
                buttonOK.DialogResult = DialogResult.OK;
                buttonOK.SetBounds(228, 88, 75, 23);
                buttonCancel.Text = "Cancel";
                buttonCancel.DialogResult = DialogResult.Cancel;
                buttonCancel.SetBounds(309, 88, 75, 23);

                form.ClientSize = new Size(396, 123);
                form.Controls.AddRange(new Control[] { label, textBox, buttonOK, buttonCancel });
                form.FormBorderStyle = FormBorderStyle.FixedDialog;
                form.StartPosition = FormStartPosition.CenterScreen;
                form.MinimizeBox = false;
                form.MaximizeBox = false;
                // Enter presses OK and Esc presses Cancel.
                form.AcceptButton = buttonOK;
                form.CancelButton = buttonCancel;

                InputBoxResult result = new InputBoxResult();
                // Closing with the title-bar X also returns Cancel, so OK stays false and Text
                // stays "".
                result.OK = form.ShowDialog(owner) == DialogResult.OK;
                if (result.OK) result.Text = textBox.Text;
                return result;
            }
        }
    }
}
