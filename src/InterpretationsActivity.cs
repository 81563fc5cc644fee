/*
 * Shows every interpretation that applies to one chart object and lets the user step through a set
 * of objects, copy one entry or add their own text. Callers put the ids, the current object and,
 * optionally, the list of objects to browse into static properties before starting the screen.
 * OnCreate reads them; LoadData fetches texts from the natal, transit and synastry stores plus the
 * user's saved entries; and LoadMainInterp puts summary rows on top. Next and previous move a
 * wrapping index through ListObjects and rebuild the list with a fresh adapter. Leaving by back
 * clears the statics, so a later launch does not reuse them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace AstrologicalChartsPro
{
    [Activity(ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class InterpretationsActivity : ThemeTextActBarActivity
    {
        public static List<IdTitle> ListIdTitle { get; set; }
        public static List<IGetIdsList> ListObjects { get; set; }
        public static IGetIdsList SelectedObject { get; set; }
        private ListView lv;
        private Interpretation selectedInterp;
        /// <summary>
        /// This is static, so the dual-chart message is shown at most once while the process lives,
        /// not once per screen.
        /// </summary>
        static bool showNote;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            this.ActionBar.SetDisplayHomeAsUpEnabled(true);
            this.ActionBar.SetHomeButtonEnabled(true);
            this.ActionBar.Title = GetString(Resource.String.Interpretations);
            lv = new ListView(this);
            SetContentView(lv);
            // Without ids the list gets no adapter, and ItemClick is never wired.
            if (ListIdTitle != null)
            {
                var interpList = LoadData(ListIdTitle);
                LoadMainInterp(SelectedObject, interpList);
                lv.Adapter = new InterpretationAdapter(this, interpList);
                lv.ItemClick += (sender, e) =>
                    {
                        var adapter = lv.Adapter as InterpretationAdapter;
                        if (adapter != null)
                        {
                            // Remembers the tapped entry for the copy action and highlights its
                            // row.
                            selectedInterp = adapter[e.Position];
                            adapter.SetSelection(e.Position);
                        }

                    };
            }
            if (ListObjects != null)
            {
                // IndexOf gives -1 when the current object is not in the list, and -1 turns off
                // next and previous.
                index = ListObjects.IndexOf(SelectedObject);
            }
            if (StaticAstroData.IsDualChart014 && !showNote)
            {
                showNote = true;
                StaticAstroData.ShowMessage(this, GetString(Resource.String.chartMessageDynDual), true);
            }
        }

        /// <summary>
        /// Position of SelectedObject in ListObjects, or -1 when there is nothing to browse.
        /// </summary>
        private int index = -1;

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.action_next)
            {
                if (index > -1)
                {
                    // Moves forward and wraps: with 5 objects, index 4 becomes 5 and then 0.
                    index++;
                    if (index >= ListObjects.Count)
                    {
                        index = 0;
                    }
                    ShowNewInterp();
                }
            }
            else if (item.ItemId == Resource.Id.action_prev)
            {
                if (index > -1)
                {
                    // Moves back and wraps: index 0 becomes -1 and then Count - 1.
                    index--;
                    if (index == -1)
                    {
                        index = ListObjects.Count - 1;
                    }
                    ShowNewInterp();
                }
            }
            else if (item.ItemId == Resource.Id.action_copy2)
            {
                if (selectedInterp == null)
                {
                    Toast.MakeText(this, GetString(Resource.String.SelectInterpretation), ToastLength.Short).Show();
                }
                else
                {
                    ClipboardManager clipboard = (ClipboardManager)GetSystemService(ClipboardService);
                    // The clip label is the entry's Id, and the text is the title and description
                    // joined by ". ".
                    ClipData clip = ClipData.NewPlainText(selectedInterp.Id, selectedInterp.Title + ". " + selectedInterp.Description);
                    clipboard.PrimaryClip = clip;
                }
            }
            else
            {
                // Any other item, such as the home button, acts as back.
                OnBackPressed();
            }

            return base.OnOptionsItemSelected(item);
        }

        private void ShowNewInterp()
        {
            // The old selection belongs to the previous list, so it is dropped. The new adapter
            // also starts with no built rows and no highlight.
            selectedInterp = null;
            SelectedObject = ListObjects[index];
            ListIdTitle = SelectedObject.GetIdsList();
            var interpList = LoadData(ListIdTitle);
            LoadMainInterp(SelectedObject, interpList);
            lv.Adapter = new InterpretationAdapter(this, interpList);
        }

        /// <summary>
        /// Adds summary rows at the top for a detailed chart object. The first is a sign summary
        /// naming the sign, its element and its lower-cased quality; the second, added only when
        /// the object's state has an Id, is a state row. Other kinds of object leave the list as it
        /// is.
        /// </summary>
        private void LoadMainInterp(IGetIdsList item, List<Interpretation> list)
        {
            var skyInfo = item as ObjectDetailedInfo;
            // Only bodies, not lots (GrebAll) and not Earth, get the sign summary and state
            // entries.
            if (skyInfo != null && skyInfo.Instance.Instance.PlanetEnum < Planet.GrebAll && skyInfo.Instance.Instance.PlanetEnum != Planet.Earth)
            {
                Interpretation main = new Interpretation(); ;
                main.Title = StaticAstroData.Oddc.GetDesciption(skyInfo.Instance.Instance.PlanetEnum.ToString());
                // The description reads as the sign name, " - ", the Located text, the element and
                // the quality. An element or quality missing from the maps leaves only the spaces.
                main.Description = skyInfo.Zodiak.NameShow2 + " - " + GetString(Resource.String.Located) + " ";
                if (ElementQualiryViewModel.ElementZod.ContainsKey(skyInfo.Zodiak.Zodiak))
                {
                    switch (ElementQualiryViewModel.ElementZod[skyInfo.Zodiak.Zodiak])
                    {
                        case Element.Air: main.Description += GetString(Resource.String.AirElem); break;
                        case Element.Earth: main.Description += GetString(Resource.String.EarthtElem); break;
                        case Element.Water: main.Description += GetString(Resource.String.WaterElem); break;
                        case Element.Fire: main.Description += GetString(Resource.String.FireElem); break;
                    }
                }
                main.Description += " ";
                if (ElementQualiryViewModel.QualityZod.ContainsKey(skyInfo.Zodiak.Zodiak))
                {
                    switch (ElementQualiryViewModel.QualityZod[skyInfo.Zodiak.Zodiak])
                    {
                        case Quality.Cardinal: main.Description += GetString(Resource.String.CardQuality).ToLower(); break;
                        case Quality.Fixed: main.Description += GetString(Resource.String.FixedQuality).ToLower(); break;
                        case Quality.Mutable: main.Description += GetString(Resource.String.MutabQuality).ToLower(); break;
                    }
                }

                if (!string.IsNullOrEmpty(skyInfo.ZodState.Id))
                {
                    Interpretation modeInterp = new Interpretation();
                    modeInterp.Title = skyInfo.Instance.Instance.SkyInstanceName + " " +
                                       Application.Context.GetString(Resource.String._is) + " " +
                                       Application.Context.GetString(skyInfo.ZodState.InterpType);
                    modeInterp.Description = StaticAstroData.Oddc.GetDesciption(skyInfo.ZodState.Id);

                    // The state row goes in first and the summary is then put before it, so the
                    // summary ends up first and the state second.
                    list.Insert(0, modeInterp);
                }
                list.Insert(0, main);
            }
        }

        /// <summary>
        /// Builds the full list for the given ids. It takes stored texts from each store whose type
        /// occurs in the list, then the user's own entries, then a not-found placeholder for every
        /// id still without a text. Each store receives the whole list, not only the items of its
        /// type. A null list gives an empty result.
        /// </summary>
        private List<Interpretation> LoadData(List<IdTitle> list)
        {
            List<Interpretation> interpretations = new List<Interpretation>();
            if (list != null)
            {
                if (list.Any(l => l.InterpType == 0))
                {
                    var temp = StaticAstroData.InterpDc.GetInterpretations(list);
                    if (temp != null)
                    {
                        interpretations.AddRange(temp);
                    }
                }
                if (list.Any(l => l.InterpType == 1))
                {
                    var temp = StaticAstroData.InterpTransitDc.GetInterpretations(list);
                    if (temp != null)
                    {
                        interpretations.AddRange(temp);
                    }
                }
                if (list.Any(l => l.InterpType == 2))
                {
                    var temp = StaticAstroData.InterpSynastryDc.GetInterpretations(list);
                    if (temp != null)
                    {
                        interpretations.AddRange(temp);
                    }
                }

                if (StaticAstroData.Ndc.Interpretations.Any())
                {
                    // User entries go right after the last entry with an empty Id, or at the start
                    // if there is none. They keep the order of the id list, because ind moves on
                    // after each insert.
                    var lastInterp = interpretations.LastOrDefault(i => string.IsNullOrEmpty(i.Id));
                    int ind = lastInterp == null ? 0 : interpretations.IndexOf(lastInterp) + 1;
                    foreach (var item in list)
                    {
                        // A user entry matches on both type and Id. Its Title is overwritten on
                        // the shared object held by Ndc.
                        var myInt = StaticAstroData.Ndc.Interpretations.FirstOrDefault(i => i.Type == item.InterpType && i.Id == item.Id);
                        if (myInt != null)
                        {
                            myInt.Title = item.Title;
                            interpretations.Insert(ind, myInt);
                            ind++;
                        }
                    }
                }
                foreach (var item in list)
                {
                    // The placeholder is a MyInterpretation carrying the id, so the adapter
                    // underlines it and a long press opens the save screen for it.
                    if (interpretations.FirstOrDefault(i => i.Id == item.Id) == null)
                    {
                        interpretations.Add(new MyInterpretation() { Id = item.Id, 
                            Title = item.Title, 
                            Description = GetString(Resource.String.NotFound),
                        Type=item.InterpType});
                    }
                }
            }
            return interpretations;
        }

        public override void OnBackPressed()
        {
            // Statics are cleared after the base call, so the next launch must set them again.
            base.OnBackPressed();
            ListObjects = null;
            SelectedObject = null;
            ListIdTitle = null;
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            // One of four menus is picked, by whether there is a list to browse and by dark mode.
            if (ListObjects == null)
            {
                if (StaticAstroData.IsDarkMode)
                {
                    MenuInflater.Inflate(Resource.Menu.interp2_menu, menu);
                }
                else
                {
                    MenuInflater.Inflate(Resource.Menu.interp1_menu, menu);
                }
            }
            else
            {
                if (StaticAstroData.IsDarkMode)
                {
					MenuInflater.Inflate(Resource.Menu.interp4_menu, menu);
                }
                else
                {
					MenuInflater.Inflate(Resource.Menu.interp3_menu, menu);
                }
            }
            return base.OnCreateOptionsMenu(menu);
        }
    }
}
