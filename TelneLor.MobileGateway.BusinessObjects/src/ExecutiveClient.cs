/*
 * Holds one process-wide instance that records the full display name of the loaded assembly whose
 * name contains the executive identifier, so other classes can create the executive type by name.
 * Initialize must run before that name is read; until then, or when no such assembly is loaded,
 * the name stays empty.
 */
using System;
using System.Reflection;
using ValteMex.Logging;

namespace TelneLor.MobileGateway.BusinessObjects
{
    public sealed class ExecutiveClient
    {
        private ExecutiveClient()
        {
            // defeat instantiation
        }
        
        private static readonly Log _log = new Log();
        public const string InterfaceClassName = "TelneLor.MobileGateway.Executive.Executive";
        private string _assemblyFullName = string.Empty;
        
        // The instance - set up to return a singleton instance
        private static readonly ExecutiveClient _instance = new ExecutiveClient();

        public void Initialize()
        {
            // we want to grab the complete name residing in AppDomain
            Assembly[] loaded = AppDomain.CurrentDomain.GetAssemblies();
            
            foreach (Assembly asm in loaded)
            {
                // Matching ignores case and stops at the first loaded assembly whose name contains
                // the text, keeping that assembly's original casing.
                string name = asm.FullName.ToLower();
                if (name.Contains("telnelor.mobilegateway.executive"))
                {
                    _assemblyFullName = asm.FullName;
                    _log.Debug("ExecutiveClientObject::Initialize() full assembly name: " + _assemblyFullName);
                    break;
                }
            }
        }

        #region Properties

        public static ExecutiveClient Instance
        {
            get { return _instance; }
        }

        public string InterfaceAssemblyName
        {
            get { return _assemblyFullName; }
        }

        #endregion
    }
}
