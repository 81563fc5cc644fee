/*
 * Edits the note stored for the type and id currently held in MyInterpretationTypeActivity.
 * OnCreate loads any existing record into the text box and shows the title underlined; tapping the
 * title opens a search for it. The confirm action saves and leaves, while other menu actions ask
 * whether to save when there is a record or text. Save inserts, updates or deletes through
 * StaticAstroData.Ndc, depending on whether a record existed and whether the box is empty.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Text;
using Android.Text.Style;
using Android.Views;
using Android.Widget;
using System.Linq;

namespace AstrologicalChartsPro
{
	[Activity(ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
	public class MyInterpretationSaveActivity : ThemeTextActBarActivity
	{
		/// <summary>
		/// Optional view, set from elsewhere, that receives the new text after an insert or update;
		/// it is cleared when this screen is left.
		/// </summary>
		public static TextView TextDescription { get; set; }
		private MyInterpretation interpretation;
		private TextView tvTitle;
		private EditText edtDescription;

		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			ActionBar.SetDisplayHomeAsUpEnabled(true);
			ActionBar.SetHomeButtonEnabled(true);
			ActionBar.Title = GetText(Resource.String.my_interpretation);
			SetContentView(Resource.Layout.note_layout);
			tvTitle = FindViewById<TextView>(Resource.Id.tvTitle);
			edtDescription = FindViewById<EditText>(Resource.Id.edtDescription);
			// Matches on both Type and Id, so the same id under different types refers to
			// different notes.
			interpretation = StaticAstroData.Ndc.Interpretations.FirstOrDefault(i => i.Type == MyInterpretationTypeActivity.TypeInterp && i.Id == MyInterpretationTypeActivity.IdInterp);
			if (!string.IsNullOrEmpty(MyInterpretationTypeActivity.TitleInterp))
			{
				var builder = new SpannableString(MyInterpretationTypeActivity.TitleInterp);
				builder.SetSpan(new UnderlineSpan(), 0, MyInterpretationTypeActivity.TitleInterp.Length, 0);
				tvTitle.TextFormatted = builder;
				tvTitle.Click += (a, b) => StaticAstroData.GoToSearchLink(this, MyInterpretationTypeActivity.TitleInterp);
			}
			if (interpretation != null)
			{
				edtDescription.Text = interpretation.Description;
			}
		}
		/// <summary>
		/// Four cases: no record and empty text does nothing; no record and some text inserts a
		/// record; a record with empty text deletes it; a record with text updates its Description.
		/// </summary>
		private void Save()
		{
			if (interpretation == null)
			{
				if (!string.IsNullOrEmpty(edtDescription.Text))
				{
					interpretation = new MyInterpretation
					{
						Id = MyInterpretationTypeActivity.IdInterp,
						Description = edtDescription.Text,
						Type = MyInterpretationTypeActivity.TypeInterp
					};
					StaticAstroData.Ndc.InsertInterpretation(interpretation);
					if (TextDescription != null)
					{
						TextDescription.Text = edtDescription.Text;
					}
				}
			}
			else
			{
				if (string.IsNullOrEmpty(edtDescription.Text))
				{
					StaticAstroData.Ndc.DeleteInterpretation(interpretation);
				}
				else
				{
					interpretation.Description = edtDescription.Text;
					StaticAstroData.Ndc.UpdateInterpretation(interpretation);
					if (TextDescription != null)
					{
						TextDescription.Text = edtDescription.Text;
					}
				}
			}
		}
		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			if (item.ItemId == Resource.Id.action_ok)
			{
				Save();
				OnBackPressed();
			}
			else
			{
				// Only prompts when there is something to keep or lose. The dialog's OK saves and
				// then leaves; Cancel leaves without saving.
				if (interpretation != null || !string.IsNullOrEmpty(edtDescription.Text))
				{
					new AlertDialog.Builder(this).SetPositiveButton(GetString(Resource.String.OK), (sender, args) =>
					{
						Save();
						OnBackPressed();
					}).SetNegativeButton(GetString(Resource.String.cancel), (sender, args) => OnBackPressed()).SetMessage(GetString(Resource.String.save_note) + "?").SetTitle(Resource.String.my_interpretation).Show();
				}
				else
				{
					OnBackPressed();
				}
			}
			return base.OnOptionsItemSelected(item);
		}
		/// <summary>
		/// Clears the static TextDescription, so a later visit does not write into a view left by a
		/// screen that set it earlier.
		/// </summary>
		public override void OnBackPressed()
		{
			base.OnBackPressed();
			TextDescription = null;
		}
		public override bool OnCreateOptionsMenu(IMenu menu)
		{
			MenuInflater.Inflate(Resource.Menu.note_menu, menu);
			return base.OnCreateOptionsMenu(menu);
		}
	}
}
