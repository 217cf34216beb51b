/*
 * The outcome of one grid operation as filled by PopulatePayoutResult: Payout is the bet-resource
 * total, ResourceGrants every grant, and GridPoints the per-cell payouts. BombGridOperationResult
 * adds bomb, fuse and blast points. The lists stay null until assigned.
 */
using System.Collections.Generic;

namespace Collapsing
{
    public class GridOperationResult
    {
        private double _payout;
        private List<ResourceModifier> _resourceGrants;
        private List<GridPointResult> _gridPoints;

        public double Payout { get => _payout; set => _payout = value; }
        public List<ResourceModifier> ResourceGrants { get => _resourceGrants; set => _resourceGrants = value; }
        public List<GridPointResult> GridPoints { get => _gridPoints; set => _gridPoints = value; }
    }
    public class BombGridOperationResult : GridOperationResult
    {
        private GridPointResult _bombPoint;
        private List<GridPointResult> _fusePoints;
        private List<GridPointResult> _blastedPoints;

        public GridPointResult BombPoint { get => _bombPoint; set => _bombPoint = value; }
        public List<GridPointResult> FusePoints { get => _fusePoints; set => _fusePoints = value; }
        public List<GridPointResult> BlastedPoints { get => _blastedPoints; set => _blastedPoints = value; }

    }
}
