/*
 * Shows and handles the add-to-cart dialog for one item, reading and writing sales lines in a
 * local SQLite database through the shared bll connection. dialoguedisplay binds the dialog views
 * to activity fields and loads any saved line for the item into edit mode. It fills the batch and
 * MRP spinners from itemtable, then calls display() and only afterwards wires the change and click
 * handlers. Plus, minus, spinner and text changes rewrite the quantity or rate and rely on
 * display() to refresh the computed labels, which tempsaletable later parses back as numbers.
 * Saving replaces the item's line in TABLESALESITEM or TABLESALESITEMTOSYNC, chosen by
 * bll.mViewMode, and the buttons that leave the dialog finish and restart TabActivity, passing
 * state through flags on bll. Each database block opens bll.connection itself and closes it on its
 * normal path.
 */
using Android.App;
using Android.Widget;
using Android.OS;
using Android.Content;
using Mono.Data.Sqlite;
using System.Data;
using System;
using Android.Views;
using static Android.Print.PrintAttributes;
using Android.Text;
using Android.Preferences;
using System.Linq;

namespace ERP_CONNECT
{
    public partial class TabActivity : Activity
    {
        /// <summary>
        /// Builds and shows the item dialog in a fixed order: views are bound first, stored values
        /// are read into Rate, discount and the quantity box, display() computes the labels, and
        /// handlers are attached last so filling the boxes here does not fire TextChanged. Any
        /// exception ends setup early, for example a database error or rate text that
        /// Convert.ToDecimal cannot read.
        /// </summary>
        public void dialoguedisplay()
        {

            try
            {

                // Inflated with a null parent because the view is handed to the AlertDialog
                // builder, which attaches it itself.
                View view = LayoutInflater.Inflate(Resource.Layout.itemaddtocart, null);
                builder = new Android.App.AlertDialog.Builder(this);
                builder.SetView(view);

                // The found views are kept in activity fields because display(), the button
                // handlers and tempsaletable all read them after this method returns.
                txtRate = view.FindViewById<EditText>(Resource.Id.txtRate);
                btnupdatecart = view.FindViewById<Button>(Resource.Id.btnupdatecart);
                btnplus = view.FindViewById<Button>(Resource.Id.btnplus);
                btnminus = view.FindViewById<Button>(Resource.Id.btnminus);
                btnViewCart = view.FindViewById<Button>(Resource.Id.btnViewCart);
                btnCancel = view.FindViewById<Button>(Resource.Id.btnCancel);
                btndelete = view.FindViewById<Button>(Resource.Id.btndelete);

                txtqty = view.FindViewById<EditText>(Resource.Id.txtqty);

                txtdisc = view.FindViewById<EditText>(Resource.Id.txtdisc);
                txtdiscper = view.FindViewById<EditText>(Resource.Id.txtdiscper);
                txtgross = view.FindViewById<TextView>(Resource.Id.txtgross);
                txtdiscdispaly = view.FindViewById<TextView>(Resource.Id.txtdiscdispaly);
                txttaxableamount = view.FindViewById<TextView>(Resource.Id.txttaxableamount);
                txttaxamount = view.FindViewById<TextView>(Resource.Id.txttaxamount);
                txtcgstdisplay = view.FindViewById<TextView>(Resource.Id.txtcgstdisplay);
                txtsgstdisplay = view.FindViewById<TextView>(Resource.Id.txtsgstdisplay);
                txtigstdisplay = view.FindViewById<TextView>(Resource.Id.txtigstdisplay);
                txtNetAmt = view.FindViewById<TextView>(Resource.Id.txtNetAmt);
                txtbatch = view.FindViewById<TextView>(Resource.Id.txtbatch);
                idlinGSTlabel = view.FindViewById<LinearLayout>(Resource.Id.idlinGSTlabel);
                idlinGSTDisplay = view.FindViewById<LinearLayout>(Resource.Id.idlinGSTDisplay);
                spinnerBatch = view.FindViewById<Spinner>(Resource.Id.spinnerbatch);
                spinnerMRP = view.FindViewById<Spinner>(Resource.Id.spinnerMRP);

                idlinMMRP = view.FindViewById<LinearLayout>(Resource.Id.idlinMMRP);
                idlinSpinnerMRP = view.FindViewById<LinearLayout>(Resource.Id.idlinSpinnerMRP);
                idlinKFC = view.FindViewById<LinearLayout>(Resource.Id.idlinKFC);
                txtKFC = view.FindViewById<TextView>(Resource.Id.txtKFC);
                // Keeps the soft keyboard shown so the quantity and rate boxes can be typed into
                // straight away; it is set again around Show.
                Window.SetSoftInputMode(SoftInput.StateAlwaysVisible);

                using (var cmdsalesitem = bll.connection.CreateCommand())
                {
                    bll.connection.Open();
                    // Looks for a line already saved for this item in the current voucher (same
                    // ItemID, LID and VchID). A hit switches the dialog to edit mode and replaces
                    // the incoming discount and Rate with the stored ones; no hit keeps the values
                    // already in those fields.
                    cmdsalesitem.CommandText = "select * from  TABLESALESITEM  where ItemId=" + ItemID.ToString() + " and LID=" + bll.mLID.ToString() + " and VchID=" + bll.mVchID;

                    var dataReader = cmdsalesitem.ExecuteReader();
                    if (dataReader.Read())
                    {
                        Toast.MakeText(this, "Item is opening in editmode", ToastLength.Long).Show();
                        // discount keeps the stored amount as a decimal for display; the percent
                        // box is filled as text and is not parsed here.
                        discount = Convert.ToDecimal(dataReader["ItemDiscountAmt"].ToString());
                        txtdiscdispaly.Text = dataReader["ItemDiscountAmt"].ToString();
                        txtdiscper.Text = dataReader["ItemDiscountPer"].ToString();
                        Rate = Convert.ToDecimal(dataReader["Rate"].ToString());
                        // bll.edit is a string flag, "1" for edit; it drives the quantity and
                        // delete-button choices below and is reset to "0" after display().
                        bll.edit = "1";
                    }

                    cmdsalesitem.Dispose();
                    bll.connection.Close();

                }
                // Batch mode: each itemtable row for the item is a batch/MRP variant with its own
                // sale rate, and the MRP rows are made visible for it.
                if (bll.mblnbatchcode == 1)
                {
                    idlinMMRP.Visibility = ViewStates.Visible;
                    idlinSpinnerMRP.Visibility = ViewStates.Visible;

                    string strbatchtemp = null;
                    using (var cmdbatch = bll.connection.CreateCommand())
                    {
                        bll.connection.Open();
                        // With the ZeroStock preference set to "1", only rows with stock on hand
                        // (QOH>0) are offered; any other value, including a missing key read as
                        // "", lists every row.
                        if (prefsq.GetString("ZeroStock", "") == "1")
                        {
                            cmdbatch.CommandText = "Select Srate,QOH,BatchUnique,MRP,BatchCode  from itemtable where ItemID='" + ItemID.ToString() + "' and QOH>0 ";
                        }
                        else
                        {
                            cmdbatch.CommandText = "Select Srate,QOH,BatchUnique,MRP,BatchCode  from itemtable where ItemID='" + ItemID.ToString() + "' ";
                        }

                        var dataReader = cmdbatch.ExecuteReader();
                        // Both lists live on bll and are cleared first so reopening the dialog
                        // does not append to the previous item's entries; the spinner handlers
                        // later index into these same lists.
                        bll.smmrp.Clear();
                        bll.sbatchcode.Clear();
                        while (dataReader.Read())
                        {
                            // strbatchtemp starts null, so the first row always adds a batch.
                            // After that a code is added only when it differs from the previous
                            // row's, so only adjacent repeats merge: rows ordered A, A, B, A give
                            // entries A, B, A. A merged code keeps the Srate of its first row as
                            // Code.
                            if (strbatchtemp != dataReader["BatchCode"].ToString())
                            {
                                bll.sbatchcode.Add(new spinnerdata() { Name = dataReader["BatchCode"].ToString(), Code = dataReader["Srate"].ToString() });
                                strbatchtemp = dataReader["BatchCode"].ToString();
                            }
                            // Every row becomes an MRP entry, named by BatchUnique and carrying
                            // its own Srate, so this list is never shorter than the batch list.
                            bll.smmrp.Add(new spinnerdata() { Name = dataReader["BatchUnique"].ToString(), Code = dataReader["Srate"].ToString() });

                        }


                        cmdbatch.Dispose();
                        bll.connection.Close();

                    }

                    // The adapters wrap the bll lists directly, so a spinner position is the same
                    // index used in SpinnerMRP_ItemSelected and SpinnerBatch_ItemSelected.
                    var adapter = new ArrayAdapter(this, Android.Resource.Layout.SimpleSpinnerItem, bll.smmrp);
                    var adapterbatch = new ArrayAdapter(this, Android.Resource.Layout.SimpleSpinnerItem, bll.sbatchcode);

                    spinnerBatch.Adapter = adapterbatch;
                    spinnerMRP.Adapter = adapter;
                    adapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
                    adapterbatch.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);

                }


                // addEdit is a one-shot request for edit mode: it is turned into bll.edit and
                // cleared so the next dialog opens normally.
                if (bll.addEdit == "1")
                {
                    bll.edit = "1";
                    bll.addEdit = "0";
                }

                if (bll.edit == "1")
                {
                    // In offline-sale edit mode an item already on the voucher starts at quantity
                    // 1; in every other case the box starts from QtyEdit.
                    if (bll.mViewMode == "offlinesaleedit")
                    {
                        txtqty.Text = "1";
                    }
                    else
                    {
                        txtqty.Text = QtyEdit.ToString();
                    }


                }

                else
                {
                    txtqty.Text = QtyEdit.ToString();
                }

                txtRate.Text = Rate.ToString();

                txtdiscdispaly.Text = discount.ToString();

                // actualrate and originalrate are parsed back from the rate box rather than taken
                // from Rate, so both hold exactly the displayed value.
                actualrate = Convert.ToDecimal(txtRate.Text);

                btnplus.Focusable = true;

                originalrate = Convert.ToDecimal(txtRate.Text);


                // Delete shows for a stored line found above, or for an offline-sale edit not
                // flagged offlineedit; a quantity passed in through qty also shows it further
                // down.
                if (bll.edit == "1")
                {
                    btndelete.Visibility = ViewStates.Visible;
                }
                else if ((bll.mViewMode == "offlinesaleedit") && (!bll.offlineedit))
                {
                    btndelete.Visibility = ViewStates.Visible;
                }
                else
                {
                    btndelete.Visibility = ViewStates.Gone;
                }



                // For tax-inclusive rates the tax is taken out as rate / (100 + tax) × 100,
                // rounded to bll.decimalpoint places. Rate 118 with tax 18 gives 118 / 118 × 100 =
                // 100; rate 105 with tax 5 also gives 100. Only actualrate changes; the box and
                // originalrate keep the inclusive figure.
                if (RateInclusive == "1")
                {

                    actualrate = actualrate / (100 + Convert.ToDecimal(tax)) * 100;

                    actualrate = Math.Round(actualrate, bll.decimalpoint);

                }

                // A non-null edit field opens the dialog without the add and view-cart buttons; a
                // non-null qty overrides the quantity chosen above and always shows delete.
                if (edit != null)
                {
                    btnupdatecart.Visibility = ViewStates.Gone;
                    btnViewCart.Visibility = ViewStates.Gone;
                }
                if (qty != null)
                {
                    txtqty.Text = qty.ToString();
                    btndelete.Visibility = ViewStates.Visible;
                }


                // display() runs before the handlers are attached and before bll.edit is reset, so
                // it still sees the edit flag set above.
                display();

                bll.edit = "0";
                txtqty.TextChanged += Txtqty_TextChanged;

                txtRate.TextChanged += TxtRate_TextChanged;

                txtdiscper.TextChanged += Txtdiscper_TextChanged;

                spinnerBatch.ItemSelected += SpinnerBatch_ItemSelected;

                // The discount amount box is display-only; discount is entered as a percentage
                // through txtdiscper.
                txtdisc.Focusable = false;

                txtdisc.Enabled = false;

                // editable is compared as the string "false"; any other value, including null,
                // leaves the rate editable.
                if (editable == "false")
                {
                    txtRate.Enabled = false;
                }

                // Under tax mode "3" the GST label and value rows are hidden; the KFC row set here
                // is overridden by the GSTIN check that follows.
                if (bll.mtaxmode == "3")
                {
                    idlinKFC.Visibility = ViewStates.Visible;
                    idlinKFC.Visibility = ViewStates.Gone;
                    idlinGSTDisplay.Visibility = ViewStates.Gone;
                    idlinGSTlabel.Visibility = ViewStates.Gone;
                }

                // The KFC row shows only for a party with an empty GSTIN on an intrastate sale; a
                // null GSTIN is not equal to "" and so hides it.
                if ((bll.mGSTIN == "") && (!interstate))
                {
                    idlinKFC.Visibility = ViewStates.Visible;
                }
                else
                {
                    idlinKFC.Visibility = ViewStates.Gone;
                }






                btnupdatecart.Click += Btnupdatecart_Click;
                btnViewCart.Click += BtnViewCart_Click;
                btnCancel.Click += BtnCancel_Click;
                btndelete.Click += Btndelete_Click;
                btnminus.Click += Btnminus_Click;
                btnplus.Click += Btnplus_Click;
                spinnerMRP.ItemSelected += SpinnerMRP_ItemSelected;
                spinnerBatch.ItemSelected += SpinnerBatch_ItemSelected;
                Window.SetSoftInputMode(SoftInput.StateAlwaysVisible);
                builder.Create();
                // Builder.Show creates and displays a dialog; no reference to it is kept, and the
                // buttons leave it by finishing and restarting the activity.
                builder.Show();

                Window.SetSoftInputMode(SoftInput.StateAlwaysVisible);

            }
            catch (Exception ex)
            {
                // Setup failures are reported as a toast, and the dialog is not shown.
                Toast.MakeText(this, ex.Message, ToastLength.Long).Show();
            }

        }

