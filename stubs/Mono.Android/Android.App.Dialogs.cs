// Stand-in for Android: the Android.App dialogs that the app uses. A shown dialog is a window on
// the host's window stack; the device answers it with its buttons, list items or pickers.
using System;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace Android.App
{
    public class Dialog : Java.Lang.Object, IDialogInterface
    {
        internal readonly Context Context;
        internal Action<IDialogInterface> CancelListener, DismissListener;
        internal bool Showing;
        internal DialogFragment Owner;

        public Dialog(Context context)
        {
            Context = context;
        }

        internal string Title { get; set; }

        internal View CustomTitle { get; set; }

        internal string Message { get; set; }

        internal View ContentView { get; set; }

        internal virtual void OnShown()
        {
        }

        public void Show()
        {
            if (Showing)
                return;
            Showing = true;
            OnShown();
            Host.Windows.Add(this);
        }

        public void Dismiss()
        {
            if (!Showing)
                return;
            Showing = false;
            Host.Windows.Remove(this);
            DismissListener?.Invoke(this);
        }

        public void Cancel()
        {
            if (!Showing)
                return;
            CancelListener?.Invoke(this);
            Dismiss();
        }
    }

    public class AlertDialog : Dialog
    {
        internal readonly string[] ButtonTexts = new string[3];
        internal readonly EventHandler<DialogClickEventArgs>[] ButtonHandlers = new EventHandler<DialogClickEventArgs>[3];

        protected AlertDialog(Context context) : base(context)
        {
        }

        /// <summary>Presses button 0 positive, 1 negative, 2 neutral: its handler runs, then the dialog closes.</summary>
        internal bool Press(int button)
        {
            if (ButtonTexts[button] == null)
                return false;
            ButtonHandlers[button]?.Invoke(this, new DialogClickEventArgs());
            Dismiss();
            return true;
        }

        public class Builder : Java.Lang.Object
        {
            readonly AlertDialog dialog;

            public Builder(Context context)
            {
                dialog = new AlertDialog(context);
            }

            string Text(int resId) => dialog.Context.GetString(resId);

            public Builder SetTitle(string title)
            {
                dialog.Title = title;
                return this;
            }

            public Builder SetTitle(int titleId) => SetTitle(Text(titleId));

            public Builder SetCustomTitle(View customTitleView)
            {
                dialog.CustomTitle = customTitleView;
                return this;
            }

            public Builder SetMessage(string message)
            {
                dialog.Message = message;
                return this;
            }

            public Builder SetView(View view)
            {
                dialog.ContentView = view;
                return this;
            }

            Builder SetButton(int which, string text, EventHandler<DialogClickEventArgs> handler)
            {
                dialog.ButtonTexts[which] = text;
                dialog.ButtonHandlers[which] = handler;
                return this;
            }

            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) => SetButton(0, text, handler);

            public Builder SetPositiveButton(int textId, EventHandler<DialogClickEventArgs> handler) => SetButton(0, Text(textId), handler);

            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) => SetButton(1, text, handler);

            public Builder SetNegativeButton(int textId, EventHandler<DialogClickEventArgs> handler) => SetButton(1, Text(textId), handler);

            /// <summary>
            /// Each call gives the one dialog this builder fills in, so a second Create or Show
            /// returns and shows the same instance, where Android's builder makes a new dialog each
            /// time.
            /// </summary>
            public AlertDialog Create() => dialog;

            public AlertDialog Show()
            {
                dialog.Show();
                return dialog;
            }
        }
    }

    public class ProgressDialog : AlertDialog
    {
        public ProgressDialog(Context context) : base(context)
        {
        }

        /// <summary>
        /// The indeterminate flag is ignored here; Android uses it to set the progress bar's mode.
        /// </summary>
        public static ProgressDialog Show(Context context, string title, string message, bool indeterminate)
        {
            var dialog = new ProgressDialog(context) { Title = title, Message = message };
            dialog.Show();
            return dialog;
        }

        /// <summary>
        /// The style is dropped in this stub; on Android it picks a spinner or a horizontal bar.
        /// </summary>
        public void SetProgressStyle([GeneratedEnum] ProgressDialogStyle style)
        {
        }
    }

    public enum ProgressDialogStyle
    {
        Spinner = 0
    }

    public class DatePickerDialog : AlertDialog
    {
        readonly IOnDateSetListener listener;

        public DatePickerDialog(Context context, IOnDateSetListener listener, int year, int monthOfYear, int dayOfMonth) : base(context)
        {
            this.listener = listener;
            DatePicker = new DatePicker(context);
            DatePicker.UpdateDate(year, monthOfYear, dayOfMonth);
            ContentView = DatePicker;
            // The labels are fixed English texts here, where Android takes them from its own
            // localized resources.
            ButtonTexts[0] = "OK";
            ButtonTexts[1] = "Cancel";
            ButtonHandlers[0] = (s, e) => this.listener?.OnDateSet(DatePicker, DatePicker.Year, DatePicker.Month, DatePicker.DayOfMonth);
        }

        public DatePicker DatePicker { get; }

        public interface IOnDateSetListener : IJavaObject
        {
            void OnDateSet(DatePicker view, int year, int month, int dayOfMonth);
        }
    }

    public class DialogFragment : Fragment
    {
        bool dismissed;

        public Dialog Dialog { get; private set; }

        public virtual Dialog OnCreateDialog(Bundle savedInstanceState) => new Dialog(Activity);

        /// <summary>Creates the dialog (OnCreate, OnCreateDialog, OnStart) and shows it, as a committed transaction does.</summary>
        public virtual void Show(FragmentManager manager, string tag)
        {
            dismissed = false;
            Activity = manager.Owner;
            Host.Post(() =>
            {
                OnCreate(null);
                var dialog = OnCreateDialog(null);
                if (dismissed)
                    return;
                Dialog = dialog;
                dialog.Owner = this;
                dialog.CancelListener = OnCancel;
                dialog.DismissListener = OnDismiss;
                OnStart();
                dialog.Show();
            });
        }

        public void Dismiss()
        {
            dismissed = true;
            Dialog?.Dismiss();
        }

        public virtual void OnCancel(IDialogInterface dialog)
        {
        }

        public virtual void OnDismiss(IDialogInterface dialog)
        {
        }
    }
}
