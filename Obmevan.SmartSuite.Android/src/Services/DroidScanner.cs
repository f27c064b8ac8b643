/*
 * Scans a QR code or barcode with the ZXing camera scanner once camera permission is granted, and
 * returns the decoded text or an empty string. A ManualResetEvent tracks whether a scan is
 * running: Scan resets it on entry and sets it in finally, and IsWorking reads it. Permission is
 * requested through ActivityCompat and then polled once a second until
 * MainActivity.IsPermissionDialogPerformed turns true. A denial shows a popup only if
 * SetActionShowPopupWithTitleMessageOk was called first.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Android.Content.PM;
using Android.Support.V4.App;
using Android.Support.V4.Content;
using Obmevan.SmartSuite.Core.Interfaces;
using Obmevan.SmartSuite.Core.Services;
using Obmevan.SmartSuite.Interfaces;
using Plugin.CurrentActivity;
using Xamarin.Forms;
using ZXing.Mobile;

namespace Obmevan.SmartSuite.Android.Services
{
    public class DroidScanner : IScanner
    {
        /// <summary>
        /// The event starts signaled, meaning idle, so IsWorking is false before the first scan.
        /// </summary>
        private ManualResetEvent _scanFinishedResetEvent = new ManualResetEvent(true);

        private Action<string, string, string> _showPopupNotificationCallback;
        private string _title;
        private string _message;
        private string _okButton;

        /// <summary>
        /// Waits up to 10 ms. While a scan is running the event is unsignaled, the wait times out,
        /// and the property gives true.
        /// </summary>
        public bool IsWorking => !_scanFinishedResetEvent.WaitOne(10);

        public void SetActionShowPopupWithTitleMessageOk(Action<string, string, string> callback, string title, string message, string okButton)
        {
            _showPopupNotificationCallback = callback;
            _title = title;
            _message = message;
            _okButton = okButton;
        }

        public async Task<ScanResult> Scan()
        {
            // Reset comes first, so IsWorking is already true while the permission dialog is
            // pending and not only during the camera scan.
            _scanFinishedResetEvent.Reset();

            var ctx = Forms.Context;



            var scanner = new MobileBarcodeScanner
            {
                UseCustomOverlay = false,
                FlashButtonText = "flash",
                CancelButtonText = "Cancel",
                BottomText = "Scanning will happen automatically",
                TopText = "Hold your camera about \n6 inches away from the QR-code or barcode"
            };

           


            try
            {
                var verify = await VerifyPermission();
                if (verify)
                {
                    var result = await scanner.Scan();
                    // A null result would throw on the Text access and fall into the catch, which
                    // gives empty text.
                    return new ScanResult { Text = result.Text };
                }
                else
                {
                    if(_showPopupNotificationCallback!=null) _showPopupNotificationCallback(_title,_message,_okButton);

                    // Empty text is what the caller receives for a denied permission, just as it
                    // does for a failed scan.
                    return new ScanResult { Text = string.Empty };
                }
            }
            catch (System.Exception ex)
            {
                return new ScanResult { Text = string.Empty };
            }
            finally
            {
                _scanFinishedResetEvent.Set();
            }
        }

        private async Task<bool> VerifyPermission() //https://forums.xamarin.com/discussion/85509/chicken-and-egg-problem-with-permissions-for-camera
        {
            // Clearing the flag before the request stops a true value left over from an earlier
            // dialog from ending the poll at once.
            MainActivity.IsPermissionDialogPerformed = false;
            var context = CrossCurrentActivity.Current.Activity.Application.ApplicationContext;
            var activity = CrossCurrentActivity.Current.Activity;

            if (ContextCompat.CheckSelfPermission(context, global::Android.Manifest.Permission.Camera) != Permission.Granted)
            {
                ActivityCompat.RequestPermissions(activity, new[] {global::Android.Manifest.Permission.Camera},1);
                return await CheckCameraPermissionGranted(context);
            }

            //already has permission
            return true;
        }


        private async Task<bool> CheckCameraPermissionGranted(global::Android.Content.Context context)
        {
            // 360 passes of a 1000 ms delay make the six minutes noted. If the flag never turns
            // true, the loop runs out and false is returned.
            int counter = 360; //6 minutes

            while (counter > 0)
            {
                await Task.Delay(1000);
                if (MainActivity.IsPermissionDialogPerformed)
                {
                    if (ContextCompat.CheckSelfPermission(context, global::Android.Manifest.Permission.Camera) == Permission.Granted)
                    {
                        return true;
                    }
                    // Once the dialog has finished, a denial ends the wait at once rather than
                    // polling on.
                    break;
                }
                counter--;
            }
            return false;
        }

    }
}
