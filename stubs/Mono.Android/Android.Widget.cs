// Stand-in for Android: the Android.Widget views that the app uses, keeping their state and
// raising their events as the device's taps and typing change them.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Text;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    public class TextView : View
    {
        string text = "";

        public TextView(Context context) : base(context)
        {
        }

        /// <summary>As on Android, every set tells the TextChanged listeners, even with the same text.</summary>
        public string Text
        {
            get => text;
            set
            {
                text = value ?? "";
                TextChanged?.Invoke(this, new TextChangedEventArgs());
            }
        }

        /// <summary>
        /// Spans are lost in this stub: the text is kept as a plain string and read back as a new
        /// SpannableString, while Android keeps the spanned text it was given.
        /// </summary>
        public Java.Lang.ICharSequence TextFormatted
        {
            get => new SpannableString(Text);
            set => Text = value?.ToString();
        }

        public GravityFlags Gravity { get; set; }

        public event EventHandler<TextChangedEventArgs> TextChanged;

        /// <summary>
        /// Colors, sizes, appearance and compound drawables do nothing in this stub, while on
        /// Android they change how the text is drawn.
        /// </summary>
        public void SetTextColor(Color color)
        {
        }

        public void SetTextSize([GeneratedEnum] ComplexUnitType unit, float size)
        {
        }

        public void SetTextAppearance(Context context, int resId)
        {
        }

        public void SetCompoundDrawablesRelativeWithIntrinsicBounds(Drawable start, Drawable top, Drawable end, Drawable bottom)
        {
        }
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context)
        {
        }
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context)
        {
        }
    }

    public abstract class CompoundButton : Button
    {
        bool isChecked;

        protected CompoundButton(Context context) : base(context)
        {
        }

        public bool Checked
        {
            get => isChecked;
            set
            {
                if (isChecked == value)
                    return;
                isChecked = value;
                if (value && this is RadioButton radio && ParentView is RadioGroup group)
                    group.Checked(radio);
                CheckedChange?.Invoke(this, new CheckedChangeEventArgs(value));
            }
        }

        public event EventHandler<CheckedChangeEventArgs> CheckedChange;

        internal virtual void Toggle() => Checked = !Checked;

        internal override void PerformClick()
        {
            Toggle();
            base.PerformClick();
        }

        public class CheckedChangeEventArgs : EventArgs
        {
            internal CheckedChangeEventArgs(bool isChecked)
            {
                IsChecked = isChecked;
            }

            public bool IsChecked { get; }
        }
    }

    public class CheckBox : CompoundButton
    {
        public CheckBox(Context context) : base(context)
        {
        }
    }

    public class RadioButton : CompoundButton
    {
        public RadioButton(Context context) : base(context)
        {
        }

        /// <summary>A checked radio button stays checked when tapped again.</summary>
        internal override void Toggle()
        {
            if (!Checked)
                Checked = true;
        }
    }

    public class ImageView : View
    {
        public ImageView(Context context) : base(context)
        {
        }

        internal Bitmap Bitmap;

        public void SetImageResource(int resId)
        {
            ImageResource = resId;
            Bitmap = null;
        }

        /// <summary>
        /// Only the URI's path is read, as a file, while Android also loads content and resource
        /// URIs through the content resolver.
        /// </summary>
        public void SetImageURI(Android.Net.Uri uri)
        {
            ImageResource = null;
            Bitmap = uri == null ? null : BitmapFactory.DecodeFile(uri.Path);
        }

        public void SetImageBitmap(Bitmap bm)
        {
            ImageResource = null;
            Bitmap = bm;
        }
    }

    public class ImageButton : ImageView
    {
        public ImageButton(Context context) : base(context)
        {
        }
    }

    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context) : base(context)
        {
        }

        public Orientation Orientation { get; set; }

        public void SetGravity([GeneratedEnum] GravityFlags gravity)
        {
        }

        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height)
            {
            }

            public GravityFlags Gravity { get; set; }
        }
    }

    public enum Orientation
    {
        Horizontal = 0,
        Vertical = 1
    }

    public class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context) : base(context)
        {
        }
    }

    /// <summary>Also stands for RadioGroup: checking one radio button unchecks the others in it.</summary>
    public class RadioGroup : LinearLayout
    {
        public RadioGroup(Context context) : base(context)
        {
        }

        internal void Checked(RadioButton button)
        {
            foreach (var other in ChildViews.OfType<RadioButton>())
                if (other != button)
                    other.Checked = false;
        }
    }

    public class HorizontalScrollView : FrameLayout
    {
        public HorizontalScrollView(Context context) : base(context)
        {
        }

        public void SmoothScrollBy(int dx, int dy)
        {
        }
    }

    public class ProgressBar : View
    {
        public ProgressBar(Context context) : base(context)
        {
        }

        int progress;

        /// <summary>
        /// Lowering Max leaves a larger Progress as it is in this stub, while Android cuts the
        /// progress down to the new maximum.
        /// </summary>
        public int Max { get; set; } = 100;

        public int Progress
        {
            get => progress;
            set
            {
                value = Math.Max(0, Math.Min(Max, value));
                if (progress == value)
                    return;
                progress = value;
                OnProgress();
            }
        }

        internal virtual void OnProgress()
        {
        }
    }

    public class SeekBar : ProgressBar
    {
        public SeekBar(Context context) : base(context)
        {
        }

        public event EventHandler<ProgressChangedEventArgs> ProgressChanged;

        internal override void OnProgress() => ProgressChanged?.Invoke(this, new ProgressChangedEventArgs(Progress));

        /// <summary>
        /// Only the progress is given here, while Xamarin's arguments also hold the seek bar and
        /// whether the user made the change.
        /// </summary>
        public class ProgressChangedEventArgs : EventArgs
        {
            internal ProgressChangedEventArgs(int progress)
            {
                Progress = progress;
            }

            public int Progress { get; }
        }
    }

    public class NumberPicker : LinearLayout
    {
        int value;
        string[] displayedValues;

        public NumberPicker(Context context) : base(context)
        {
        }

        /// <summary>
        /// Changing MinValue or MaxValue leaves Value as it is in this stub, while Android moves a
        /// value outside the new bounds inside them.
        /// </summary>
        public int MinValue { get; set; }

        public int MaxValue { get; set; }

        public int Value
        {
            get => value;
            set => this.value = Math.Max(MinValue, Math.Min(MaxValue, value));
        }

        public void SetDisplayedValues(string[] displayedValues) => this.displayedValues = displayedValues;

        internal string Shown => displayedValues != null && Value - MinValue < displayedValues.Length ? displayedValues[Value - MinValue] : Value.ToString();

        public event EventHandler<ValueChangeEventArgs> ValueChanged;

        /// <summary>The user turns the picker to a value.</summary>
        internal void Pick(int newValue)
        {
            int old = Value;
            Value = newValue;
            if (old != Value)
                ValueChanged?.Invoke(this, new ValueChangeEventArgs(old, Value));
        }

        public class ValueChangeEventArgs : EventArgs
        {
            internal ValueChangeEventArgs(int oldVal, int newVal)
            {
                OldVal = oldVal;
                NewVal = newVal;
            }

            public int OldVal { get; }

            public int NewVal { get; }
        }
    }

    public class TimePicker : FrameLayout
    {
        int hour = DateTime.Now.Hour, minute = DateTime.Now.Minute;

        public TimePicker(Context context) : base(context)
        {
        }

        public Java.Lang.Integer CurrentHour
        {
            get => new Java.Lang.Integer(hour);
            set => Set((int)value, minute);
        }

        public Java.Lang.Integer CurrentMinute
        {
            get => new Java.Lang.Integer(minute);
            set => Set(hour, (int)value);
        }

        public void SetIs24HourView(Java.Lang.Boolean is24HourView)
        {
        }

        public event EventHandler<TimeChangedEventArgs> TimeChanged;

        internal void Set(int h, int m)
        {
            if (h == hour && m == minute)
                return;
            hour = h;
            minute = m;
            TimeChanged?.Invoke(this, new TimeChangedEventArgs());
        }

        public class TimeChangedEventArgs : EventArgs
        {
            internal TimeChangedEventArgs()
            {
            }
        }
    }

    public class DatePicker : FrameLayout
    {
        public DatePicker(Context context) : base(context)
        {
        }

        public long MinDate { get; set; }

        internal int Year, Month, DayOfMonth;

        /// <summary>
        /// The date is kept as given, even before MinDate, while Android moves such a date up to
        /// MinDate.
        /// </summary>
        internal void UpdateDate(int year, int month, int dayOfMonth)
        {
            Year = year;
            Month = month;
            DayOfMonth = dayOfMonth;
        }
    }

    public class Toast : Java.Lang.Object
    {
        readonly string text;

        Toast(string text)
        {
            this.text = text;
        }

        /// <summary>
        /// The duration is ignored in this stub, while on Android it sets how long the toast stays
        /// on screen.
        /// </summary>
        public static Toast MakeText(Context context, string text, [GeneratedEnum] ToastLength duration) => new Toast(text);

        public void Show() => Host.Print("toast: " + text);
    }

    public enum ToastLength
    {
        Short = 0,
        Long = 1
    }

    public class PopupMenu : Java.Lang.Object
    {
        readonly Context context;

        public PopupMenu(Context context, View anchor)
        {
            this.context = context;
        }

        public IMenu Menu { get; } = new Views.Menu();

        public MenuInflater MenuInflater => new MenuInflater(context);

        public event EventHandler<MenuItemClickEventArgs> MenuItemClick;

        public void Show() => Host.Windows.Add(this);

        internal void Dismiss() => Host.Windows.Remove(this);

        /// <summary>Choosing an item closes the popup, then its listener runs.</summary>
        internal void Choose(IMenuItem item)
        {
            Dismiss();
            MenuItemClick?.Invoke(this, new MenuItemClickEventArgs(item));
        }

        public class MenuItemClickEventArgs : EventArgs
        {
            internal MenuItemClickEventArgs(IMenuItem item)
            {
                Item = item;
            }

            public IMenuItem Item { get; }
        }
    }
}
