/*
 * Dialog for picking a natal's catalog, with inline adding and renaming of catalogs. The list
 * shows a no-catalog entry at position 0 followed by the catalogs, and position p stands for the
 * catalog whose IdCatalog is p, so ids are expected to run 1, 2, 3 in list order. OK reports the
 * chosen catalog, or null for no catalog, to the callback; Cancel reports nothing. Add and Edit
 * swap the button row for an edit row, whose Save inserts or renames a catalog and then reloads
 * the list.
 */
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace AstrologicalChartsPro
{
    public class SelectCatalogDialog : DialogFragment
    {
        ListView lv;
        EditText editText;

        System.Action<CatalogNatal> action;

        /// <summary>
        /// Starts as the catalog passed in and becomes the one just saved or picked with OK.
        /// </summary>
        public CatalogNatal SelectedCatalog { get; private set; }
        
        Button btnSave;
        Button btnAdd;
        Button btnEdit;
        LinearLayout llEdit;
        LinearLayout llButtons;

        /// <summary>
        /// Null means Save creates a new catalog; otherwise Save renames this one.
        /// </summary>
        CatalogNatal editingCatalog;

        public SelectCatalogDialog(System.Action<CatalogNatal> act, CatalogNatal cat)
        {           
            action = act;
            SelectedCatalog = cat;            
        }

        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            var builder = new AlertDialog.Builder(Activity);
            var view = Activity.LayoutInflater.Inflate(Resource.Layout.dialog_select_catalog, null);

            btnSave = view.FindViewById<Button>(Resource.Id.btnSave);
            btnAdd = view.FindViewById<Button>(Resource.Id.btnAdd);
            btnEdit = view.FindViewById<Button>(Resource.Id.btnEdit);
            lv = view.FindViewById<ListView>(Resource.Id.catalogsListView);
            editText = view.FindViewById<EditText>(Resource.Id.editTextValue);
            llEdit = view.FindViewById<LinearLayout>(Resource.Id.llEdit);
            llButtons = view.FindViewById<LinearLayout>(Resource.Id.llButtons);

            // The edit row stays hidden until Add or Edit is pressed.
            llEdit.Visibility = ViewStates.Gone;
            
            btnSave.Click += BtnSaveClick;
            btnAdd.Click += BtnAddClick;
            btnEdit.Click += BtnEditClick;

            lv.ChoiceMode = ChoiceMode.Single;
            
            LoadData();

            builder
                .SetView(view)
                .SetNegativeButton(Resource.String.Cancel, DoCancel)
                .SetPositiveButton(Resource.String.OK, DoSelect);

            return builder.Create();
        }

        void LoadData()
        {
            var list = StaticAstroData.Ndc.Catalogs.Select(s => s.Name).ToList();
            list.Insert(0, Activity.Resources.GetString(Resource.String.WithoutCatalog));

            lv.Adapter = new ArrayAdapter<string>(Activity,
                Android.Resource.Layout.SimpleListItem1, list);
            // The checked row is the selected catalog's IdCatalog, or 0 when there is none: a
            // catalog with id 2 checks the third row.
            int sel;
            if (SelectedCatalog == null)
                sel = 0;
            else
                sel = SelectedCatalog.IdCatalog;
            lv.SetSelection(sel);
            lv.SetItemChecked(sel, true);
        }

        void DoCancel(object sender, DialogClickEventArgs e)
        {
        }

        void DoSelect(object sender, DialogClickEventArgs e)
        {
            // Row 0 gives null, as does a position with no catalog of that id.
            if (lv.CheckedItemPosition != 0)
                SelectedCatalog = StaticAstroData.Ndc.Catalogs.FirstOrDefault(f => f.IdCatalog == lv.CheckedItemPosition);
            else
                SelectedCatalog = null;
            action(SelectedCatalog);
        }

        void BtnSaveClick(object sender, System.EventArgs e)
        {
            if (!string.IsNullOrEmpty(editText.Text))
            {

                // New entries are inserted and become the selection; edited ones keep their object
                // and are updated in place.
                if (editingCatalog == null)
                {
                    SelectedCatalog = new CatalogNatal()
                    {
                        Name = editText.Text
                    };
                    StaticAstroData.Ndc.InsertCatalog(SelectedCatalog);
                }
                else
                {
                    SelectedCatalog = editingCatalog;
                    editingCatalog.Name = editText.Text;
                    StaticAstroData.Ndc.UpdateCatalog(editingCatalog);
                }

                // Reloading rebuilds the list and rechecks SelectedCatalog, so the saved catalog
                // appears checked.
                LoadData();
            }
            else
                StaticAstroData.ShowMessage(Activity, GetString(Resource.String.YouCanNotLeftFieldEmpty), false);
            // The edit row is also closed after the empty-field message.
            llEdit.Visibility = ViewStates.Gone;
            llButtons.Visibility = ViewStates.Visible;
        }
        void BtnAddClick(object sender, System.EventArgs e)
        {
            // Clearing editingCatalog makes the next Save insert instead of rename.
            editingCatalog = null;
            editText.Text = string.Empty;
            llButtons.Visibility = ViewStates.Gone;
            llEdit.Visibility = ViewStates.Visible;
        }

        void BtnEditClick(object sender, System.EventArgs e)
        {
            // The no-catalog row cannot be renamed, and a position without a matching catalog
            // leaves the dialog unchanged.
            if (lv.CheckedItemPosition != 0)
            {
                editingCatalog = StaticAstroData.Ndc.Catalogs.FirstOrDefault(f => f.IdCatalog == lv.CheckedItemPosition);
                if (editingCatalog != null)
                {
                    editText.Text = editingCatalog.Name;
                    llButtons.Visibility = ViewStates.Gone;
                    llEdit.Visibility = ViewStates.Visible;
                }
            }
        }
    }
}
