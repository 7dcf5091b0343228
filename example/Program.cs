// Does Windows Installer's part: hands CustomRevitAction its TARGETDIR and calls Install or Uninstall.
using System;
using System.Collections;
using System.Configuration.Install;
using CustomRevitInstaller2024;

internal static class Program
{
    private static int Main(string[] args)
    {
        // Exactly two arguments are accepted, with the verb first; anything else prints the usage
        // line and exits with code 1.
        if (args.Length != 2 || (args[0] != "install" && args[0] != "uninstall"))
        {
            Console.Error.WriteLine("usage: Example.exe install|uninstall TARGETDIR");
            return 1;
        }

        // The action is given a fresh Context holding only TARGETDIR, and each call below gets an
        // empty Hashtable as its saved state.
        var action = new CustomRevitAction { Context = new InstallContext() };
        action.Context.Parameters["TARGETDIR"] = args[1];
        if (args[0] == "install")
        {
            action.Install(new Hashtable());
        }
        else
        {
            action.Uninstall(new Hashtable());
        }

        return 0;
    }
}
