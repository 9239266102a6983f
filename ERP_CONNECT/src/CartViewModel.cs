/*
 * Holds list rows as string-only records and binds them into Android list rows, choosing the row
 * layout and which fields to show from the shared mode string bll.mViewMode. CartViewModelAdapter
 * is built over a List<CartViewModel>, and the list view then calls Count and GetView for each
 * visible position. The same record type serves every mode, so a field's meaning depends on the
 * mode. In sale, order and receipt modes, qty, rate and total carry the invoice number, date and
 * bill amount. In the closing report, qty carries a row-kind code.
 */
using Android.App;
using Android.Content;
using Android.Database;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using System.Collections.Generic;

namespace ERP_CONNECT
{
    /// <summary>
    /// Immutable record whose values are all strings, set once by the constructor and exposed
    /// through private setters. Nothing is parsed or checked here, so null or empty values pass
    /// through exactly as given.
    /// </summary>
    class CartViewModel
    {
        /// <summary>
        /// All 31 arguments are positional strings, and their order differs from the property order
        /// below. For example, CGSTTaxPer comes before CGSTTaxAmt here, and BatchCode is stored in
        /// Batchcode. Callers must follow this parameter list, not the property list.
        /// </summary>
        public CartViewModel(string id, string Name, string itemid, string qty, string rate, string total, string TaxPer, string TaxAmount, string OriginalRate, string ItemDiscountPer, string ItemDiscountAmt, string RateInclusive, string SRate, string ITaxableAmount, string TaxClassID, string LID, string Amount, string BatchCode,string _Id, string CGSTTaxPer, string CGSTTaxAmt, string SGSTTaxPer, string SGSTTaxAmt, string IGSTTaxPer, string IGSTTaxAmt, string BatchUnique, string FloodCessInclusive, string FloodCessPer, string KFCAmt, string mrp, string hsncode)
        {
            this.id = id;
            this.Name = Name;
            this.itemid = itemid;
            this.qty = qty;
            this.rate = rate;
            this.total = total;
            this.TaxPer = TaxPer;
            this.TaxAmount = TaxAmount;
            this.OriginalRate = OriginalRate;
            this.ItemDiscountPer = ItemDiscountPer;
            this.ItemDiscountAmt = ItemDiscountAmt;
            this.RateInclusive = RateInclusive;
            this.SRate = SRate;
            this.ITaxableAmount = ITaxableAmount;
            this.TaxClassID = TaxClassID;
            this.LID = LID;
            this.Amount = Amount;
            this.Batchcode = BatchCode;
            this._Id = _Id;
            this.CGSTTaxAmt = CGSTTaxAmt;
            this.CGSTTaxPer = CGSTTaxPer;
            this.SGSTTaxAmt = SGSTTaxAmt;
            this.SGSTTaxPer = SGSTTaxPer;
            this.IGSTTaxAmt = IGSTTaxAmt;
            this.IGSTTaxPer = IGSTTaxPer;
            this.BatchUnique = BatchUnique;
            this.FloodCessInclusive = FloodCessInclusive;
            this.FloodCessPer = FloodCessPer;
            this.KFCAmt = KFCAmt;
            this.mrp = mrp;
            this.hsncode = hsncode;

        }

        public string id { get; private set; }
        public string Name { get; private set; }
        public string qty { get; private set; }
        public string rate { get; private set; }
        public string total { get; private set; }
        public string itemid { get; private set; }
        public string TaxPer { get; private set; }
        public string TaxAmount { get; private set; }
        public string OriginalRate { get; private set; }
        public string ItemDiscountPer { get; private set; }
        public string ItemDiscountAmt { get; private set; }
        public string RateInclusive { get; private set; }
        public string SRate { get; private set; }
        public string ITaxableAmount { get; private set; }
        public string TaxClassID { get; private set; }
        public string LID { get; private set; }
        public string Amount { get; private set; }
        public string Batchcode { get; private set; }
        public string _Id { get; private set; }
        public string CGSTTaxPer { get; private set; }
        public string CGSTTaxAmt { get; private set; }
        public string SGSTTaxPer { get; private set; }
        public string SGSTTaxAmt { get; private set; }
        public string IGSTTaxPer { get; private set; }
        public string IGSTTaxAmt { get; private set; }
        public string BatchUnique { get; private set; }
        public string FloodCessPer { get; private set; }
        public string FloodCessInclusive { get; private set; }
        public string KFCAmt { get; private set; }
        public string mrp { get; private set; }
        public string hsncode { get; private set; }

    }

