/*
 * Emails log files as attachments over SMTP. Each public method builds a log file path under the
 * app's storage folder, turns it into a MIME message with GenerateMessage, and passes it to
 * SendEmail. SendEmail reads the connection settings on every call. Every result is a boolean:
 * true once the server accepts the message, false on any exception.
 */
using Obmevan.SmartSuite.Android.Helpers;
using Obmevan.SmartSuite.Core.Constants;
using Obmevan.SmartSuite.Core.Services;
using IR.XF.Standard.Framework.Interfaces.Logger;
using MailKit.Net.Smtp;
using MailKit.Security;
using MimeKit;
using Plugin.Settings;
using System;
using System.IO;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Obmevan.SmartSuite.Android.Services
{
    public class SendLogService : ISendLogService
    {
        private const string SmtpHost = "smtp.emailsrvr.com";
        /// <summary>
        /// Used only as the fallback port when no "SmtpPort" setting is stored.
        /// </summary>
        private const int SmtpPort = 587;

        private const string EmailFromAddress = "noreply@mailer.example";
        private const string LogFileName = "Log.txt";

        private const string MainLogSubject = "SmartSuite client log";
        private const string SynchronizationLogSubject = "SmartSuite synchronization log";

        private const string BodyText = "Hello, please investigate log.";

        public async Task<bool> Send(string email)
        {
            try
            {
                var storagePath = await StorageHelper.GetStoragePathAsync();

                var fileName = LogFileName;
                // Resolves to storage, then logs folder, then Log.txt, so Send always mails the
                // same main log file.
                var fileNameFullPath = Path.Combine(storagePath, FolderNamesDictionary.SmartSuiteLogsFolderName,
                    fileName);
                var message = GenerateMessage(email, MainLogSubject, BodyText, fileNameFullPath);

                return await SendEmail(message);
            }
            catch (Exception ex)
            {
                // Only failures before sending reach here, such as a missing attachment file,
                // because SendEmail catches its own.
                DependencyService.Get<ILogManager>().GetLog()
                    .Error(ex.Message);
                return false;
            }
        }

        public async Task<bool> SendSynchronizationLog(string email, string logName)
        {
            try
            {
                var fileName = await StorageHelper.GetStoragePathAsync();
                // logName names a file inside the synchronization subfolder of the logs folder.
                var fileNameFullPath = Path.Combine(fileName, FolderNamesDictionary.SmartSuiteLogsFolderName,
                    FolderNamesDictionary.SynchronizationLogsFolderName, logName);
                var message = GenerateMessage(email, SynchronizationLogSubject, BodyText, fileNameFullPath);

                return await SendEmail(message);
            }
            catch (Exception ex)
            {
                DependencyService.Get<ILogManager>().GetLog()
                    .Error(ex.Message);
                return false;
            }
        }

        private static async Task<bool> SendEmail(MimeMessage message)
        {
            try
            {
                using (var client = new SmtpClient())
                {
                    // Host, port, TLS mode and the account's password are settings; the host defaults to this machine.
                    var settings = CrossSettings.Current;
                    // nameof yields the keys "SmtpHost" and "SmtpPort". The TLS mode is stored as
                    // a member name such as "StartTls". Any other value makes Enum.Parse throw,
                    // which ends in false.
                    await client.ConnectAsync(settings.GetValueOrDefault(nameof(SmtpHost), "127.0.0.1"), settings.GetValueOrDefault(nameof(SmtpPort), SmtpPort),
                        Enum.Parse<SecureSocketOptions>(settings.GetValueOrDefault("SmtpSecureSocketOptions", nameof(SecureSocketOptions.StartTls))));
                    // The sender address is also the login name. With no stored password, an empty
                    // one is sent.
                    await client.AuthenticateAsync(EmailFromAddress, settings.GetValueOrDefault("SmtpPassword", string.Empty));
                    await client.SendAsync(message).ConfigureAwait(false);
                    
                    await client.DisconnectAsync(true);
                    return true;
                }
            }
            catch (Exception)
            {
                // These failures are not logged, so a false result may leave no log entry.
                return false;
            }
        }

        private static MimeMessage GenerateMessage(string email, string subject, string bodyText, string fileNameFullPath)
        {
            var message = new MimeMessage();

            message.From.Add(new MailboxAddress("", EmailFromAddress));
            message.To.Add(new MailboxAddress("", email));
            message.Subject = subject;

            var builder = new BodyBuilder
            {
                TextBody = bodyText
            };

            if (!string.IsNullOrEmpty(fileNameFullPath))
            {
                // Attachments.Add reads the file from disk, so a missing file throws inside the
                // caller's try block.
                builder.Attachments.Add(fileNameFullPath);
            }
            
            // With an attachment this yields a multipart body holding the text and the file;
            // without one, a plain text body.
            message.Body = builder.ToMessageBody();

            return message;
        }

        
    }
}
