// Stands in for the Xam.Plugins.Messaging plugin (Plugin.Messaging): email and phone dialer tasks
// that start the device's implicit mailto: and tel: intents.
using System.Collections.Generic;
using Android.App;
using Android.Content;

namespace Plugin.Messaging
{
    public interface IEmailMessage
    {
        IList<string> Recipients { get; }
    }

    public interface IEmailTask
    {
        bool CanSendEmail { get; }
        void SendEmail(IEmailMessage email);
    }

    public interface IPhoneCallTask
    {
        bool CanMakePhoneCall { get; }
        void MakePhoneCall(string number, string name = null);
    }

    public interface IMessaging
    {
        IEmailTask EmailMessenger { get; }
        IPhoneCallTask PhoneDialer { get; }
    }

    public static class CrossMessaging
    {
        public static IMessaging Current { get; } = new Messaging();
    }

    public class EmailMessageBuilder
    {
        readonly EmailMessage message = new();

        public EmailMessageBuilder To(string to)
        {
            message.Recipients.Add(to);
            return this;
        }

        public IEmailMessage Build() => message;
    }

    class EmailMessage : IEmailMessage
    {
        public IList<string> Recipients { get; } = new List<string>();
    }

    class Messaging : IMessaging, IEmailTask, IPhoneCallTask
    {
        public IEmailTask EmailMessenger => this;
        public IPhoneCallTask PhoneDialer => this;
        /// <summary>
        /// Both checks are fixed to true in this stub, unlike the plugin, which asks whether the
        /// device can handle an email or a call.
        /// </summary>
        public bool CanSendEmail => true;
        public bool CanMakePhoneCall => true;

        public void SendEmail(IEmailMessage email) =>
            Application.Context.StartActivity(new Intent(Intent.ActionSendto, Android.Net.Uri.Parse("mailto:" + string.Join(",", email.Recipients))));

        public void MakePhoneCall(string number, string name = null) =>
            Application.Context.StartActivity(new Intent(Intent.ActionDial, Android.Net.Uri.Parse("tel:" + number)));
    }
}
