// Stand-in for Android: the Android.Widget adapters and adapter views (ListView, Spinner) that the
// app uses. Rows are the views the adapter's GetView makes.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    public interface IAdapter : IJavaObject
    {
        int Count { get; }

        long GetItemId(int position);

        View GetView(int position, View convertView, ViewGroup parent);
    }

    public interface IListAdapter : IAdapter
    {
    }

    public interface ISpinnerAdapter : IAdapter
    {
    }

    public abstract class BaseAdapter : Java.Lang.Object, IListAdapter, ISpinnerAdapter
    {
        internal event Action Changed;

        public abstract int Count { get; }

        public abstract long GetItemId(int position);

        public abstract View GetView(int position, View convertView, ViewGroup parent);

        public void NotifyDataSetChanged() => Changed?.Invoke();
    }

    public abstract class BaseAdapter<T> : BaseAdapter
    {
        public abstract T this[int position] { get; }
    }

    public class ArrayAdapter : BaseAdapter
    {
        public override int Count => 0;

        public override long GetItemId(int position) => position;

        public override View GetView(int position, View convertView, ViewGroup parent) => null;
    }

    /// <summary>Shows each item's ToString() in the text1 view (or the root TextView) of its row layout.</summary>
    public class ArrayAdapter<T> : ArrayAdapter
    {
        readonly Context context;
        readonly int resource;
        readonly List<T> objects;

        public ArrayAdapter(Context context, int resource) : this(context, resource, new List<T>())
        {
        }

        public ArrayAdapter(Context context, int resource, IList<T> objects)
        {
            this.context = context;
            this.resource = resource;
            // Mono.Android hands Java a copy of a .NET list (JavaList), so the adapter's later Add/Remove leave the app's list alone.
            this.objects = new List<T>(objects);
        }

        public override int Count => objects.Count;

        public void Add(T item)
        {
            objects.Add(item);
            NotifyDataSetChanged();
        }

        public void AddAll(ICollection<T> collection)
        {
            objects.AddRange(collection);
            NotifyDataSetChanged();
        }

        public void Remove(T item)
        {
            objects.Remove(item);
            NotifyDataSetChanged();
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var row = convertView ?? Inflater.Inflate(context, resource);
            var text = row as TextView ?? row.FindViewById<TextView>(Android.Resource.Id.Text1);
            text.Text = objects[position]?.ToString();
            return row;
        }
    }

    public abstract class AdapterView : ViewGroup
    {
        protected AdapterView(Context context) : base(context)
        {
        }

        public virtual int SelectedItemPosition => -1;

        public event EventHandler<ItemClickEventArgs> ItemClick;

        public event EventHandler<ItemSelectedEventArgs> ItemSelected;

        internal abstract IAdapter RowAdapter { get; }

        internal virtual void PerformItemClick(View row, int position) =>
            ItemClick?.Invoke(this, new ItemClickEventArgs(position));

        internal void FireSelected(int position) => ItemSelected?.Invoke(this, new ItemSelectedEventArgs(position));

        /// <summary>
        /// In this stub the arguments carry only the position, while Xamarin's also carry the
        /// parent, the row view and the item id.
        /// </summary>
        public class ItemClickEventArgs : EventArgs
        {
            internal ItemClickEventArgs(int position)
            {
                Position = position;
            }

            public int Position { get; }
        }

        /// <summary>
        /// As with item clicks, only the position is given here, while Xamarin's arguments also
        /// hold the parent, the view and the id.
        /// </summary>
        public class ItemSelectedEventArgs : EventArgs
        {
            internal ItemSelectedEventArgs(int position)
            {
                Position = position;
            }

            public int Position { get; }
        }
    }

    public abstract class AdapterView<T> : AdapterView where T : IAdapter
    {
        protected AdapterView(Context context) : base(context)
        {
        }

        public abstract T Adapter { get; set; }

        internal override IAdapter RowAdapter => Adapter;
    }

    public abstract class AbsListView : AdapterView<IListAdapter>
    {
        readonly SparseBooleanArray checkedItems = new SparseBooleanArray();

        protected AbsListView(Context context) : base(context)
        {
        }

        public ChoiceMode ChoiceMode { get; set; }

        public TranscriptMode TranscriptMode { get; set; }

        public int CheckedItemPosition => ChoiceMode == ChoiceMode.Single && checkedItems.Size() == 1 ? checkedItems.KeyAt(0) : -1;

        public SparseBooleanArray CheckedItemPositions => ChoiceMode == ChoiceMode.None ? null : checkedItems;

        public void SetItemChecked(int position, bool value)
        {
            if (ChoiceMode == ChoiceMode.None)
                return;
            if (ChoiceMode == ChoiceMode.Single && value)
                checkedItems.Clear();
            checkedItems.Put(position, value);
            if (!value)
                checkedItems.Delete(position);
        }

        internal bool IsItemChecked(int position) => checkedItems.Get(position);

        internal void ClearChoices() => checkedItems.Clear();

        /// <summary>The checked state follows the click before the listener hears of it, as on Android.</summary>
        internal override void PerformItemClick(View row, int position)
        {
            if (ChoiceMode == ChoiceMode.Single)
                SetItemChecked(position, true);
            else if (ChoiceMode == ChoiceMode.Multiple)
                SetItemChecked(position, !IsItemChecked(position));
            base.PerformItemClick(row, position);
        }
    }

    public enum ChoiceMode
    {
        None = 0,
        Single = 1,
        Multiple = 2
    }

    public enum TranscriptMode
    {
        AlwaysScroll = 2
    }

    public class ListView : AbsListView
    {
        IListAdapter adapter;

        public ListView(Context context) : base(context)
        {
        }

        /// <summary>A new adapter clears the checked items, as on Android.</summary>
        public override IListAdapter Adapter
        {
            get => adapter;
            set
            {
                adapter = value;
                ClearChoices();
                FirstVisible = 0;
            }
        }

        /// <summary>In touch mode a list scrolls to the row but keeps no selection.</summary>
        public void SetSelection(int position) => FirstVisible = Math.Max(0, position);

        internal int FirstVisible;
    }

    public abstract class AbsSpinner : AdapterView<ISpinnerAdapter>
    {
        ISpinnerAdapter adapter;
        int selected = -1, notified = -1;

        protected AbsSpinner(Context context) : base(context)
        {
        }

        public override ISpinnerAdapter Adapter
        {
            get => adapter;
            set
            {
                if (adapter is BaseAdapter old)
                    old.Changed -= DataChanged;
                adapter = value;
                if (adapter is BaseAdapter now)
                    now.Changed += DataChanged;
                notified = -1;
                Select(adapter != null && adapter.Count > 0 ? 0 : -1);
            }
        }

        public override int SelectedItemPosition => selected;

        public void SetSelection(int position)
        {
            if (adapter != null && position >= 0 && position < adapter.Count)
                Select(position);
        }

        void DataChanged()
        {
            if (selected >= adapter.Count)
                Select(adapter.Count - 1);
            else if (selected < 0 && adapter.Count > 0)
                Select(0);
        }

        void Select(int position) => selected = position;

        /// <summary>As on Android, the listener hears of a new selection at the next layout pass of the shown spinner.</summary>
        internal bool LayoutSelection()
        {
            if (selected == notified || selected < 0)
                return false;
            notified = selected;
            FireSelected(selected);
            return true;
        }
    }

    public class Spinner : AbsSpinner
    {
        public Spinner(Context context) : base(context)
        {
        }
    }
}
