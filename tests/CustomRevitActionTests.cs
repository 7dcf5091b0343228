/*
 * Runs CustomRevitAction against a throwaway ProgramData tree that holds only 2023 and 2024 add-in
 * folders, then checks which .addin manifests are left in each year folder. The constructor builds
 * a GUID-named temp root and points ProgramData at it before any test runs, and Dispose deletes
 * that root recursively. Both tests install first.
 */
using System;
using System.Collections;
using System.Configuration.Install;
using System.IO;
using System.Xml.Linq;
using CustomRevitInstaller2024;
using Xunit;

public class CustomRevitActionTests : IDisposable
{
    private readonly string programData = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
    private readonly string addins;

    public CustomRevitActionTests()
    {
        addins = Path.Combine(programData, "Autodesk", "Revit", "Addins");
        Directory.CreateDirectory(Path.Combine(addins, "2023"));
        Directory.CreateDirectory(Path.Combine(addins, "2024"));
        // This changes ProgramData for the whole process, so the stub's folder scan reads this
        // tree instead of the machine's.
        Environment.SetEnvironmentVariable("ProgramData", programData);
    }

    public void Dispose() => Directory.Delete(programData, true);

    private string[] Manifests(string year) => Directory.GetFiles(Path.Combine(addins, year), "*.addin");

    // As setup does: a Context whose TARGETDIR is the installed product's folder.
    private CustomRevitAction Action()
    {
        var action = new CustomRevitAction { Context = new InstallContext() };
        action.Context.Parameters["TARGETDIR"] = Path.Combine(programData, "target");
        return action;
    }

    [Fact]
    public void InstallWritesTheManifestInto2024sFolderOnly()
    {
        Action().Install(new Hashtable());

        Assert.Empty(Manifests("2023"));
        // Assert.Single fails unless 2024 holds exactly one manifest, whose first AddIn element is
        // read.
        var addIn = XDocument.Load(Assert.Single(Manifests("2024"))).Root.Element("AddIn");
        // The manifest's Assembly must sit in the Dlls folder under TARGETDIR.
        Assert.Equal(Path.Combine(programData, "target", "Dlls"), Path.GetDirectoryName(addIn.Element("Assembly").Value));
        // Parse throws on a malformed id, which fails the test without a separate assert.
        Guid.Parse(addIn.Element("AddInId").Value);
    }

    [Fact]
    public void UninstallRemovesTheManifestAndThenHasNothingToDo()
    {
        Action().Install(new Hashtable());

        Action().Uninstall(new Hashtable());
        Assert.Empty(Manifests("2024"));
        // A second uninstall with no manifest left must finish without throwing.
        Action().Uninstall(new Hashtable());
    }
}
