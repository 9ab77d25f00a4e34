/*
 * Unpacks embedded zip resources to disk with a zip library that is itself loaded from embedded
 * assembly bytes and called through reflection. The constructor loads that library and recreates
 * an empty ZTHDownload folder under the temp path, wiping any earlier contents. ExtractZipResource
 * then writes the zip bytes into that folder and extracts all entries to the requested target.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Dalvirix.Download.ZTH.Tool.Properties;

namespace Dalvirix.Download.ZTH.Tool.ZthApplication
{
  public class ResourceExtractor
  {
    public DirectoryInfo ZTHTempPath { get; private set; }
    public const string ZTHDOWNLOAD_SUB_DIR = "ZTHDownload\\";
    public const string DOWNLOAD_LIB_SUB_DIR = "DownloadLib";
    private Module m_zipLibModule;

    public ResourceExtractor()
    {
      LoadZipLib();
      ZTHTempPath = CreateNewTempPath();
    }

    public void ExtractZipResource(byte[] resource, string zipFileName, DirectoryInfo extractToFolder)
    {
      // ZTHTempPath ends with the separator from ZTHDOWNLOAD_SUB_DIR, so plain concatenation
      // gives, for example, <temp>\ZTHDownload\app.zip; an older file of that name is replaced.
      var zipFilePath = new FileInfo(ZTHTempPath.FullName + zipFileName);
      if(zipFilePath.Exists)
      {
        zipFilePath.Delete();
      }
      File.WriteAllBytes(zipFilePath.FullName, resource);
      var zipFileClass = m_zipLibModule.GetType("Ionic.Zip.ZipFile", true, true);

      object[] readArgs = { zipFilePath.FullName };
      var zipFileInstance = zipFileClass.InvokeMember("Read", BindingFlags.InvokeMethod, Type.DefaultBinder, null, readArgs, CultureInfo.InvariantCulture);
      try
      {
        object[] extractArgs = { extractToFolder.FullName };
        zipFileClass.InvokeMember("ExtractAll", BindingFlags.InvokeMethod, Type.DefaultBinder, zipFileInstance, extractArgs, CultureInfo.InvariantCulture);
      }
      finally
      {
        // Disposing in finally releases the zip file even when extraction throws.
        zipFileClass.InvokeMember("Dispose", BindingFlags.InvokeMethod, Type.DefaultBinder, zipFileInstance, null, CultureInfo.InvariantCulture);
      }
    }

    private static DirectoryInfo CreateNewTempPath()
    {
      var tempPath = new DirectoryInfo(Path.GetTempPath() + ZTHDOWNLOAD_SUB_DIR);
      if(tempPath.Exists)
      {
        // Attributes are reset to Normal first because a recursive delete fails on read-only
        // files.
        tempPath.GetFiles("*.*", SearchOption.AllDirectories).ToList().ForEach(fInfo => fInfo.Attributes = FileAttributes.Normal);
        tempPath.Delete(true);
      }
      tempPath.Create();
      return tempPath;
    }

    private void LoadZipLib()
    {
      var assembly = Assembly.Load(Resources.Ionic_Zip_Reduced);
      m_zipLibModule = assembly.GetModule("DotNetZip.dll");
    }
  }
}
