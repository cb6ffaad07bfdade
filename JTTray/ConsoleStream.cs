using System;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace JTTray
{
    /// <summary>
    /// The form's Console.Out: every write is appended to the console box, posted to the UI thread
    /// once the box has a handle, so lines from timers and hub callbacks keep their order.
    /// </summary>
    public class ConsoleStream : TextWriter
    {
        private readonly RichTextBox mTextBox;

        public ConsoleStream(RichTextBox textBox)
        {
            mTextBox = textBox;
        }

        public override Encoding Encoding => Encoding.UTF8;

        public override void Write(char value)
        {
            Write(value.ToString());
        }

        public override void Write(char[] buffer, int index, int count)
        {
            Write(new string(buffer, index, count));
        }

        public override void Write(string? value)
        {
            if (string.IsNullOrEmpty(value) || mTextBox.IsDisposed)
            {
                return;
            }

            if (mTextBox.IsHandleCreated)
            {
                mTextBox.BeginInvoke(new Action(() => Append(value!)));
            }
            else
            {
                Append(value!);
            }
        }

        private void Append(string value)
        {
            mTextBox.AppendText(value);
            mTextBox.SelectionStart = mTextBox.TextLength;
            mTextBox.ScrollToCaret();
        }
    }
}
