/*
 * Holds the state of one machine run. A new instance bets one credit, with a "Credits" resource of
 * count 1, a fresh data accumulator and a fresh buff mediator.
 */
using Engine;

namespace Collapsing
{
    public class  MachineState
    {
        public Resource BetResource { get; set; }

        public double CreditsBet { get; set; }

        public BuffMediator Buffs { get; set; }

        public DataAccumulator Data { get; set; }

        public MachineState()
        {
            this.BetResource = new Resource() { Name = "Credits", Count = 1 };
            this.CreditsBet = 1;
            this.Data = new DataAccumulator();
            this.Buffs = new BuffMediator();
        }

    }
}
