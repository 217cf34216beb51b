using Engine;
using System.Collections.Generic;
using System.Linq;

namespace Collapsing
{
    /// <summary>
    /// A record of the operation that was executed, the results from that operation and what resources were granted by that operation
    /// </summary>
    public class GridOperationWithResults
    {
        /// <summary>
        /// Record of one accepted operation with its result and the resources it granted.
        /// </summary>
        public IGridOperation Operation { get; set; }

        public List<Resource> Payouts { get; set; }

        public GridOperationResult Result { get; set; }

        public int PayoutScalarState { get; set; }

        public List<Point> WinningSymbols
        {
            get
            {
                return Result.GridPoints.ToPoints();
            }
        }

        public GridOperationWithResults(IGridOperation operation, GridOperationResult result)
        {
            Operation = operation;
            Result = result;

            // One resource per grant modifier, each counted at the modifier's own amount.
            var grantedResources = new List<Resource>();
            //make sure we properly grant all of the resources that this operation has a modifier for
            foreach (var resourceGrant in result.ResourceGrants)
            {
                var newResource = new Resource();
                newResource.Name = resourceGrant.Name;
                newResource.Count = resourceGrant.Amount;

                grantedResources.Add(newResource);
            }

            Payouts = grantedResources;
        }

     

        public override string ToString()
        {
            string rtn = "";
            foreach (var item in WinningSymbols)
            {
                rtn = string.Format("{0}, ({1},{2})", rtn, item.X, item.Y);
            }
            return rtn;
        }
    }
}
