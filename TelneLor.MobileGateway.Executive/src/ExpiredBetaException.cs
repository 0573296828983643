using System;

namespace TelneLor.MobileGateway.Executive
{
    /// <summary>
    /// Raised when a beta build has passed its end date; the service lets it end the start.
    /// </summary>
    [Serializable]
    public class ExpiredBetaException : ApplicationException
    {
        public ExpiredBetaException(string message) : base(message)
        {
        }
    }
}