        /// <summary>
        /// Position indexes bll.smmrp, the list behind spinnerMRP's adapter; writing the rate box
        /// also fires TxtRate_TextChanged, attached earlier in setup.
        /// </summary>
        private void SpinnerMRP_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            txtRate.Text = bll.smmrp.ElementAt(e.Position).Code.ToString();

        }

        /// <summary>
        /// Selecting a batch sets both the rate and batchcodevalue. Errors are swallowed, so an
        /// out-of-range position leaves the previous rate and batch code in place.
        /// </summary>
        private void SpinnerBatch_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                txtRate.Text = bll.sbatchcode.ElementAt(e.Position).Code.ToString();
                batchcodevalue = bll.sbatchcode.ElementAt(e.Position).Name.ToString();
            }
            catch (Exception ex)
            {
                string str = ex.Message;
            }

        }
        /// <summary>
        /// Asks for confirmation first; choosing Cancel runs an empty handler and leaves the item
        /// dialog as it is.
        /// </summary>
        private void Btndelete_Click(object sender, EventArgs e)
        {
            {
                Android.App.AlertDialog.Builder alert = new Android.App.AlertDialog.Builder(this);
                alert.SetTitle("EVSAVEL ERP CONNECT");
                alert.SetMessage("Are you sure you want to delete " + ItemName);
                alert.SetPositiveButton("Yes", (senderAlert, args) =>
                {
                    // After deleting, the cart list ls is rebuilt from getAllList so it reflects
                    // the removal, then the activity restarts. cartcount decides what carries
                    // over: a non-empty cart sets msave to 1, an empty one clears both mview and
                    // msave. bll.edit is reset either way.
                    deleteitem(ItemID.ToString());

                    ls.Adapter = new CartViewModelAdapter(this, Resource.Layout.listactivitylayout, getAllList());

                    if (cartcount != 0)
                    {
                        bll.msave = 1;
                        bll.edit = "0";
                        Intent menu1 = new Intent(this, typeof(TabActivity));
                        Finish();
                        StartActivity(menu1);
                    }
                    else
                    {
                        bll.mview = 0;
                        bll.msave = 0;
                        bll.edit = "0";
                        Intent menu = new Intent(this, typeof(TabActivity));
                        Finish();
                        StartActivity(menu);
                    }
                });
                alert.SetNegativeButton("Cancel", (senderAlert, args) =>
                {
                });
                Android.App.Dialog dialog = alert.Create();
                dialog.Show();
            }
        }


        /// <summary>
        /// Removes the current item's line from one of three tables chosen by mode: temptable when
        /// mParentID is "14", TABLESALESITEMTOSYNC keyed by invoice number for an offline-sale edit
        /// not flagged offlineedit, otherwise TABLESALESITEM for the current LID and VchID.
        /// Failures are caught and discarded, so the caller cannot tell whether anything was
        /// deleted.
        /// </summary>
        public void deleteitem(string itemID)
        {
            try
            {
                using (var cmditemdelet = bll.connection.CreateCommand())
                {
                    bll.connection.Open();
                    if (bll.mParentID == "14")
                    {
                        cmditemdelet.CommandText = "delete from temptable where ItemId=" + ItemID.ToString() + " and LID=" + bll.mLID.ToString() + " and VchID=@VchID";
                        cmditemdelet.Parameters.AddWithValue("@VchID", bll.mVchID);
                    }
                    else if ((bll.mViewMode == "offlinesaleedit") && (!bll.offlineedit))
                    {
                        Toast.MakeText(this, "1", ToastLength.Long).Show();
                        cmditemdelet.CommandText = "delete from TABLESALESITEMTOSYNC where ItemId=" + ItemID.ToString() + " and InvNo=@InvNo";
                        // mOrderNo is converted through object, so a null order number becomes an
                        // empty string rather than null.
                        cmditemdelet.Parameters.AddWithValue("@InvNo", Convert.ToString((object)bll.mOrderNo));
                    }
                    else
                    {
                        cmditemdelet.CommandText = "delete from TABLESALESITEM where ItemId=" + ItemID.ToString() + " and LID=" + bll.mLID.ToString() + " and VchID=@VchID";
                        cmditemdelet.Parameters.AddWithValue("@VchID", bll.mVchID);
                    }
                    var dataReader = cmditemdelet.ExecuteReader();
                    cmditemdelet.Dispose();
                    bll.connection.Close();
                }

            }
            catch (Exception ex)
            {
                string str = ex.Message;
            }

        }
        /// <summary>
        /// Adds one to the typed quantity and recomputes through display(); fractions are kept, so
        /// 2.5 becomes 3.5. Writing the box also fires Txtqty_TextChanged. Text that does not
        /// parse, including an empty box, is reported as a toast.
        /// </summary>
        void Btnplus_Click(object sender, EventArgs e)
        {
            try
            {
                decimal qty = Convert.ToDecimal(txtqty.Text);
                qty = qty + 1;
                txtqty.Text = qty.ToString();
                display();

            }
            catch (Exception ex)
            {
                Toast.MakeText(this, ex.Message, ToastLength.Long).Show();
            }

        }

        /// <summary>
        /// Subtracts one but never goes below zero: 1 becomes 0, while 0 would become -1 and stays
        /// 0, and 0.5 likewise stays 0.5. display() runs in either case.
        /// </summary>
        void Btnminus_Click(object sender, EventArgs e)
        {
            try
            {
                decimal qty = Convert.ToDecimal(txtqty.Text);
                qty = qty - 1;
                if (qty >= 0)
                {
                    txtqty.Text = qty.ToString();
                }
                display();


            }
            catch (Exception ex)
            {
                Toast.MakeText(this, ex.Message, ToastLength.Long).Show();
            }


        }

        /// <summary>
        /// Leaves without saving by finishing and starting a fresh TabActivity; the flags on bll
        /// are left as they are.
        /// </summary>
        void BtnCancel_Click(object sender, EventArgs e)
        {
            try
            {
                {
                    Intent menu1 = new Intent(this, typeof(TabActivity));
                    Finish();
                    StartActivity(menu1);
                }
            }
            catch (Exception ex)
            {
                Toast.MakeText(this, ex.Message, ToastLength.Long).Show();
            }


        }
        /// <summary>
        /// Sets msave to 1 and viewcart to "1" on bll before restarting, so the new TabActivity
        /// instance finds them on the shared bll object.
        /// </summary>
        void BtnViewCart_Click(object sender, EventArgs e)
        {
            try
            {

                bll.msave = 1;
                bll.viewcart = "1";

                Intent menu1 = new Intent(this, typeof(TabActivity));
                Finish();
                StartActivity(menu1);
            }
            catch (Exception ex)
            {
                Toast.MakeText(this, ex.Message, ToastLength.Long).Show();
            }
        }

        /// <summary>
        /// Saves through datatable() when mParentID is "14" and through tempsaletable() otherwise,
        /// then restarts TabActivity. The restart also happens when tempsaletable returns early on
        /// a zero quantity, right after its toast.
        /// </summary>
        void Btnupdatecart_Click(object sender, EventArgs e)
        {
            try
            {


                if (bll.mParentID == "14")
                {
                    datatable();
                }
                else
                {
                    tempsaletable();
                }
                // Finishing an offline-sale edit switches the shared mode back to plain offline
                // sale (mParentID "1", mViewMode and mPrint "offlinesale") and clears viewcart
                // before the restart.
                if ((bll.mViewMode == "offlinesaleedit"))
                {
                    Intent menu1 = new Intent(this, typeof(TabActivity));

                    bll.mParentID = "1";
                    bll.viewcart = "";
                    bll.mViewMode = "offlinesale";
                    bll.mPrint = "offlinesale";

                    Finish();
                    StartActivity(menu1);

                }
                else
                {
                    Intent menu1 = new Intent(this, typeof(TabActivity));
                    Finish();
                    StartActivity(menu1);
                }

            }
            catch (Exception ex)
            {
                Toast.MakeText(this, ex.Message, ToastLength.Long).Show();
            }
        }

        /// <summary>
        /// Writes the dialog's current values as the item's sales line. It reads the labels
        /// display() filled, deletes the item's existing line, then inserts a new row, so saving
        /// replaces the line instead of adding a second one. The connection opened for the lookup
        /// stays open through the insert and is closed after it or in the catch block.
        /// </summary>
        public void tempsaletable()
        {
            try
            {
                // Only an empty box or the exact text "0" is refused here; text such as "0.0"
                // passes. getnoofItems is called before returning without touching the database.
                if (txtqty.Text == "" || txtqty.Text == "0")
                {
                    Toast.MakeText(this, "Please Add Atleast One Quantity", ToastLength.Long).Show();
                    getnoofItems();
                    return;
                }


                // The amounts come back from the display labels as text, so display() must have
                // run for the current quantity and rate; a label that does not parse throws into
                // the catch.
                decimal qty = Convert.ToDecimal(txtqty.Text);

                decimal totalamt = Convert.ToDecimal(txtNetAmt.Text);
                decimal gross = Convert.ToDecimal(txtgross.Text);
                decimal taxableamt = Convert.ToDecimal(txttaxableamount.Text);
                decimal taxamt = Convert.ToDecimal(txttaxamount.Text);

                #region deltetfromtemp

                using (var cmditemdelet = bll.connection.CreateCommand())
                {
                    bll.connection.Open();

                    // Finds the existing line: by invoice number in TABLESALESITEMTOSYNC during
                    // offline-sale edit, otherwise by ItemID, LID and VchID in TABLESALESITEM.
                    if ((bll.mViewMode == "offlinesaleedit"))
                    {
                        cmditemdelet.CommandText = "select * from  TABLESALESITEMTOSYNC  where ItemId=" + ItemID.ToString() + " and InvNo=@InvNo";
                        cmditemdelet.Parameters.AddWithValue("@InvNo", Convert.ToString((object)bll.mOrderNo));
                    }
                    else
                    {
                        cmditemdelet.CommandText = "select * from  TABLESALESITEM  where ItemId=" + ItemID.ToString() + " and LID=" + bll.mLID.ToString() + " and VchID=" + bll.mVchID;
                    }

                    var dataReader = cmditemdelet.ExecuteReader();
                    // When a line exists, its _Id is kept and the line is deleted by that key. The
                    // connection is closed and reopened between lookup and delete, and the
                    // parameters are cleared so the lookup's @InvNo does not carry over.
                    if (dataReader.HasRows)
                    {
                        int id = 0;
                        id = Convert.ToInt32(dataReader["_Id"].ToString());
                        string itemname = dataReader["ItemName"].ToString();
                        qty = Convert.ToDecimal(txtqty.Text);
                        cmditemdelet.Dispose();
                        bll.connection.Close();

                        bll.connection.Open();
                        cmditemdelet.Parameters.Clear();

                        if ((bll.mViewMode == "offlinesaleedit"))
                        {
                            cmditemdelet.CommandText = "delete from TABLESALESITEMTOSYNC where _Id=@Id";
                            cmditemdelet.Parameters.AddWithValue("@Id", id);
                        }
                        else if (batchcodevalue == null)
                        {
                            cmditemdelet.CommandText = "delete from TABLESALESITEM  where _Id=" + id.ToString();
                        }
                        else
                        {
                            cmditemdelet.CommandText = "delete from  TABLESALESITEM where _Id=" + id.ToString();
                        }
                        var dataReader1 = cmditemdelet.ExecuteReader();
                        cmditemdelet.Dispose();

                    }
                }
                # endregion




                #region addtocart

                {
                    // Empty discount boxes are set to "0" so the Convert.ToDecimal calls in the
                    // insert text do not throw on them.
                    if (txtdiscper.Text == "")
                    {
                        txtdiscper.Text = "0";
                    }

                    if (txtdiscdispaly.Text == "")
                    {
                        txtdiscdispaly.Text = "0";
                    }

                    decimal cgst, cgstamt, sgst, sgstamt, igst, igstamt;
                    // Interstate sales put the whole tax under IGST, taking the amount from the
                    // IGST label. Otherwise rate and amount are split evenly into CGST and SGST:
                    // tax 18 with a tax amount of 36.00 gives 9 and 18.00 for each.
                    if (interstate)
                    {
                        cgst = 0;
                        cgstamt = 0;
                        sgst = 0;
                        sgstamt = 0;
                        igst = Convert.ToDecimal(tax.ToString());
                        igstamt = Convert.ToDecimal(txtigstdisplay.Text);
                    }
                    else
                    {
                        decimal halftax = Convert.ToDecimal(tax.ToString()) / 2;
                        decimal halftaxamt = Convert.ToDecimal(txttaxamount.Text) / 2;

                        cgst = halftax;                        
                        cgstamt = halftaxamt;
                        sgst = halftax;
                        sgstamt = halftaxamt;
                        igst = 0;
                        igstamt = 0;
                    }
                    // Stays 0 unless the stock lookup below finds a non-empty qoh, so with
                    // ZeroStock on an item without stock is refused.
                    decimal onhnad = 0;

                    using (var cmdinsertitem = bll.connection.CreateCommand())
                    {

                        decimal nooforders = Convert.ToDecimal(txtqty.Text) + qty;
                        string batchunique = "";

                        // In batch mode both batch values come from the spinners' current
                        // selections, replacing any batchcodevalue set by
                        // SpinnerBatch_ItemSelected; otherwise both columns get the same
                        // Batchunique field.
                        if (bll.mblnbatchcode == 1)
                        {
                            batchunique = spinnerMRP.SelectedItem.ToString();
                            batchcodevalue = spinnerBatch.SelectedItem.ToString();

                        }
                        else
                        {
                            batchunique = Batchunique;
                            batchcodevalue = Batchunique;
                        }
                        if ((bll.mViewMode == "offlinesaleedit"))
                        {
                            #region Insert into TABLESALESITEMTOSYNC
                            // Reads the item's stock; if itemtable has several rows for the item,
                            // the last non-empty qoh read is the one compared.
                            cmdinsertitem.CommandText = "select qoh from itemtable where ItemID=" + ItemID.ToString() + " ";
                            var dataReader1check = cmdinsertitem.ExecuteReader();

                            while (dataReader1check.Read())
                            {

                                if (dataReader1check["qoh"].ToString() != "")
                                {
                                    onhnad = Convert.ToDecimal(dataReader1check["qoh"].ToString());

                                }
                            }
                            dataReader1check.Close();
                            dataReader1check.Dispose();
                            ISharedPreferences prefs;
                            prefs = PreferenceManager.GetDefaultSharedPreferences(Application.Context);
                            string strStock = prefs.GetString("ZeroStock", "");

                            // With ZeroStock "1", a quantity above stock on hand stops the save:
                            // the user is told, the cart-view flags are set, and the activity
                            // restarts without inserting. Equal stock is allowed, so qoh 5 with
                            // qty 5 saves.
                            if (strStock == "1")
                            {
                                if (onhnad < qty)
                                {
                                    Toast.MakeText(this, "Insufficient stock .Update stock", ToastLength.Long).Show();
                                    bll.connection.Close();
                                    bll.msave = 1;
                                    bll.viewcart = "1";

                                    Intent menu1 = new Intent(this, typeof(TabActivity));
                                    Finish();
                                    StartActivity(menu1);

                                    return;
                                }
                            }
                            // Numbers are written into the statement text, while invoice number,
                            // item name, batch code, batch unique and hsncode go in as parameters
                            // with null turned into "". Amount gets the taxable amount,
                            // OriginalRate the gross, SRate repeats the rate and INetAmount gets
                            // the net total. RateInclusive, FloodCessInclusive and TaxClassID must
                            // hold whole-number text for Convert.ToInt16; MRP is written as a
                            // quoted string.
                            cmdinsertitem.CommandText = "Insert into TABLESALESITEMTOSYNC(InvID,InvNo,ItemId,ItemName,Qty,Rate,TaxPer,TaxAmount,Amount,BatchCode,OriginalRate,ItemDiscountPer,ItemDiscountAmt,RateInclusive,FloodCessPer,FloodCessInclusive,KFCAmt,SRate,ITaxableAmount,INetAmount,TaxClassID,LID,CGSTTaxPer,CGSTTaxAmt,SGSTTaxPer,SGSTTaxAmt,IGSTTaxPer,IGSTTaxAmt,BatchUnique,MRP,hsncode) Values ("
                                    + bll.mInvId + ",@InvNo," + ItemID.ToString() + ",@ItemName," + qty.ToString() + "," + Convert.ToDecimal(txtRate.Text).ToString()
                                    + "," + Convert.ToDecimal(tax.ToString()).ToString() + "," + taxamt.ToString() + "," + taxableamt.ToString() + ",@BatchCode,"
                                    + gross.ToString() + "," + Convert.ToDecimal(txtdiscper.Text).ToString() + "," + Convert.ToDecimal(txtdiscdispaly.Text).ToString() + ","
                                    + Convert.ToInt16(RateInclusive).ToString() + "," + FloodCessPer.ToString() + "," + Convert.ToInt16(FloodCessInclusive).ToString() + ","
                                    + KFC.ToString() + "," + Convert.ToDecimal(txtRate.Text).ToString() + "," + taxableamt.ToString() + "," + totalamt.ToString() + "," + Convert.ToInt16(TaxClassID.ToString()).ToString() + ","
                                    + Convert.ToInt32(bll.mLID).ToString() + "," + cgst.ToString() + "," + cgstamt.ToString() + "," + sgst.ToString() + "," + sgstamt.ToString() + "," + igst.ToString() + "," + igstamt.ToString() + ",@BatchUnique,'" + MRP.ToString() + "',@hsncode)";
                            cmdinsertitem.Parameters.AddWithValue("@InvNo", Convert.ToString((object)bll.mOrderNo));
                            cmdinsertitem.Parameters.AddWithValue("@ItemName", ItemName ?? "");
                            cmdinsertitem.Parameters.AddWithValue("@BatchCode", batchcodevalue ?? "");
                            cmdinsertitem.Parameters.AddWithValue("@BatchUnique", batchunique ?? "");
                            cmdinsertitem.Parameters.AddWithValue("@hsncode", hsncode ?? "");
                            #endregion
                        }
                        else
                        {

                            #region Insert int TABLESALESITEM
                            // Same columns as the offline insert, but keyed by VchID instead of
                            // InvID and InvNo, and reached with no stock check.
                            cmdinsertitem.CommandText = "insert into TABLESALESITEM(VchID,ItemId,ItemName,Qty,Rate,TaxPer,TaxAmount,Amount,BatchCode,OriginalRate,ItemDiscountPer,ItemDiscountAmt,RateInclusive,FloodCessPer,FloodCessInclusive,KFCAmt,SRate,ITaxableAmount,INetAmount,TaxClassID,LID,CGSTTaxPer,CGSTTaxAmt,SGSTTaxPer,SGSTTaxAmt,IGSTTaxPer,IGSTTaxAmt,BatchUnique,MRP,hsncode)values(" + bll.mVchID + ","
                                + ItemID.ToString() + ",@ItemName," + qty.ToString() + "," + Convert.ToDecimal(txtRate.Text).ToString() + "," + Convert.ToDecimal(tax.ToString()).ToString() + "," + taxamt.ToString() + "," + taxableamt.ToString() + ",@BatchCode,"
                                + gross.ToString() + "," + Convert.ToDecimal(txtdiscper.Text).ToString() + "," + Convert.ToDecimal(txtdiscdispaly.Text).ToString() + ","
                                + Convert.ToInt16(RateInclusive).ToString() + "," + FloodCessPer.ToString() + "," + Convert.ToInt16(FloodCessInclusive).ToString() + ","
                                + KFC.ToString() + "," + Convert.ToDecimal(txtRate.Text).ToString() + "," + taxableamt.ToString() + "," + totalamt.ToString() + "," + Convert.ToInt16(TaxClassID.ToString()).ToString() + ","
                                + Convert.ToInt32(bll.mLID).ToString() + "," + cgst.ToString() + "," + cgstamt.ToString() + "," + sgst.ToString() + "," + sgstamt.ToString() + "," + igst.ToString() + "," + igstamt.ToString() + ",@BatchUnique,'" + MRP.ToString() + "',@hsncode)";
                            cmdinsertitem.Parameters.AddWithValue("@ItemName", ItemName ?? "");
                            cmdinsertitem.Parameters.AddWithValue("@BatchCode", batchcodevalue ?? "");
                            cmdinsertitem.Parameters.AddWithValue("@BatchUnique", batchunique ?? "");
                            cmdinsertitem.Parameters.AddWithValue("@hsncode", hsncode ?? "");
                            #endregion
                        }

                        // Runs on the connection still open from the lookup and delete step above.
                        cmdinsertitem.ExecuteNonQuery();




                        bll.connection.Close();

                    }
                    flag = 1;

                    // Clearing the box after a save also fires Txtqty_TextChanged, which is still
                    // attached.
                    txtqty.Text = "";




                }
                # endregion
            }
            catch (Exception ex)
            {

                // Any failure closes the shared connection so the next database step can open it
                // again, then shows the message.
                string str = ex.Message;
                bll.connection.Close();
                Toast.MakeText(this, str.ToString(), ToastLength.Long).Show();
            }
        }
    }
}
