using System.Collections.Generic;
using System.Linq;

namespace Facebook.Unity
{
    /// <summary>
    /// Specialized result type that is returned from results of app requests and requests for applications.
    /// </summary>
    public interface IAppRequestResult : IResult
    {
        /// <summary>
        /// Gets the request ID.
        /// </summary>
        string RequestID { get; }

        /// <summary>
        /// Gets the list of recepients.
        /// </summary>
        IEnumerable<string> To { get; }
    }
}
