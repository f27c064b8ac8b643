using System;
using System.Linq;
using Plugin.Settings;
using Plugin.Settings.Abstractions;

namespace Obmevan.SmartSuite.Database
{
	/// <summary>
	/// Settings that outlast a restart. Every property reads and writes the shared settings store
	/// under its own property name.
	/// </summary>
	public static class ApplicationSettings
	{
		static ISettings AppSettings => CrossSettings.Current;

		/// <summary>
		/// 0 marks Android and 1 every other platform; sent as the operating system at sign-in.
		/// </summary>
		public static int Platform
		{
			get => AppSettings.GetValueOrDefault("Platform", default(int));
			set => AppSettings.AddOrUpdateValue("Platform", value);
		}

		public static string Token
		{
			get => AppSettings.GetValueOrDefault("Token", string.Empty);
			set => AppSettings.AddOrUpdateValue("Token", value);
		}

		public static string UserDomain
		{
			get => AppSettings.GetValueOrDefault("UserDomain", string.Empty);
			set => AppSettings.AddOrUpdateValue("UserDomain", value);
		}

		public static string UserName
		{
			get => AppSettings.GetValueOrDefault("UserName", string.Empty);
			set => AppSettings.AddOrUpdateValue("UserName", value);
		}

		public static bool RememberMe
		{
			get => AppSettings.GetValueOrDefault("RememberMe", false);
			set => AppSettings.AddOrUpdateValue("RememberMe", value);
		}

		/// <summary>
		/// The privilege ids the last sign-in returned, kept as a comma-separated list; empty when
		/// nobody is signed in.
		/// </summary>
		public static int[] SystemPrivilegesList
		{
			get => AppSettings.GetValueOrDefault("SystemPrivilegesList", string.Empty)
				.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToArray();
			set => AppSettings.AddOrUpdateValue("SystemPrivilegesList", string.Join(",", value ?? new int[0]));
		}

		public static int UserUILanguageId
		{
			get => AppSettings.GetValueOrDefault("UserUILanguageId", default(int));
			set => AppSettings.AddOrUpdateValue("UserUILanguageId", value);
		}

		public static bool IsManageFoldersAllowed
		{
			get => AppSettings.GetValueOrDefault("IsManageFoldersAllowed", false);
			set => AppSettings.AddOrUpdateValue("IsManageFoldersAllowed", value);
		}

		/// <summary>
		/// Defaults to true, so local notifications are shown until the user turns them off.
		/// </summary>
		public static bool IsShowLocalNotification
		{
			get => AppSettings.GetValueOrDefault("IsShowLocalNotification", true);
			set => AppSettings.AddOrUpdateValue("IsShowLocalNotification", value);
		}
	}
}
