/*
 * Writes method timing entries at debug level to the log obtained from DependencyService's
 * ILogManager. The second overload also includes a caller-supplied message describing the
 * parameters.
 */
using System.Reflection;
using FreshMvvm;
using IR.XF.Standard.Framework.Interfaces.Logger;
using Xamarin.Forms;

namespace Obmevan.SmartSuite
{
    public static class MethodTimeLogger
    {
        public static void Log(MethodBase methodBase, long milliseconds)
        {
            DependencyService.Get<ILogManager>().GetLog().Debug($"Method {methodBase.Name} took: {milliseconds} ms.");
        }

        public static void Log(MethodBase methodBase, long milliseconds, string message)
        {
            DependencyService.Get<ILogManager>().GetLog().Debug($"Method {methodBase.Name} with params: {message} took: {milliseconds} ms.");
        }
    }
}
