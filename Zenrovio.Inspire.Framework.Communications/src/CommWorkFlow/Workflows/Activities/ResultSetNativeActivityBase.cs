/*
 * Base for bookmark activities whose resume value becomes their typed Result; subclasses override
 * Execute and use Resumed as the callback.
 */
using System;
using System.Activities;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Activities
{
    public class ResultSetNativeActivityBase<T> : NativeActivity<T>
    {
        protected override void Execute(NativeActivityContext context)
        {
            throw new NotImplementedException();
        }

        protected void Resumed(NativeActivityContext context, Bookmark bookmark, object value)
        {
            // A null value fails this check even when T is a reference type, so it throws
            // ArgumentException. So does a value of any other type.
            if (value is T)
            {
                Result.Set(context, (T)value);
            }
            else
            {
                throw new ArgumentException();
            }
        }

        protected override bool CanInduceIdle
        {
            get { return true; }
        }
    }
}
