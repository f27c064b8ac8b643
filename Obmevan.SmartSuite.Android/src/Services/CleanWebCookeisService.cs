/*
 * Removes every cookie from the Android WebView cookie store, choosing the API by platform level.
 * Any exception raised is swallowed.
 */
using System;
using Obmevan.SmartSuite.Interfaces;
using Android.Webkit;
using Android.OS;
using Obmevan.SmartSuite.Core.Services;

namespace Obmevan.SmartSuite.Android.Services
{
    public class CleanWebCookeisService : ICleanWebCookiesService
    {

        public void Clear()
        {
            try
            {
                // From API level 22, RemoveAllCookies takes a completion callback, passed as null
                // here, and Flush writes the change to storage. Below level 22, the older
                // RemoveAllCookie and RemoveSessionCookie calls do the work instead.
                if ((int)Build.VERSION.SdkInt >= 22)
                {
                    CookieManager.Instance.RemoveAllCookies(null);
                    CookieManager.Instance.Flush();
                }
                else
                {
                    var cookieManager = CookieManager.Instance;

                    cookieManager.RemoveAllCookie();
                    cookieManager.RemoveSessionCookie();
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
