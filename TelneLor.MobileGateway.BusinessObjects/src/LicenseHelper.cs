using System;
using System.Runtime.Serialization;

namespace TelneLor.MobileGateway.BusinessObjects
{
    /// <summary>
    /// Guards operations that need a licence; runs where the executive runs.
    /// </summary>
    public static class LicenseHelper
    {
        public static void ThrowOnLicenseNotFound()
        {
            var ec = new ExecutiveClientProxy();
            if (ec.GetLicenseInformation() == null)
            {
                throw new LicenseNotFoundException();
            }
        }

        /// <summary>
        /// Crosses remoting to the console, whose ExceptionHandler tests for it.
        /// </summary>
        [Serializable]
        public class LicenseNotFoundException : Exception
        {
            public LicenseNotFoundException() : base("The Gateway has no valid license.")
            {
            }

            protected LicenseNotFoundException(SerializationInfo info, StreamingContext context)
                : base(info, context)
            {
            }
        }
    }
}
