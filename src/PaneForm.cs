/*
 * Builds a modal right-to-left dialog with a top-down scrolling panel that grows as callers Add
 * captioned controls, and a bottom strip holding OK and Cancel. Callers create the form, add
 * fields, call ShowDialog, and then read the controls that Add handed back.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Dallerel.Helper.Forms
{
    /// <summary>A small modal pane: captioned controls one under another, with OK and Cancel.</summary>
    public class PaneForm : Form
    {
        private readonly FlowLayoutPanel _fields = new FlowLayoutPanel
        {
            Dock = DockStyle.Fill,
            FlowDirection = FlowDirection.TopDown,
            WrapContents = false,
            AutoScroll = true
        };

        public PaneForm(string title)
        {
            Text = title;
            RightToLeft = RightToLeft.Yes;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(400, 320);
            var ok = new Button { Text = "تایید", DialogResult = DialogResult.OK };
            var cancel = new Button { Text = "انصراف", DialogResult = DialogResult.Cancel };
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 36 };
            buttons.Controls.AddRange(new Control[] { ok, cancel });
            // The Fill panel is added before the Bottom strip because WinForms docks the
            // last-added control first; if the order were reversed, the fields would run under the
            // buttons.
            Controls.Add(_fields);
            Controls.Add(buttons);
            // Enter presses OK and Esc presses Cancel; each button's DialogResult closes the form
            // with that result.
            AcceptButton = ok;
            CancelButton = cancel;
        }

        /// <summary>
        /// Puts a caption label and then the control in the panel, widens the control to 370 so
        /// that it spans the 400-wide pane, and returns that same control.
        /// </summary>
        public T Add<T>(string caption, T control) where T : Control
        {
            _fields.Controls.Add(new Label { Text = caption, AutoSize = true });
            control.Width = 370;
            _fields.Controls.Add(control);
            return control;
        }
    }
}
