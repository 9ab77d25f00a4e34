namespace Dalvirix.Download.ZTH.Tool.Properties
{
   [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
   [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
   [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
   internal class Resources
   {
      private static global::System.Resources.ResourceManager resourceMan;
      
      internal static global::System.Resources.ResourceManager ResourceManager {
         get {
            if (object.ReferenceEquals(resourceMan, null)) {
               resourceMan = new global::System.Resources.ResourceManager("Dalvirix.Download.ZTH.Tool.Properties.Resources", typeof(Resources).Assembly);
            }
            return resourceMan;
         }
      }
      
      internal static byte[] DownloadLib {
         get {
            return ((byte[])(ResourceManager.GetObject("DownloadLib")));
         }
      }
      
      internal static byte[] Ionic_Zip_Reduced {
         get {
            return ((byte[])(ResourceManager.GetObject("Ionic_Zip_Reduced")));
         }
      }
      
      internal static byte[] ZTHPlus_Prog {
         get {
            return ((byte[])(ResourceManager.GetObject("ZTHPlus_Prog")));
         }
      }
      
      internal static byte[] ZTH_Serial_Driver_CDM {
         get {
            return ((byte[])(ResourceManager.GetObject("ZTH_Serial_Driver_CDM")));
         }
      }
   }
}