    /// <summary>
    /// The list given to the base constructor is the same one kept in CartViewModels, so Count and
    /// GetView index the same items.
    /// </summary>
    class CartViewModelAdapter : ArrayAdapter
    {
        List<CartViewModel> CartViewModels;
        /// <summary>
        /// These are shared across GetView calls rather than kept per row. The closing-report
        /// branch reassigns them from the current row before using them, so at that point they
        /// refer to the row being bound.
        /// </summary>
        LinearLayout l1, l2, l3;
        public CartViewModelAdapter(Context Context, int NoteListRowId, List<CartViewModel> CartViewModelS) : base(Context, NoteListRowId, CartViewModelS)
        {
            CartViewModels = CartViewModelS;
        }

        /// <summary>
        /// Returns the record list's length, so the list view asks GetView for positions 0 through
        /// Count-1.
        /// </summary>
        public override int Count
        {
            get
            {
                return CartViewModels.Count;
            }
        }


        /// <summary>
        /// Reuses convertView when one is given, so a row keeps the layout it was first inflated
        /// with. The branches below assume bll.mViewMode still matches that layout. Visibility is
        /// set explicitly because a recycled row still carries the previous item's state.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            View row = convertView;
            if (row == null)
            {
                LayoutInflater inflater = (LayoutInflater)Context.GetSystemService(Context.LayoutInflaterService);
                // The closing report uses its own layout with three sections, l1, l2 and l3. Every
                // other mode shares ItemsListRow.
                if (bll.mViewMode == "closingreport")
                {
                    row = inflater.Inflate(Resource.Layout.home_closingreport, parent, false);

                    l1 = row.FindViewById<LinearLayout>(Resource.Id.l1);
                    l2 = row.FindViewById<LinearLayout>(Resource.Id.l2);
                    l3 = row.FindViewById<LinearLayout>(Resource.Id.l3);

                }
                else
                {
                    row = inflater.Inflate(Resource.Layout.ItemsListRow, parent, false);
                }
            }

                // Sale, sale-return, order and receipt modes, online or offline, show a document
                // summary. qty is shown as the invoice number, rate as the date and total as the
                // bill amount, and the delete button shows the edit icon instead.
                if (bll.mViewMode == "onlinesale" || bll.mViewMode == "offlinesale" || bll.mViewMode == "onlinesalereturn" || bll.mViewMode == "onlineorder" || bll.mViewMode == "offlinesalereturn" || bll.mViewMode == "offlineorder"|| bll.mViewMode == "onlinereceipt" || bll.mViewMode == "offlinereceipt")

                {
                    row.FindViewById<TextView>(Resource.Id.t22).Visibility = ViewStates.Gone;
                    row.FindViewById<TextView>(Resource.Id.t1).Text = CartViewModels[position].Name;
                    row.FindViewById<ImageButton>(Resource.Id.imgdelete).SetImageResource(Resource.Drawable.edit_data);
                    row.FindViewById<TextView>(Resource.Id.t2).Text = "InvNo: " + CartViewModels[position].qty;
                    row.FindViewById<TextView>(Resource.Id.t21).Text = "Date: " + CartViewModels[position].rate;
                    row.FindViewById<TextView>(Resource.Id.t23).Visibility = ViewStates.Visible;
                    row.FindViewById<TextView>(Resource.Id.t23).Text = "BillAmount:" + CartViewModels[position].total;
                }

