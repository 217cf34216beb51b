/*
 * Builds a cascading reel from a JSON config and generates spins as chains of grid states. The
 * constructor resolves the payout scalar and operation limiter by class name and turns each
 * operation config into a grid operation. All of them share the reel's one random source, so a
 * seed replays the whole run. Spin draws a payout band, then builds nodes, each filling its grid
 * within the budget left and spawning the next. It stops at a try that ends with a full,
 * match-free grid paying within the band; failed tries are rolled back and retried.
 */
using Engine;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;

namespace Collapsing
{
    /// <summary>
    /// A reel built from its config: the operations, payout scalar and limiter it names, and the
    /// spins it generates as chains of GridOperationNodes.
    /// </summary>
    public class CollapsingReel
    {
        public CollapsingReelConfig Config { get; private set; }
        public IPayoutScalar PayoutScalar { get; private set; }
        public IGridOperationLimiter OperationLimiter { get; private set; }
        public List<IGridOperation> Operations { get; private set; }
        public Payout LastPayout { get; private set; }
        /// <summary>
        /// The band draws and every operation take from this one source, so the order of draws
        /// decides all later results.
        /// </summary>
        private LCG Rand { get; set; }

        /// <summary>
        /// Fails here, not mid-spin, when a scalar or limiter class name is not a class.
        /// </summary>
        public CollapsingReel(CollapsingReelConfig config, PayPerSymbolConfig payTable, int maxOperations)
        {
            Config = config;
            Rand = new LCG(config.Seed);
            GridPattern.InitPatternsForGrid(config.GridWidth, config.GridHeight);
            // The class name is looked up in the Collapsing namespace, so
            // "PayPerSymbolPayoutScalar" becomes "Collapsing.PayPerSymbolPayoutScalar". The scalar
            // is built from the pay table and the limiter from maxOperations, so each needs a
            // constructor taking that one argument.
            PayoutScalar = (IPayoutScalar)Activator.CreateInstance(Type.GetType("Collapsing." + config.PayoutScalarClass, true), payTable);
            OperationLimiter = (IGridOperationLimiter)Activator.CreateInstance(Type.GetType("Collapsing." + config.OperationLimiterClass, true), maxOperations);
            // Operations keep the order of the config list, so Operations[i] is built from
            // GridOperations[i].
            Operations = config.GridOperations.Select(CreateOperation).ToList();
        }

