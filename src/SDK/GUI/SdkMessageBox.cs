using System.Windows.Forms;

namespace SDK.GUI
{
    /// <summary>
    /// Modal message box used for the SDK's notices and errors.
    /// </summary>
    internal static class SdkMessageBox
    {
        internal static DialogResult Show(string text)
        {
            return Show(text, "SDK");
        }

        internal static DialogResult Show(string text, string caption)
        {
            return MessageBox.Show(text, caption);
        }

        internal static DialogResult Show(string text, string caption, MessageBoxButtons buttons)
        {
            return MessageBox.Show(text, caption, buttons);
        }
    }
}
