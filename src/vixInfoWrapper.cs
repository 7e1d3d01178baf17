using System;
using System.IO;
using System.Xml;
using System.Diagnostics;
using System.Windows.Forms;

namespace Welsavio
{
  /// <summary>
  /// Reads the embedded vixInfo xml, which lists vmrun locations, the latest VIX version and the
  /// implementation directories that installations are checked against.
  /// </summary>
  class vixInfoWrapper
  {
    private XmlDocument vixInfoXmlDoc;


    public vixInfoWrapper()
    {
      //Create an XML Document from the vixInfo.xml
      vixInfoXmlDoc = new XmlDocument();
      vixInfoXmlDoc.LoadXml(Welsavio.Properties.Resources.vixInfo_Xml);
    }


    /// <summary>
    /// The paths are tried in document order and the first existing file wins. If none exists, path
    /// stays null, false is returned, and the user is prompted only when showError is set.
    /// </summary>
    public bool DeterminevmrunPath(ref string path, bool showError)
    {
      //Initialise the return path value
      path = null;

      //Loop through each of the vmrun paths
      foreach (XmlNode vmrunPath in vixInfoXmlDoc.SelectNodes("vix/vmrun_paths/path"))
      {
        //Check if the vmrun exists at this path
        if (File.Exists(vmrunPath.InnerText))
        {
          //Set the return path and return true as vmrun.exe has been found
          path = vmrunPath.InnerText;

          return true;
        }
      }

      //Check if the path is still not set and we should show an error
      if (String.IsNullOrEmpty(path) && showError)
      {

        //Display a nice error message
        MessageBox.Show("Could not locate vmrun.exe.\r\r" +
                        "Please ensure you have the latest version of VMware VIX API installed.",
                        "VMware VIX API Missing",
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Hand);

        //Ask if they want to open the VIX API download page
        VisitVIXLandingPage();
      }

      return false;
    }


    private void VisitVIXLandingPage()
    {
      //Ask if they want to open the VIX API download page
      DialogResult myDialogResult = MessageBox.Show("Would you like to visit the VMware VIX Landing Page now to download the latest version of the VIX API?",
                    "VMware VIX Landing Page",
                    MessageBoxButtons.YesNo,
                    MessageBoxIcon.Question);

      //If they select yes, start the process to open the VIX API download page
      if (myDialogResult == DialogResult.Yes)
      {
        System.Diagnostics.Process process = new System.Diagnostics.Process();
        process.StartInfo.FileName = vixInfoXmlDoc.SelectSingleNode("vix/info/landing_page").InnerText;
        process.StartInfo.WindowStyle = ProcessWindowStyle.Maximized;
        process.Start();
      }
    }


    /// <summary>
    /// The installed version is taken from a file beside vmrun and compared by major, minor and
    /// build only. True only when the installed version is the latest or newer.
    /// </summary>
    public bool CheckLatestVIXAPIInstalled(string vmrunPath)
    {
      string vixVersionCheckFilePath = Path.Combine(new FileInfo(vmrunPath).DirectoryName, vixInfoXmlDoc.SelectSingleNode("vix/info/version_file_check").InnerText);

      //Check the win32 dll file exists
      if (File.Exists(vixVersionCheckFilePath))
      {
        //Get the version information of the win32 dll
        FileVersionInfo installedVIXVersionInfo = FileVersionInfo.GetVersionInfo(vixVersionCheckFilePath);

        int vixLatestVersionMajor = Convert.ToInt32(vixInfoXmlDoc.SelectSingleNode("vix/info/latest_version/major").InnerText);
        int vixLatestVersionMinor = Convert.ToInt32(vixInfoXmlDoc.SelectSingleNode("vix/info/latest_version/minor").InnerText);
        int vixLatestVersionBuild = Convert.ToInt32(vixInfoXmlDoc.SelectSingleNode("vix/info/latest_version/build").InnerText);

        Version vixLatestVersion = new Version(vixLatestVersionMajor, vixLatestVersionMinor, vixLatestVersionBuild);
        // The version built from file parts leaves out the revision, so both Version values have
        // three parts and compare consistently.
        Version userInstalledVIXVersion = new Version(installedVIXVersionInfo.FileMajorPart, installedVIXVersionInfo.FileMinorPart, installedVIXVersionInfo.FileBuildPart);

        //Check the users version is out of date
        if (userInstalledVIXVersion < vixLatestVersion)
        {
          //They do not have the latest VIX API installed, generate a warning message
          MessageBox.Show(string.Format("You do not currently have the latest version of the VMware VIX API installed:\r\r" +
                                        "Installed:\t{0}\r" +
                                        "Latest:\t{1}\r\r" +
                                        "Without the latest version, you may experience problems controlling Guests on some of the latest VMware platforms.", userInstalledVIXVersion.ToString(), vixLatestVersion.ToString()),
          "VMware VIX API Out Of Date",
          MessageBoxButtons.OK,
          MessageBoxIcon.Warning);

          VisitVIXLandingPage();
        }

        return (userInstalledVIXVersion >= vixLatestVersion);
      }
      else
      {
        //The file could not be found, generate a warning message
        MessageBox.Show(string.Format("Could not locate \"{0}\".\r\r" +
                              "Please ensure you have the latest version of VMware VIX API installed.", vixVersionCheckFilePath),
        "VMware VIX API Missing",
        MessageBoxButtons.OK,
        MessageBoxIcon.Hand);

        VisitVIXLandingPage();
      }

      return false;
    }


    /// <summary>
    /// Returns false when the base path is missing, without any message. Otherwise each
    /// implementation directory named in the xml is checked, and when showError is set every
    /// provider that uses a missing directory is listed in a single warning.
    /// </summary>
    public bool ImplementationDirectoriesExist(string path, bool showError)
    {
      bool directoriesExist = true;
      string missingPathsReport = null;

      if (Directory.Exists(path))
      {
        //Loop through all known implementation directories
        foreach (XmlNode implementation in vixInfoXmlDoc.SelectSingleNode("vix/implementation_directories").ChildNodes)
        {
          //Check the directory exists
          if (!Directory.Exists(Path.Combine(path, implementation.SelectSingleNode("name").InnerText)))
          {
            //The VIX implementation directory is missing
            directoriesExist = false;

            //Check if we are generating an error
            if (showError)
            {
              //Loop through the affected VMware providers that use this implementation
              foreach (XmlNode provider in implementation.SelectSingleNode("providers").ChildNodes)
              {
                // The report starts as null, and string concatenation treats null as empty, so the
                // first line adds cleanly.
                missingPathsReport += string.Format("{0} ({1} directory)\r", provider.InnerText, implementation.SelectSingleNode("name").InnerText);
              }
            }
          }
        }

        //Check if we should display a warning
        if (!directoriesExist && showError)
        {
          //Some implementation directories are missing, generate a warning message
          MessageBox.Show(string.Format("Some directories appear to be missing from the VMware VIX API installation directory.\r\r" +
                                        "{0}\r" +
                                        "Without these directories, you may experience problems controlling Guests on the VMware platforms listed above.", missingPathsReport),
          "Missing VMware VIX Directories",
          MessageBoxButtons.OK,
          MessageBoxIcon.Warning);

          //Ask if they want to open the VIX API download page
          VisitVIXLandingPage();
        }
      }
      else
      {
        directoriesExist = false;
      }

      return directoriesExist;
    }


  }
}
