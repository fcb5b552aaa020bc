// Stand-in for StandaloneFileBrowser (SFB): native file panels, here Mono's WinForms dialogs.
using System.Linq;
using System.Windows.Forms;

namespace SFB
{
    public struct ExtensionFilter
    {
        public string Name;
        public string[] Extensions;

        public ExtensionFilter(string filterName, params string[] filterExtensions)
        {
            Name = filterName;
            Extensions = filterExtensions;
        }
    }

    public class StandaloneFileBrowser
    {
        // Shows a save dialog; returns the chosen path, or "" on cancel.
        public static string SaveFilePanel(string title, string directory, string defaultName, ExtensionFilter[] extensions)
        {
            using (var dialog = new SaveFileDialog())
            {
                dialog.Title = title;
                if (!string.IsNullOrEmpty(directory)) dialog.InitialDirectory = directory;
                dialog.FileName = defaultName ?? "";
                if (extensions != null && extensions.Length > 0)
                {
                    // "name (*.a;*.b)|*.a;*.b" per filter; an empty name shows the patterns alone.
                    dialog.Filter = string.Join("|", extensions.Select(f =>
                    {
                        string patterns = string.Join(";", (f.Extensions ?? new string[0]).Select(e => e == "*" ? "*.*" : "*." + e));
                        return (string.IsNullOrEmpty(f.Name) ? patterns : f.Name + " (" + patterns + ")") + "|" + patterns;
                    }));
                    if (extensions[0].Extensions != null && extensions[0].Extensions.Length > 0 && extensions[0].Extensions[0] != "*")
                        dialog.DefaultExt = extensions[0].Extensions[0];
                }
                return dialog.ShowDialog() == DialogResult.OK ? dialog.FileName : "";
            }
        }
    }
}
