/*
 * Evaluates a rule expression text to true or false against a Target. Each Evaluate call parses
 * the text through Parser, validates it against the shared type provider and runs it on the
 * Target, so nothing is cached between calls.
 */
using System;
using System.Workflow.Activities.Rules;
using System.Workflow.ComponentModel.Compiler;

namespace Zenrovio.nFusionUpdater.Common.RulesEngine
{
    public class Evaluator
    {
        /// <summary>
        /// Runs once for the type, so every Evaluator shares this provider, which limits the types
        /// an expression may reference.
        /// </summary>
        static Evaluator()
        {
            TypeProvider = new RulesTypeProvider();
        }

        public Evaluator(Target target)
        {
            if (target == null) throw new ArgumentNullException("target");
            Target = target;
        }

        public Target Target { get; private set; }

        public static ITypeProvider TypeProvider { get; private set; }

        public bool Evaluate(string expression)
        {
            var rv = new RuleValidation(typeof(Target), TypeProvider);
            var condition = Parser.ParseCondition(expression, rv);
            var targetExec = new RuleExecution(rv, Target);
            condition.Validate(rv);
            return condition.Evaluate(targetExec);
        }
    }
}
