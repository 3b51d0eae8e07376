/*
 * Defines a reflection-based way to look up and invoke a delegate without knowing its static type,
 * plus a delegate that takes an object array.
 */
using System.Reflection;

namespace Zenrovio.DataTracking.WPFHelper
{
    public interface IWeakDelegate
    {
        System.Type GetDelegateType();

        ParameterInfo[] GetParameters();

        void DynamicInvoke(object[] args);
    }

    /// <summary>
    /// Simple function pointer
    /// </summary>
    /// <param name="args"></param>
    public delegate void DynamicInvoker(object[] args);
}
