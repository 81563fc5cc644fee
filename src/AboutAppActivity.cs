using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Net;
using Android.OS;
using Android.Text;
using Android.Text.Style;
using Android.Widget;
using System;

namespace AstrologicalChartsPro
{
    /// <summary>
    /// Declaring orientation and screen-size changes means the activity is not recreated on
    /// rotation, so OnCreate does not run again then.
    /// </summary>
    [Activity(ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class AboutAppActivity : MyActivityText
    {
        private Android.Net.Uri url;

        private Android.Widget.Button btn;

        private TextView tvEmail, tvAppName, tvCopyright;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // The layout must be set before the FindViewById calls below, or they find no views.
            SetContentView(Resource.Layout.AboutAppTablet);

            this.btn = this.FindViewById<Button>(Resource.Id.button_btn);
            this.url = Android.Net.Uri.Parse("https://play.google.com/store/apps/details?id=astro_charts_pro.astro_charts_pro");
            this.btn.Click += delegate
            {
                this.StartActivity(new Intent(Intent.ActionView, this.url));
            };

            this.tvAppName = this.FindViewById<TextView>(Resource.Id.textViewAppName);
            this.tvEmail = this.FindViewById<TextView>(Resource.Id.textViewEmail);
            this.tvCopyright = this.FindViewById<TextView>(Resource.Id.textViewCopy);
            // The year is read once, when the activity is created.
            this.tvCopyright.Text = "(C) " + DateTime.Today.Year.ToString() + " Skyline Softworks";
            string emailSupport = "support@skylinesoft.example";
            SpannableString s = new SpannableString(emailSupport);
            // The underline spans the whole string, from 0 to its length, so the address looks
            // like a link.
            s.SetSpan(new UnderlineSpan(), 0, emailSupport.Length, 0);
            tvEmail.TextFormatted = s;
            tvEmail.Click += delegate
            {
                Intent email = new Intent(Intent.ActionSend);
                email.PutExtra(Intent.ExtraEmail, new string[] { emailSupport });
                // The app name is read from the view when the click happens, not when the screen
                // is created.
                email.PutExtra(Intent.ExtraSubject, "Android: " + tvAppName.Text);
                // The message/rfc822 type limits the choice of handlers to apps that accept mail
                // messages.
                email.SetType("message/rfc822");
                this.StartActivity(email);
            };
        }
    }
}
