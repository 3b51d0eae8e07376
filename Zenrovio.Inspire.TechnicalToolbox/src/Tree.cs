/*
 * Holds a value with an ordered list of child trees, and flattens it by walking parents before
 * their children.
 */
using System;
using System.Collections.Generic;

namespace Zenrovio.Inspire.TechnicalToolbox
{
    public class Tree<T>
    {
        public T Value { get; set; }
        public List<Tree<T>> SubValues { get; private set; }

        public Tree()
        {
            SubValues = new List<Tree<T>>();
        }

        /// <summary>
        /// Pre-order walk in which skipNode prunes a whole subtree. For root A with children B(C)
        /// and D, skipping B returns [A, D], and skipping A returns an empty list.
        /// </summary>
        public List<T> WalkTree(Func<T, bool> skipNode)
        {
            var returnValue = new List<T>();
            if (!skipNode(Value))
            {
                returnValue.Add(Value);
                foreach (var subValue in SubValues)
                    returnValue.AddRange(subValue.WalkTree(skipNode));
            }

            return returnValue;
        }
    }
}
