// Stands in for Autodesk's RevitAddInUtility.dll, which no package registry serves here.
// It holds only what CustomRevitAction calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Autodesk.RevitAddIns
{
    public enum RevitVersion
    {
        /// <summary>
        /// Only 2024 is named here, whereas Autodesk's enum names a value for each supported
        /// release; a folder such as 2023 still casts to an unnamed RevitVersion value.
        /// </summary>
        Revit2024 = 2024
    }

    public class RevitProduct
    {
        public RevitVersion Version { get; internal set; }
        public string AllUsersAddInFolder { get; internal set; }
    }

    public static class RevitProductUtility
    {
        /// <summary>
        /// Each year-named folder under %ProgramData%\Autodesk\Revit\Addins is one installed product.
        /// </summary>
        public static List<RevitProduct> GetAllInstalledRevitProducts()
        {
            // Autodesk's utility reports the Revit products actually installed, whereas this stub
            // counts folders only, so an unset ProgramData or a missing Addins folder gives an
            // empty list.
            var products = new List<RevitProduct>();
            var programData = Environment.GetEnvironmentVariable("ProgramData");
            var addins = programData == null ? null : Path.Combine(programData, "Autodesk", "Revit", "Addins");
            if (addins == null || !Directory.Exists(addins))
            {
                return products;
            }

            foreach (var folder in Directory.GetDirectories(addins))
            {
                int year;
                if (int.TryParse(Path.GetFileName(folder), out year))
                {
                    products.Add(new RevitProduct { Version = (RevitVersion)year, AllUsersAddInFolder = folder });
                }
            }

            return products;
        }
    }

    public class RevitAddInApplication
    {
        internal readonly string Name, Assembly, FullClassName, VendorId;
        internal readonly Guid AddInId;

        public RevitAddInApplication(string name, string assembly, Guid addInId, string fullClassName, string vendorId)
        {
            Name = name;
            Assembly = assembly;
            AddInId = addInId;
            FullClassName = fullClassName;
            VendorId = vendorId;
        }
    }

    public class RevitAddInManifest
    {
        public List<RevitAddInApplication> AddInApplications { get; } = new List<RevitAddInApplication>();

        /// <summary>
        /// Writes the manifest in the XML form that Revit reads.
        /// </summary>
        public void SaveAs(string path)
        {
            new XDocument(new XElement("RevitAddIns", AddInApplications.Select(a => new XElement("AddIn",
                new XAttribute("Type", "Application"),
                new XElement("Name", a.Name),
                new XElement("Assembly", a.Assembly),
                new XElement("AddInId", a.AddInId),
                new XElement("FullClassName", a.FullClassName),
                new XElement("VendorId", a.VendorId))))).Save(path);
        }
    }
}
