using System;
using System.CodeDom;
using System.Collections;
using System.Reflection;
using System.Text;
using System.Workflow.Activities.Rules;

namespace Zenrovio.nFusionUpdater.Common.RulesEngine
{
    public static class Parser
    {
        static Parser()
        {
            // Type.GetType returns null if this assembly-qualified name cannot be resolved; the
            // next line would then throw, and the whole class would fail to initialize.
            _parser = Type.GetType(ParserType);
            // Only a nonpublic instance constructor with exactly one RuleValidation parameter is
            // accepted.
            _constructor = _parser.GetConstructor(BindingFlags.Instance | BindingFlags.NonPublic, null,
                new[] {typeof(RuleValidation)}, null);
            _parseConditionMethod = _parser.GetMethod(ParseConditionMethod,
                BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            _getExpressionCompletionsMethod = _parser.GetMethod(GetExpressionCompletionsMethod,
                BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        }

        private const string ParseConditionMethod = "ParseCondition";
        private const string GetExpressionCompletionsMethod = "GetExpressionCompletions";

        // Internal class within the WWF project... hence we need to call it via Reflection
        private const string ParserType =
            "System.Workflow.Activities.Rules.Parser, System.Workflow.Activities, Version=3.0.0.0, Culture=neutral, PublicKeyToken=31bf3856ad364e35";

        private static readonly Type _parser;
        private static readonly ConstructorInfo _constructor;
        private static readonly MethodInfo _parseConditionMethod;
        private static readonly MethodInfo _getExpressionCompletionsMethod;

        public static RuleExpressionCondition ParseCondition(string expression, RuleValidation ruleValidation)
        {
            object[] args = {expression};
            return (RuleExpressionCondition) ExecuteMethod(_parseConditionMethod, args, ruleValidation);
        }

        public static ICollection GetExpressionCompletions(string expression, RuleValidation ruleValidation)
        {
            object[] args = {expression};
            return (ICollection) ExecuteMethod(_getExpressionCompletionsMethod, args, ruleValidation);
        }

        public static string Decompile(RuleExpressionCondition condition)
        {
            return Decompile(condition.Expression);
        }

        public static string Decompile(CodeExpression expression)
        {
            var sb = new StringBuilder();
            RuleExpressionWalker.Decompile(sb, expression, null);
            return sb.ToString();
        }

        private static object ExecuteMethod(MethodInfo methodInfo, object[] methodParams, RuleValidation ruleValidation)
        {
            object returnValue = null;

            object[] ctorParams = {ruleValidation};
            // A new parser instance is created for each call, so each RuleValidation is used only
            // by the call that passed it in.
            var parser = _constructor.Invoke(ctorParams);

            try
            {
                returnValue = methodInfo.Invoke(parser, methodParams);
            }
            catch (Exception e)
            {
                while (e.InnerException != null) e = e.InnerException;

                var exceptionType = e.GetType();

                // The exception is matched by its full type name, and its ErrorNumber and Position
                // are then read as nonpublic instance properties.
                if (exceptionType.FullName == "System.Workflow.Activities.Rules.RuleSyntaxException")
                {
                    var errorNumber = (int) exceptionType.GetProperty("ErrorNumber",
                        BindingFlags.Instance | BindingFlags.NonPublic).GetValue(e, null);
                    var position = (int) exceptionType.GetProperty("Position",
                            BindingFlags.Instance | BindingFlags.NonPublic)
                        .GetValue(e, null);

                    throw new RuleSyntaxException(errorNumber, e.Message, position);
                }

                // Rethrows the exception as first caught, not the innermost one, because throw
                // without an operand ignores the reassignment of e.
                throw;
            }

            return returnValue;
        }
    }
}
