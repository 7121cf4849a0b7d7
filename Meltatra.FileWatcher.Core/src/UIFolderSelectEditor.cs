/*
 * Edits a string property in a PropertyGrid by browsing for a folder: the Modal edit style makes
 * the grid show a button that calls EditValue, which opens a FolderBrowserDialog at the current
 * path and returns the folder the user picks.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;

namespace Meltatra.FileWatcher.Core
{
    /// <summary>
    /// PropertyGrid editor that picks a folder with a folder dialog.
    /// </summary>
    public class UIFolderSelectEditor : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            using (FolderBrowserDialog dialog = new FolderBrowserDialog())
            {
                dialog.SelectedPath = value as string;

                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    return dialog.SelectedPath;
                }
            }

            // A cancelled dialog leaves the property unchanged.
            return value;
        }
    }
}
