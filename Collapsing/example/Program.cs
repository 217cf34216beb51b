/*
 * Runs a number of spins of the reel loaded from the data folder beside the executable. For each
 * spin it prints the drawn payout band, every node's selected operations with their pay, the total
 * score and the final grid. One MachineState is carried through all spins, so buffs and counters
 * build up across them, and at the end its counters are printed per operation.
 */
using Collapsing;
using System;
using System.IO;
using System.Linq;

namespace CollapsingExample
{
    /// <summary>
    /// Loads the shipped reel and pay table and prints the spins it generates.
    /// </summary>
    public class Program
    {
        public static void Main(string[] args)
        {
            // The first argument, if given, is the spin count; int.Parse throws on anything that
            // is not an integer.
            int spins = args.Length > 0 ? int.Parse(args[0]) : 10;
            string data = Path.Combine(AppContext.BaseDirectory, "data");
            var config = CollapsingReel.Load<CollapsingReelConfig>(File.ReadAllText(Path.Combine(data, "reel.json")));
            var payTable = CollapsingReel.Load<PayPerSymbolConfig>(File.ReadAllText(Path.Combine(data, "paytable.json")));
            var reel = new CollapsingReel(config, payTable, 3);
            var state = new MachineState();

            for (int spin = 1; spin <= spins; spin++)
            {
                var nodes = reel.Spin(state);
                Console.WriteLine("Spin {0}, band {1}", spin, reel.LastPayout);
                for (int i = 0; i < nodes.Count; i++)
                {
                    Console.WriteLine("  node {0}", i);
                    foreach (var operation in nodes[i].SelectedOperations.Reverse())
                    {
                        Console.WriteLine("    {0}: cells{1} pays {2}", operation.Operation.Name, operation, operation.Result.Payout);
                    }
                }
                Console.WriteLine("  score {0}", nodes.Sum(n => n.Score));
                Console.Write(nodes[nodes.Count - 1].Grid);
            }

            Console.WriteLine("Spins attempted {0}, nodes explored {1}, junker attempts {2}",
                state.Data.SpinsAttempted, state.Data.NodesExplored, state.Data.JunkerAttempts);
            foreach (var operation in reel.Operations)
            {
                int attempted, selected;
                // TryGetValue leaves the count at 0 for an operation that was never attempted or
                // selected.
                state.Data.GridOperationsAttempted.TryGetValue(operation, out attempted);
                state.Data.GridOperationsSelected.TryGetValue(operation, out selected);
                Console.WriteLine("{0}: attempted {1}, selected {2}", operation.Name, attempted, selected);
            }
        }
    }
}