        /// <summary>
        /// Reads a config into its private fields, named in the JSON without their leading
        /// underscore; subclass configs in lists carry their type in "$type".
        /// </summary>
        public static T Load<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json, new JsonSerializerSettings()
            {
                TypeNameHandling = TypeNameHandling.Auto,
                ContractResolver = new FieldContractResolver(),
            });
        }

        /// <summary>
        /// Picks the operation class from the config, in this order: typed configs first. Then a
        /// config with MaxSymbols above zero becomes a splatter even if it also names a special
        /// symbol, then one naming a special symbol becomes a wild bomb, and anything else a plain
        /// match. special is null when no weighted symbol has that name.
        /// </summary>
        private IGridOperation CreateOperation(GridOperationConfig config)
        {
            AbstractGridOperation operation;
            WeightedSymbolConfig special = Config.WeightedSymbols.FirstOrDefault(s => s.Name == config.SpecialSymbol);
            if (config is CellBuffOperationConfig)
            {
                operation = new CellBuffGridOperation((CellBuffOperationConfig)config);
            }
            else if (config is TransformConfig)
            {
                operation = new TransformGridOperation((TransformConfig)config);
            }
            else if (config is MatchWithTransformConfig)
            {
                operation = new MatchWithTransformGridOperation((MatchWithTransformConfig)config);
            }
            else if (config.MaxSymbols > 0)
            {
                operation = new SplatterScatterOperation(config, special);
            }
            else if (!string.IsNullOrEmpty(config.SpecialSymbol))
            {
                operation = new WildBombMatchNGridOperation(config, special);
            }
            else
            {
                operation = new MatchNGridOperation(config);
            }
            operation.WeightedSymbols = Config.WeightedSymbols;
            operation.Rand = Rand;
            return (IGridOperation)operation;
        }

        /// <summary>
        /// Draws a payout band and tries spins until one pays within it and leaves no match on any
        /// step; rejected tries are rolled back. The state keeps the buffs of the accepted spin.
        /// </summary>
        public List<GridOperationNode> Spin(MachineState state)
        {
            var stopwatch = Stopwatch.StartNew();
            var payouts = new WeightedTable<Payout>(p => p.Weight, Config.Payouts);
            Payout payout = payouts.Select(Rand.Next(payouts.Sum));
            LastPayout = payout;
            // For a band with MaxMultiplier 9 and a bet of 2 credits the budget is 18;
            // MinMultiplier then sets the lowest score accepted.
            double budget = payout.MaxMultiplier * state.CreditsBet;
            int junkableKinds = Config.WeightedSymbols.Count(s => s.IsJunkable);

            while (true)
            {
                state.Data.SpinsAttempted++;
                state.Data.PayoutAttempted.Increment(payout);
                // Payout state is reset per attempt, so nothing paid in a rejected try carries
                // into the next.
                PayoutScalar.ResetPayoutState();

                var nodes = new List<GridOperationNode>();
                var node = new GridOperationNode(PayoutScalar, OperationLimiter, Rand);
                node.Grid = Grid.FromMask(Config.GridWidth, Config.GridHeight, Config.GridMask);
                node.ResumeFromMachineState(state);
                node.BuildSymbolColumnsFromGrid();
                double remaining = budget;
                while (true)
                {
                    state.Data.NodesExplored++;
                    // Neighbours are recorded at the node's index in the chain before it
                    // populates, so the first grid is time 0.
                    AddNeighbors(node.Grid, nodes.Count);
                    nodes.Add(node);
                    node.PopulateUntil(state, remaining, 0, () => Operations);
                    remaining -= node.Score;
                    if (node.SelectedOperations.Count == 0 || remaining <= 0)
                    {
                        break;
                    }
                    node = node.SpawnNewNode();
                }

                // The last node's grid is recorded once more, at one past its index, as the state
                // the chain ends in.
                AddNeighbors(node.Grid, nodes.Count);
                bool junked = true;
                foreach (var cell in node.Grid.Cells)
                {
                    if (cell.Symbol.isEmpty())
                    {
                        state.Data.JunkerAttempts++;
                        // &= does not short-circuit, so every empty cell is still tried and
                        // counted, but one failure rejects the attempt.
                        junked &= cell.Symbol.TryJunk(Config.WeightedSymbols, Rand);
                    }
                }

                double score = nodes.Sum(n => n.Score);
                // The band's upper limit is kept by the budget handed to PopulateUntil; only the
                // lower limit is checked here.
                if (junked && !node.HasUnjunkableSymbol(junkableKinds)
                    && node.Grid.HasRemainingOperations(Operations).Count == 0
                    && score >= payout.MinMultiplier * state.CreditsBet)
                {
                    // The accepted spin's buffs replace the state's and are aged once, so they
                    // carry into the next spin.
                    state.Buffs = node.Grid.Buffs;
                    state.Buffs.UpdateAndExpire();
                    state.Data.NodeDepthCount.Increment(nodes.Count);
                    state.Data.PayoutSelected.Increment(payout);
                    state.Data.PayoutReturns.Increment(payout, score);
                    state.Data.PayoutTimeToGenerate.Increment(payout, stopwatch.Elapsed.TotalMilliseconds);
                    return nodes;
                }

                // Nodes are rolled back against the payout scalar newest first, the reverse of the
                // order they were built.
                for (int i = nodes.Count - 1; i >= 0; i--)
                {
                    nodes[i].RollbackNode(PayoutScalar);
                }
            }
        }

        /// <summary>
        /// Records, for every cell, the cells beside it at this step of the chain.
        /// </summary>
        private void AddNeighbors(Grid grid, int time)
        {
            foreach (var cell in grid.Cells)
            {
                foreach (var neighbor in grid.GetAdjacentSymbols(cell))
                {
                    cell.Symbol.AddNeighborInTime(neighbor, time);
                }
            }
        }

        /// <summary>
        /// Maps JSON members onto every instance field of the type and its bases, private ones and
        /// auto-property backing fields included.
        /// </summary>
        private class FieldContractResolver : DefaultContractResolver
        {
            protected override IList<JsonProperty> CreateProperties(Type type, MemberSerialization memberSerialization)
            {
                var properties = new List<JsonProperty>();
                // Walks from the type up to, but not including, object. DeclaredOnly limits each
                // level to its own fields, so an inherited field is listed once.
                for (var current = type; current != null && current != typeof(object); current = current.BaseType)
                {
                    foreach (var field in current.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        var property = CreateProperty(field, memberSerialization);
                        // A backing field such as "<GridWidth>k__BackingField" gives "GridWidth".
                        // Then all leading underscores go, so "_seed" is read as "seed", which
                        // Json.NET matches case-insensitively to "Seed".
                        var name = field.Name.StartsWith("<") ? field.Name.Substring(1, field.Name.IndexOf('>') - 1) : field.Name;
                        property.PropertyName = name.TrimStart('_');
                        // Readable and writable are forced so private fields are set from the
                        // JSON.
                        property.Readable = true;
                        property.Writable = true;
                        properties.Add(property);
                    }
                }
                return properties;
            }
        }
    }
}
