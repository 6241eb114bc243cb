// Stand-in for the Windows Script Host COM shortcut objects (IWshRuntimeLibrary). There is no
// COM here: WshShell.CreateShortcut hands back a shortcut whose Save() writes a plain text
// shortcut file (desktop entry format) with its target, arguments, folder, icon and description.
using System.IO;
using System.Text;

namespace IWshRuntimeLibrary
{
    public interface IWshShortcut
    {
        string TargetPath { get; set; }
        string Arguments { get; set; }
        int WindowStyle { get; set; }
        string Description { get; set; }
        string WorkingDirectory { get; set; }
        string IconLocation { get; set; }
        void Save();
    }

    public class WshShell
    {
        public object CreateShortcut(string PathLink)
        {
            return new WshShortcut(PathLink);
        }
    }

    public class WshShortcut : IWshShortcut
    {
        private readonly string pathLink;

        public WshShortcut(string pathLink)
        {
            this.pathLink = pathLink;
        }

        public string TargetPath { get; set; }
        public string Arguments { get; set; }
        public int WindowStyle { get; set; }
        public string Description { get; set; }
        public string WorkingDirectory { get; set; }
        public string IconLocation { get; set; }

        public void Save()
        {
            var texto = new StringBuilder();
            texto.AppendLine("[Desktop Entry]");
            texto.AppendLine("Type=Application");
            texto.AppendLine("Name=" + Description);
            texto.AppendLine("Exec=\"" + TargetPath + "\" " + Arguments);
            texto.AppendLine("Path=" + WorkingDirectory);
            texto.AppendLine("Icon=" + IconLocation);
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(pathLink)));
            File.WriteAllText(pathLink, texto.ToString());
        }
    }
}
