/*
 * Lists natals filtered by catalog and tracks which one is chosen for chart slot 1 or slot 2. The
 * chosen natal and its id live in static properties shared by every instance. Virtual properties
 * route each fragment to its slot: the base fragment to slot 1 and `NatalDataFragment2` to slot 2.
 * Build order is `OnCreateView`, then `LoadNatals`, then `SetSelected`, which reads the stored id
 * from `SettingsDataContext` under `KeyNatal`. `Save` and `Swap` push the static selections into
 * `StaticAstroData`.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace AstrologicalChartsPro
{
	public class NatalDataFragmentBase : FragmentView
	{
		protected ListView lv;
		protected Button btnCatalog;
		protected List<Natal> natals;
		protected NatalAdapter adapter;
		/// <summary>
		/// Static, so an id cut in one tab can be inserted from the other.
		/// </summary>
		protected static int cutNatalId;
		protected Activity activity;

		public CatalogNatal SelectedCatalog { get; protected set; }

		public static int IdSelected1
		{
			get; set;
		}

		public static int IdSelected2
		{
			get; set;
		}

		public static Natal Natal1
		{
			get; set;
		}

		public static Natal Natal2
		{
			get; set;
		}

		/// <summary>
		/// Does nothing until `OnCreateView` has set `lv`. A null catalog means all natals are
		/// shown.
		/// </summary>
		public void LoadNatals()
		{
			if (lv != null)
			{
				if (SelectedCatalog == null)
				{
					btnCatalog.Text = activity.GetString(Resource.String.all_catalogs);
					natals = StaticAstroData.Ndc.Natals;
				}
				else
				{
					btnCatalog.Text = SelectedCatalog.Name;
					natals = StaticAstroData.Ndc.Natals.Where(w => w.CatalogId == SelectedCatalog.IdCatalog).ToList();
				}
				// The first load creates and attaches the adapter; later loads reuse it through
				// `ApplyDataSetChange`.
				if (adapter == null)
				{
					adapter = new NatalAdapter(activity, natals);
					lv.Adapter = adapter;
				}
				else
					adapter.ApplyDataSetChange(natals);
			}
		}

		public NatalDataFragmentBase(Activity act)
		{
			activity = act;
		}
	}

	public class NatalDataFragment : NatalDataFragmentBase
	{
		public NatalDataFragment(Activity act) : base(act)
		{
			// Yields null when no catalog has `StaticAstroData.CatalogId1`, and null makes
			// `LoadNatals` show all catalogs.
			SelectedCatalog = StaticAstroData.Ndc.Catalogs.FirstOrDefault(f => f.IdCatalog == StaticAstroData.CatalogId1);
		}
		public override Android.Views.View OnCreateView(Android.Views.LayoutInflater inflater, Android.Views.ViewGroup container, Android.OS.Bundle savedInstanceState)
		{
			// The view is built once and returned again on later calls.
			if (view == null)
			{
				view = inflater.Inflate(Resource.Layout.natals, null);
				btnCatalog = view.FindViewById<Button>(Resource.Id.btnCatalog);
				lv = view.FindViewById<ListView>(Resource.Id.lvNatals);
				lv.ChoiceMode = ChoiceMode.Single;
				lv.ItemClick += OnItemClicked;
				btnCatalog.Click += (a, b) => { new SelectCatalogDialog(LoadDataByCatalog, SelectedCatalog).Show(this.FragmentManager, "dialog_fragment"); };
				LoadNatals();
				SetSelected();
			}
			return view;
		}

		/// <summary>
		/// Writes the clicked natal and its id into this fragment's slot statics, then repaints the
		/// highlight.
		/// </summary>
		private void OnItemClicked(object sender, Android.Widget.AdapterView.ItemClickEventArgs e)
		{
			if (adapter != null)
			{
				NatalObject = natals[e.Position];
				IdSelected = NatalObject.IdNatal;
				adapter.SetSelection(e.Position);
			}
		}

		public virtual int IdSelected
		{
			get
			{
				return IdSelected1;
			}
			set
			{
				IdSelected1 = value;
			}
		}

		public virtual Natal NatalObject
		{
			get
			{
				return Natal1;
			}
			set
			{
				Natal1 = value;
			}
		}

		/// <summary>
		/// Sent to the edit activity, and used by `InsertNatal` to choose between `SetNatal1` and
		/// `SetNatal2`.
		/// </summary>
		public virtual int NatalNumber
		{
			get { return 1; }
		}

		/// <summary>
		/// Settings key that `SetSelected` reads the stored natal id from.
		/// </summary>
		public virtual string KeyNatal
		{
			get { return "Natal1"; }
		}

		private void LoadDataByCatalog(CatalogNatal cat)
		{
			SelectedCatalog = cat;
			LoadNatals();
			SetSelected();
		}

		public void SetSelected()
		{
			SetSelected(KeyNatal);
		}

		/// <summary>
		/// `NatalObject` still refers to the deleted natal after the reload, so its id can be
		/// compared with both stored keys. A stored "Natal1" id falls back to the first remaining
		/// natal and a stored "Natal2" id to the last.
		/// </summary>
		public void DeleteNatal()
		{
			if (NatalObject == null)
				return;
			StaticAstroData.Ndc.DeleteNatal(NatalObject);
			LoadNatals();

			if (NatalObject.IdNatal == (int)SettingsDataContext.Sdc["Natal1"])
			{
				var nat = natals.FirstOrDefault();
				if (nat != null)
					SettingsDataContext.SetInt("Natal1", nat.IdNatal);
			}
			if (NatalObject.IdNatal == (int)SettingsDataContext.Sdc["Natal2"])
			{
				var nat = natals.LastOrDefault();
				if (nat != null)
					SettingsDataContext.SetInt("Natal2", nat.IdNatal);
			}

			SetSelected();
		}

		/// <summary>
		/// Only non-null selections are pushed, so an empty slot keeps its previous value in
		/// `StaticAstroData`.
		/// </summary>
		public static void Save()
		{
			if (Natal1 != null)
				StaticAstroData.SetNatal1(Natal1);
			if (Natal2 != null)
				StaticAstroData.SetNatal2(Natal2);
		}

		/// <summary>
		/// With no slot-2 natal, the stored "Natal2" id is loaded into slot 1 and the old slot 1
		/// moves to slot 2. Otherwise slot 2 moves to slot 1. When slot 1 was null, slot 2 keeps
		/// its value, so both slots then hold the same natal.
		/// </summary>
		public static void Swap()
		{
			if (NatalDataFragmentBase.Natal2 == null)
			{
				int idNat = (int)SettingsDataContext.Sdc["Natal2"];
				var nat = StaticAstroData.Ndc.GetNatalById(idNat);
				var buf = NatalDataFragmentBase.Natal1;
				if (nat != null)
				{
					StaticAstroData.SetNatal1(nat);
					NatalDataFragmentBase.Natal1 = nat;
				}
				if (buf != null)
				{
					StaticAstroData.SetNatal2(buf);
					NatalDataFragmentBase.Natal2 = buf;
				}
			}
			else
			{
				StaticAstroData.SetNatal1(NatalDataFragmentBase.Natal2);
				var buf = NatalDataFragmentBase.Natal1;
				NatalDataFragmentBase.Natal1 = NatalDataFragmentBase.Natal2;
				if (buf != null)
				{
					StaticAstroData.SetNatal2(buf);
					NatalDataFragmentBase.Natal2 = buf;
				}
			}
		}

		/// <summary>
		/// Id 0 means nothing is stored. If the stored natal is not in the current filtered list,
		/// for example after switching catalog, row 0 is selected and `IdSelected` is updated, but
		/// the setting is left as it was.
		/// </summary>
		protected void SetSelected(string key)
		{
			int id = IdSelected = (int)SettingsDataContext.Sdc[key];
			if (id != 0 && lv != null)
			{
				this.NatalObject = natals.FirstOrDefault(n => n.IdNatal == id);
				if (NatalObject != null)
				{
					int pos = natals.IndexOf(NatalObject);
					this.lv.SetItemChecked(pos, true);
					this.lv.SetSelection(pos);
					if (adapter != null)
						adapter.SetSelection(pos);
				}
				else
				{
					NatalObject = natals.FirstOrDefault();
					if (NatalObject != null)
					{
						IdSelected = NatalObject.IdNatal;
						lv.SetItemChecked(0, true);
						lv.SetSelection(0);
						if (adapter != null)
							adapter.SetSelection(0);
					}
				}
			}
		}

		/// <summary>
		/// When the found natal is outside the current filter, the catalog switches to that natal's
		/// own catalog and the list is reloaded before its position is looked up.
		/// </summary>
		private void SetSearchResult(Natal nat)
		{
			if (nat != null)
			{
				NatalObject = nat;
				IdSelected = nat.IdNatal;
				int pos = natals.IndexOf(NatalObject);
				if (pos < 0)
				{
					SelectedCatalog = StaticAstroData.Ndc.Catalogs.FirstOrDefault(f => f.IdCatalog == nat.CatalogId);
					LoadNatals();
					pos = natals.IndexOf(NatalObject);
				}
				this.lv.SetItemChecked(pos, true);
				this.lv.SetSelection(pos);
				if (adapter != null)
					adapter.SetSelection(pos);
			}
		}

		/// <summary>
		/// Id 0 asks the edit activity for a new natal. It is placed in catalog 1 when all catalogs
		/// are shown.
		/// </summary>
		public void AddNatal()
		{
			Intent intent = new Intent(this.Activity, typeof(EditNatalActivity));
			intent.PutExtra("IdNatal", 0);
			if (SelectedCatalog != null)
				intent.PutExtra("IdCatalog", SelectedCatalog.IdCatalog);
			else
				intent.PutExtra("IdCatalog", 1);
			intent.PutExtra("NatalNumber", NatalNumber);
			this.StartActivity(intent);
		}

		public void EditNatal()
		{
			if (NatalObject != null)
			{
				Intent intent = new Intent(this.Activity, typeof(EditNatalActivity));
				intent.PutExtra("IdNatal", NatalObject.IdNatal);
				intent.PutExtra("NatalNumber", NatalNumber);
				this.StartActivity(intent);
			}
			else
				StaticAstroData.ShowMessage(Activity, Activity.GetText(Resource.String.message_question_natal), false);
		}

		public void SearchNatal()
		{
			new SearchNatalDialog(SetSearchResult).Show(this.FragmentManager, "dialog_fragment");
		}

		/// <summary>
		/// Only records the id; nothing moves until `InsertNatal` runs.
		/// </summary>
		public void CutNatal()
		{
			cutNatalId = IdSelected;
		}

		/// <summary>
		/// Moves the cut natal only when a specific catalog is shown and it differs from the
		/// natal's catalog. The cut id is then cleared, so a second insert returns false. True
		/// tells the caller to reload the lists.
		/// </summary>
		public bool InsertNatal()
		{
			if (cutNatalId > 0)
			{
				var nat = StaticAstroData.Ndc.Natals.FirstOrDefault(f => f.IdNatal == cutNatalId);
				if (nat != null && SelectedCatalog != null && nat.CatalogId != SelectedCatalog.IdCatalog)
				{
					nat.CatalogId = SelectedCatalog.IdCatalog;
					StaticAstroData.Ndc.UpdateNatal(nat, false);
					if (NatalNumber == 1)
						StaticAstroData.SetNatal1(nat);
					else
						StaticAstroData.SetNatal2(nat);
					cutNatalId = 0;
					return true;
				}
			}
			return false;
		}
	}

	/// <summary>
	/// Same behaviour as the base fragment, but bound to the slot-2 statics, the "Natal2" key and
	/// `CatalogId2`.
	/// </summary>
	public class NatalDataFragment2 : NatalDataFragment
	{
		public NatalDataFragment2(Activity act) : base(act)
		{
			SelectedCatalog = StaticAstroData.Ndc.Catalogs.FirstOrDefault(f => f.IdCatalog == StaticAstroData.CatalogId2);
		}

		public override int NatalNumber
		{
			get { return 2; }
		}

		public override int IdSelected
		{
			get
			{
				return IdSelected2;
			}
			set
			{
				IdSelected2 = value;
			}
		}

		public override Natal NatalObject
		{
			get
			{
				return Natal2;
			}
			set
			{
				Natal2 = value;
			}
		}

		public override string KeyNatal
		{
			get { return "Natal2"; }
		}
	}
}