                else if (bll.mViewMode == "closingreport")
                {
                    // Looked up again here because a recycled row skips the lookup done at
                    // inflation.
                    l1 = row.FindViewById<LinearLayout>(Resource.Id.l1);
                    l2 = row.FindViewById<LinearLayout>(Resource.Id.l2);
                    l3 = row.FindViewById<LinearLayout>(Resource.Id.l3);

                    // qty holds the row kind: "CL" shows only section l3, "SD" only l2, and "C"
                    // only l1 with t2 visible. Otherwise, a row whose itemid is "qoh" shows l1
                    // with t2 hidden. The checks run in this order, so a row with qty "C" and
                    // itemid "qoh" takes the "C" branch. A row that matches none of them keeps
                    // whatever section visibility the row view already had.
                    if (CartViewModels[position].qty == "CL")
                    {
                        l1.Visibility = ViewStates.Gone;
                        l2.Visibility = ViewStates.Gone;
                        l3.Visibility = ViewStates.Visible;
                        row.FindViewById<TextView>(Resource.Id.tt1).Text = CartViewModels[position].id;
                        row.FindViewById<TextView>(Resource.Id.tt4).Text = CartViewModels[position].Name;
                    }
                    else if (CartViewModels[position].qty == "SD")
                    {
                        l1.Visibility = ViewStates.Gone;
                        l2.Visibility = ViewStates.Visible;
                        l3.Visibility = ViewStates.Gone;
                        row.FindViewById<TextView>(Resource.Id.tt0).Text = CartViewModels[position].id;
                        row.FindViewById<TextView>(Resource.Id.tt3).Text = CartViewModels[position].Name;
                        row.FindViewById<TextView>(Resource.Id.tt2).Text = CartViewModels[position].itemid;
                        row.FindViewById<TextView>(Resource.Id.tt8).Text = CartViewModels[position].rate;
                    }
                    else if (CartViewModels[position].qty == "C")
                    {
                        l1.Visibility = ViewStates.Visible;
                        l2.Visibility = ViewStates.Gone;
                        l3.Visibility = ViewStates.Gone;
                        row.FindViewById<TextView>(Resource.Id.t0).Text = CartViewModels[position].id;
                        row.FindViewById<TextView>(Resource.Id.t3).Text = CartViewModels[position].Name;
                        row.FindViewById<TextView>(Resource.Id.t2).Visibility = ViewStates.Visible;
                        row.FindViewById<TextView>(Resource.Id.t2).Text = CartViewModels[position].itemid;
                    }
                    else if (CartViewModels[position].itemid == "qoh")
                    {
                        l1.Visibility = ViewStates.Visible;
                        l2.Visibility = ViewStates.Gone;
                        l3.Visibility = ViewStates.Gone;
                        row.FindViewById<TextView>(Resource.Id.t0).Text = CartViewModels[position].id;
                        row.FindViewById<TextView>(Resource.Id.t3).Text = CartViewModels[position].Name;
                        row.FindViewById<TextView>(Resource.Id.t2).Visibility = ViewStates.Gone;
                    }

                    // Alternates colors by position, regardless of row kind: positions 0, 2 and 4
                    // get PeachPuff, and 1, 3 and 5 get White.
                    if (position % 2 == 0)
                    {
                        row.SetBackgroundColor(Android.Graphics.Color.PeachPuff);
                    }
                    else
                    {
                        row.SetBackgroundColor(Android.Graphics.Color.White);
                    }

                }
                else
                {
                    // All remaining modes show the item name with its quantity, rate and line
                    // total.
                    row.FindViewById<TextView>(Resource.Id.t1).Text = CartViewModels[position].Name;
                    row.FindViewById<TextView>(Resource.Id.t2).Text = "Qty: " + CartViewModels[position].qty;
                    row.FindViewById<TextView>(Resource.Id.t21).Text = "Rate: " + CartViewModels[position].rate;
                    row.FindViewById<TextView>(Resource.Id.t23).Visibility = ViewStates.Visible;
                    row.FindViewById<TextView>(Resource.Id.t23).Text = "Total:" + CartViewModels[position].total;
                }

                return row;
        }
    }
}
