/*
 * Creates a shortcut on the all-users desktop that runs AdaptiveLauncherService.exe from the given
 * install folder, using the Windows Script Host COM shell.
 */
using System;


namespace LauncherShortcut
{
    class Program
    {
        static void Main(string[] args)
        {
		  try
		  {
			// Needs exactly four arguments: install folder, service arguments, shortcut name and
			// icon; any other count lands in the catch below.
			if (args.Length != 4)
				throw new ArgumentException("Argumentos inválidos.");
			
			string install_dir = args[0];
			string service_arguments = args[1];			
			string name = args[2];
			string icon = args[3];

			IWshRuntimeLibrary.WshShell shell = new IWshRuntimeLibrary.WshShell();

			string shortcutAddress = Environment.GetFolderPath(Environment.SpecialFolder.CommonDesktopDirectory) + "\\" + name + ".lnk";
			IWshRuntimeLibrary.IWshShortcut shortcut = shell.CreateShortcut(shortcutAddress) as IWshRuntimeLibrary.IWshShortcut;
			shortcut.TargetPath = System.IO.Path.Combine(install_dir,"AdaptiveLauncherService.exe");
			shortcut.Arguments = service_arguments;
			shortcut.WindowStyle = 1;  // 1-Normal, 3-Maximized, 7-Minimized
			shortcut.Description = name;
			shortcut.WorkingDirectory = install_dir;
			shortcut.IconLocation = icon;
			shortcut.Save();
		  } 
		  catch (Exception ex)
		  {
		  	Console.WriteLine("Não foi possível criar o atalho: ");
			Console.WriteLine(ex.Message);
			// Waits for Enter so the error message stays visible before the console closes.
			Console.ReadLine();
		  }

		}
    }
}
