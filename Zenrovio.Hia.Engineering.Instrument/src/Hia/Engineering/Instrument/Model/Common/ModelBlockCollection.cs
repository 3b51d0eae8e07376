using System;
using System.Collections.Generic;
using System.Linq;

namespace Zenrovio.Hia.Engineering.Instrument.Model.Common
{
    /// <summary>
    /// A named step of a model: takes the data space of the step before it and the model
    /// parameters, and returns the data space for the next step.
    /// </summary>
    public sealed class ModelBlock
    {
        private readonly Func<object, object, object> _function;

        internal ModelBlock(string name, Func<object, object, object> function)
        {
            Name = name;
            _function = function;
        }

        /// <summary>
        /// The block name that ExecutePart uses to find where to start and stop.
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// Runs this block on the data space.
        /// </summary>
        public object Execute(object data, object parameters)
        {
            return _function(data, parameters);
        }

        public override string ToString()
        {
            return Name;
        }
    }

    /// <summary>
    /// An ordered chain of model blocks. Chains are built with <see cref="Begin{TIn, TParams}"/>,
    /// one Add for each block or sub-chain, and End, which seals the chain for execution.
    /// </summary>
    public abstract class ModelBlockCollection
    {
        /// <summary>
        /// The blocks in execution order.
        /// </summary>
        protected internal readonly List<ModelBlock> _modelBlocks = new List<ModelBlock>();

        /// <summary>
        /// Starts an empty chain whose input data space is TIn.
        /// </summary>
        public static ModelBlockCollection<TIn, TParams, TIn> Begin<TIn, TParams>()
        {
            return new ModelBlockCollection<TIn, TParams, TIn>(Enumerable.Empty<ModelBlock>());
        }
    }

    /// <summary>
    /// A chain under construction that takes TIn and so far ends in TOut.
    /// </summary>
    public sealed class ModelBlockCollection<TIn, TParams, TOut> : ModelBlockCollection
    {
        internal ModelBlockCollection(IEnumerable<ModelBlock> modelBlocks)
        {
            _modelBlocks.AddRange(modelBlocks);
        }

        /// <summary>
        /// Appends a named block that turns the current output into TNext. The chain is not
        /// changed; a new chain is returned.
        /// </summary>
        public ModelBlockCollection<TIn, TParams, TNext> Add<TNext>(string name, Func<TOut, TParams, TNext> block)
        {
            var modelBlock = new ModelBlock(name, (data, parameters) => block((TOut)data, (TParams)parameters));
            return new ModelBlockCollection<TIn, TParams, TNext>(_modelBlocks.Concat(new[] { modelBlock }));
        }

        /// <summary>
        /// Appends every block of another chain that starts where this one ends.
        /// </summary>
        public ModelBlockCollection<TIn, TParams, TNext> Add<TNext>(ModelBlockCollection<TOut, TParams, TNext> blocks)
        {
            return new ModelBlockCollection<TIn, TParams, TNext>(_modelBlocks.Concat(blocks._modelBlocks));
        }

        /// <summary>
        /// Seals the chain for execution.
        /// </summary>
        public SealedModelBlockCollection<TIn, TParams, TOut> End()
        {
            return new SealedModelBlockCollection<TIn, TParams, TOut>(_modelBlocks);
        }
    }
}
