/*
 * Base for bookmark-waiting activities that need no resume value. A subclass must override
 * Execute, which throws here, and can pass the empty Resumed as its bookmark callback.
 */
using System;
using System.Activities;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Activities
{
    public class NoOpNativeActivityBase : NativeActivity
    {
        protected override void Execute(NativeActivityContext context)
        {
            throw new NotImplementedException();
        }

        protected void Resumed(NativeActivityContext context, Bookmark bookmark, object value)
        {
        }

        protected override bool CanInduceIdle
        {
            get { return true; }
        }
    }
}
