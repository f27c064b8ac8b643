using Android.App;
using Android.Content;
using Android.OS;
using Obmevan.SmartSuite.Core.Services;
using System;
using System.Threading.Tasks;

namespace Obmevan.SmartSuite.Android.Services
{
	public class DocumentSharingService : IDocumentSharingService
	{
		public Task Share(string localFilePath, string title = "")
		{
			try
			{
				StrictMode.VmPolicy.Builder builder = new StrictMode.VmPolicy.Builder();
				StrictMode.SetVmPolicy(builder.Build());
				if (string.IsNullOrWhiteSpace(localFilePath))
				{
					Console.WriteLine("Warning: localFilePath null or empty");
					// A blank path gives false before any intent is built; every other path gives
					// true, even when an exception was caught and logged.
					return Task.FromResult(false);
				}

				if (!localFilePath.StartsWith("file://"))
				{
					localFilePath = "file://" + localFilePath;
				}

				var documentUri = global::Android.Net.Uri.Parse(localFilePath);
				var sharingIntent = new Intent();
				sharingIntent.SetFlags(ActivityFlags.ClearTop);
				sharingIntent.SetFlags(ActivityFlags.NewTask);
				sharingIntent.SetAction(Intent.ActionSend);
				sharingIntent.SetType("*/*");
				sharingIntent.PutExtra(Intent.ExtraStream, documentUri);
				sharingIntent.AddFlags(ActivityFlags.GrantReadUriPermission);

				var chooser = Intent.CreateChooser(sharingIntent, title);
				chooser.SetFlags(ActivityFlags.ClearTop);
				chooser.SetFlags(ActivityFlags.NewTask);

                Application.Context.StartActivity(chooser);
            }
			catch (Exception ex)
			{
				if (ex != null && !string.IsNullOrWhiteSpace(ex.Message))
				{
					Console.WriteLine("Exception: {0}", ex);
				}
			}
			return Task.FromResult(true);
		}
	}
}
