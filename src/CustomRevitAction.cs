using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration.Install;
using System.IO;
using System.Windows.Forms;

namespace CustomRevitInstaller2024
{
    using Autodesk.RevitAddIns;

    /// <summary>
    /// Setup picks up this class as a custom action only because of this attribute.
    /// </summary>
    [System.ComponentModel.RunInstaller(true)]
    public class CustomRevitAction : System.Configuration.Install.Installer
    {
        private System.ComponentModel.IContainer components = null;
        private readonly string addinDLL = "QuaterexFlatRoofDesigner2024.dll";
        private readonly string applicationName = "Quaterex Flat Roof Designer";
        private readonly string manifestName = "QuaterexFlatRoofDesigner2024.addin";
        /// <summary>
        /// This one value selects which installed product's all-users add-in folder receives the
        /// manifest.
        /// </summary>
        private readonly RevitVersion revitVersion = RevitVersion.Revit2024;

        public CustomRevitAction()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Performs the installation tasks for a setup installation.
        /// </summary>
        /// <param name="stateSaver">The state saver.</param>
        public override void Install(IDictionary stateSaver)
        {
            // Every exception is shown in a message box and rethrown, so setup fails and rolls back.
            try
            {
                // Always call the base first
                base.Install(stateSaver);

                // Create an empty manifest
                var addinManifest = new RevitAddInManifest();

                // Create or obtain the DLL full name
                var addinDllFile = new FileInfo(Context.Parameters["TARGETDIR"] + @"\Dlls\" + addinDLL);

                // Create the Revit add-in application
                var revitAddInApplication = new RevitAddInApplication(applicationName, addinDllFile.FullName, Guid.NewGuid(), "QuaterexFlatRoofDesigner.QuaterexFlatRoofExternalApp", "DorraVel");

                // Add the external application we just created to the manifest file
                addinManifest.AddInApplications.Add(revitAddInApplication);

                // Determine the All Users directory that Revit uses to read manifest files from, do this by first getting all
                // the installed Revit products on this machine
                var addInFolder = "";

                var installedRevitProducts = RevitProductUtility.GetAllInstalledRevitProducts();
                foreach (var revitProduct in installedRevitProducts)
                {
                    // When several installed products report this version, the loop keeps going,
                    // so the last match's folder is the one used.
                    if (revitProduct.Version == revitVersion)
                    {
                        addInFolder = revitProduct.AllUsersAddInFolder;
                    }
                }

                if (addInFolder == "")
                {
                    throw new InstallException(revitVersion + " is not installed.");
                }

                // Create the full name for the manifest file then save the add-in manifest
                var addinManifestFile = new FileInfo(addInFolder + @"\" + manifestName);
                // The manifest is written with a freshly generated add-in id on every install.
                // Reinstalling gives the add-in a new id each time.
                addinManifest.SaveAs(addinManifestFile.FullName);

            }
            catch (Exception ex)
            {
                MessageBox.Show(string.Format("Error performing installer tasks: {0}", ex.Message));
                throw;
            }
        }

        /// <summary>
        /// Removes the add-in manifest during uninstallation.
        /// </summary>
        public override void Uninstall(IDictionary savedState)
        {
            try
            {
                // Determine the All Users directory that Revit uses to read manifest files from, do this by first getting all
                // the installed Revit products on this machine
                var addInFolder = "";

                var installedRevitProducts = RevitProductUtility.GetAllInstalledRevitProducts();

                foreach (var revitProduct in installedRevitProducts)
                {
                    // This must match the version used during Install, or uninstall looks in a
                    // different folder than the one the manifest was saved to.
                    if (revitProduct.Version == revitVersion)
                    {
                        addInFolder = revitProduct.AllUsersAddInFolder;
                    }
                }

                // Create the full name for the manifest file then delete it
                var addinManifestFile = addInFolder + @"\" + manifestName;

                // The existence check makes uninstall a no-op when the manifest was never written
                // or was already removed.
                if (File.Exists(addinManifestFile))
                {
                    File.Delete(addinManifestFile);
                }

                // The base uninstall runs only after the manifest is gone. Because it sits inside
                // the try, its own exceptions are also shown in the message box before they
                // propagate.
                base.Uninstall(savedState);

            }
            catch (Exception ex)
            {
                MessageBox.Show(string.Format("Error performing uninstaller task: {0}", ex.Message));
                throw;
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }

    }
}
