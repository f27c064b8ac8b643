/*
 * Writes a debug line with a method's name and its elapsed milliseconds, such as "Method Foo took:
 * 12 ms.". The second overload adds a parameter text. The log manager is resolved through
 * DependencyService on each call, so one must be registered first.
 */
using System.Reflection;
using IR.XF.Standard.Framework.Interfaces.Logger;
using Xamarin.Forms;

namespace Obmevan.SmartSuite.SL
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
