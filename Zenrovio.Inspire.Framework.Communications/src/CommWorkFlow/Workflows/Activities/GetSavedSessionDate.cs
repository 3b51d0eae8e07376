/*
 * Returns the CreateDate of the saved session when it is an IActionViewModel. Any other object,
 * including null, gives DateTime.MinValue.
 */
using System;
using System.Activities;
using System.ComponentModel;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Activities
{
    [ToolboxItem(false)]
    public sealed class GetSavedSessionDate : CodeActivity<DateTime>
    {
        [RequiredArgument]
        public InArgument<object> SavedSession { get; set; }

        protected override DateTime Execute(CodeActivityContext context)
        {
            // The argument is read twice, once for the type test and once for the cast.
            if (SavedSession.Get(context) is IActionViewModel)
                return ((IActionViewModel)SavedSession.Get(context)).CreateDate;

            return DateTime.MinValue;
        }
    }
}
