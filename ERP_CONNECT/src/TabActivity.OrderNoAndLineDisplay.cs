/*
 * Handles the order screen's item lines. ordernofn picks the next voucher number and fills the
 * header fields. BtnCart_Click and Ls_ItemClick switch the list between cart rows, item rows and
 * saved offline orders or sales, and load a tapped row into the activity's shared line fields.
 * display recomputes discount, gross, taxable, tax, flood cess and net amounts from the quantity,
 * discount and rate boxes. The methods share state through bll (connection, voucher, customer and
 * parent ids, view-mode flags, cart rows) and through fields such as Rate, tax, FloodCessPer and
 * RateInclusive, which Ls_ItemClick sets before it calls dialoguedisplay. On the normal path, each
 * database step opens bll.connection before its query and closes it afterwards.
 */
using Android.App;
using Android.Content;
using Android.Media;
using Android.OS;
using Android.Runtime;
using Android.Provider;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Mono.Data.Sqlite;
using System;
using System.Collections.Generic;
using System.IO;
using Plugin.DeviceInfo;

namespace ERP_CONNECT
{
    public partial class TabActivity : Activity
    {
       
        /// <summary>
        /// Works out the next voucher number for bll.mVchID and shows it with its prefix in
        /// txtOrderNo. It also stores it in bll.mNo and bll.mOrderNo, and fills the customer name
        /// and rounded balance from bll. Two queries on the shared connection supply the
        /// candidates: the stored counter and the maximum already used in a column.
        /// </summary>
        public void ordernofn()
        {
            try
            {
                string mOrderNoPrefix;
                // The one command object serves both queries, with its text and parameters
                // replaced in between.
                using (SqliteCommand cmd = bll.connection.CreateCommand())
                {
                    string mOrderno = string.Empty;
                    string mOrderNoMax = string.Empty;
                    bll.connection.Open();
                    // OrderNo+1 is the counter stored for this voucher type; a missing row makes
                    // r.Read() false and r[0] DBNull, so the number starts at 1 with no prefix.
                    cmd.CommandText = "SELECT OrderNo+1,Prefix FROM vouchertable where VchID=@VchID";
                    cmd.Parameters.AddWithValue("@VchID", bll.mVchID);
                    SqliteDataReader r = cmd.ExecuteReader();
                    r.Read();
                    mOrderno = r[0].ToString();
                    // The prefix is placed in front of the number both on screen and in
                    // bll.mOrderNo; a NULL prefix reads as an empty string, so the number then
                    // stands alone.
                    mOrderNoPrefix = r[1].ToString();
                    // A NULL OrderNo gives an empty string here, so numbering starts at 1 instead
                    // of failing the Int32 conversion further down.
                    if (mOrderno == "")
                    {
                        mOrderno = "1";
                    }
                    cmd.Dispose();
                    bll.connection.Close();
                    bll.connection.Open();
                    // The column holding the running number depends on the parent voucher type:
                    // "7" uses ReceiptNo, "14" uses OrderNo1, and any other value, including
                    // empty, uses orderno.
                    if (bll.mParentID == "7")
                    {
                        cmd.CommandText = "SELECT max(ReceiptNo)+1 as MaxOrderNo  FROM vouchertable where VchID=@VchID";
                    }
                    else if (bll.mParentID == "14")
                    {
                        cmd.CommandText = "SELECT max(OrderNo1)+1 as MaxOrderNo  FROM vouchertable where VchID=@VchID";

                    }
                    else
                    {
                        cmd.CommandText = "SELECT max(orderno)+1 as MaxOrderNo  FROM vouchertable where VchID=@VchID";
                    }
                    // Without clearing, a second @VchID would be added to the same command before
                    // it runs again.
                    cmd.Parameters.Clear();
                    cmd.Parameters.AddWithValue("@VchID", bll.mVchID);
                    SqliteDataReader reader = cmd.ExecuteReader();
                    // MAX with no GROUP BY returns exactly one row, which is NULL when no voucher
                    // row matches; that NULL reads as an empty string and becomes "1", so the loop
                    // body runs once.
                    while (reader.Read())
                    {
                        string mOrderNomax = reader["MaxOrderNo"].ToString();
                        if (mOrderNomax == "")
                        {
                            mOrderNoMax = "1";
                        }
                        else
                        {
                            mOrderNoMax = reader["MaxOrderNo"].ToString();
                        }


                    }
                    // The next number is the larger of the stored counter+1 and the column max+1,
                    // so a counter that lags the saved rows cannot reuse a number. Example:
                    // counter 41 gives 42, max 45 gives 46, so 46 is used.
                    bll.mNo = Convert.ToInt32(mOrderNoMax.ToString());
                    // When the two candidates are equal the else branch picks the counter, which
                    // gives the same number. A non-numeric counter or max makes Convert.ToInt32
                    // throw FormatException, which is handled by the catch below.
                    if (Convert.ToInt32(mOrderNoMax.ToString()) > Convert.ToInt32(mOrderno.ToString()))
                    {
                        bll.mNo = Convert.ToInt32(mOrderNoMax.ToString());
                    }
                    else
                    {
                        bll.mNo = Convert.ToInt32(mOrderno.ToString());
                    }
                    bll.mNo = Convert.ToInt32(bll.mNo.ToString());
                    // The displayed and stored order numbers are the same string, prefix then
                    // digits. For example, prefix "SO" and number 46 give "SO46".
                    txtOrderNo.Text = mOrderNoPrefix + bll.mNo.ToString();
                    bll.mOrderNo = mOrderNoPrefix + bll.mNo.ToString();
                    txtCustomer.Text = bll.mLname.ToString();
                    // The balance is rounded to bll.decimalpoint places for display only. For
                    // example, 1234.5678 at 2 places shows 1234.57.
                    decimal balance = Convert.ToDecimal(bll.mCurrentbalance);
                    balance = Math.Round(balance, bll.decimalpoint);
                    txtCustomerBalnce.Text = balance.ToString();
                    bll.connection.Close();
                    cmd.Dispose();

                }

                // Only parent "14" shows the bill amount row, filled from the lowercase rate
                // field. That field is separate from the Rate field that item taps set. This step
                // runs only if the database work above succeeded.
                if (bll.mParentID == "14")
                {
                    idlinbillAmount.Visibility = ViewStates.Visible;
                    txtBillAmount.Text = rate.ToString();

                }

            }
            catch (Exception ex)
            {
                // A failure is shown and the connection closed; the order number, customer and
                // balance fields keep their previous text.
                string errorMessage = ex.Message;
                bll.connection.Close();
                Toast.MakeText(this, errorMessage, ToastLength.Long).Show();

            }
           
        }
        /// <summary>
        /// Switches the list to the cart. A customer must be selected first. The adapter is rebuilt
        /// from getAllList(), and the save controls are shown only when cartcount is non-zero.
        /// bll.viewcart ends as "1" after a non-empty cart or an exception, as "" when no customer
        /// is chosen, and unchanged when the cart is empty.
        /// </summary>
        private void BtnCart_Click(object sender, EventArgs e)
        {
           
            try
            {
                if (txteditcustomername.Text != "")
                {
                    // The adapter is replaced before cartcount is checked, so an empty cart still
                    // shows its empty list along with the toast.
                    ls.Adapter  = new CartViewModelAdapter(this ,Resource.Layout.InventoryListView, getAllList());
                
                    if (cartcount != 0)
                    {
                        savevisibility();
                    }
                    else
                    {
                        Toast.MakeText(this, "You Have An Empty Cart", ToastLength.Long).Show();
                        return;
                    }
                }
                else
                {
                    // Clearing viewcart keeps later list taps out of the cart-edit branch of
                    // Ls_ItemClick.
                    bll.viewcart = "";
                    Toast.MakeText(this, "Please select customer", ToastLength.Long).Show();
                    return;
                }
            }
            catch (Exception ex)
            {
                // After an exception the method does not return, so it still reaches the viewcart
                // assignment below.
                Toast.MakeText(this, ex.Message, ToastLength.Long).Show();
            }
            // With viewcart "1", the next list tap edits a cart line instead of adding an item.
            bll.viewcart = "1";
        }
        /// <summary>
        /// A list tap means different things by mode: with viewcart "1" it edits a cart line;
        /// otherwise the branch is picked by mParentID and mViewMode. Order matters: the cart
        /// check runs first, and offline sale/order rows are only reached when no earlier branch
        /// matched. mview == 1 disables all taps.
        /// </summary>
        private void Ls_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            try
            {
                if (bll.mview != 1)
                {
                    if (bll.viewcart == "1")
                    {
                        // edit "1" changes how display works: the rate comes from txtRate, and the
                        // discount already held is kept instead of being recomputed from the
                        // percentage.
                        bll.edit = "1";
                        var listitem = ls.GetItemAtPosition(e.Position);
                        // The tapped position indexes bll.CartViewModels directly, so that list
                        // must be in the same order as the rows the adapter shows.
                        ItemName = bll.CartViewModels[e.Position].Name.ToString();
                        // Convert.ToInt16 accepts item ids from -32768 to 32767; a larger id
                        // throws OverflowException, which the outer catch turns into a toast.
                        ItemID = Convert.ToInt16(bll.CartViewModels[e.Position].itemid.ToString());
                        QtyEdit = Convert.ToDecimal(bll.CartViewModels[e.Position].qty.ToString());
                        Rate = Convert.ToDecimal(bll.CartViewModels[e.Position].rate.ToString());
                        RateInclusive = bll.CartViewModels[e.Position].RateInclusive.ToString();

                        // Parent 14 cart lines keep the flood cess, TaxClassID, tax, MRP, HSN code
                        // and batch already set, since order rows do not carry them.
                        if (bll.mParentID != "14")
                        {
                            FloodCessPer = Convert.ToDecimal(bll.CartViewModels[e.Position].FloodCessPer.ToString());
                            FloodCessInclusive = Convert.ToInt16(bll.CartViewModels[e.Position].FloodCessInclusive.ToString());
                            TaxClassID = Convert.ToInt16(bll.CartViewModels[e.Position].TaxClassID.ToString());
                            tax = Convert.ToDecimal(bll.CartViewModels[e.Position].TaxPer.ToString());
                            MRP = Convert.ToDecimal(bll.CartViewModels[e.Position].mrp.ToString());
                            hsncode = bll.CartViewModels[e.Position].hsncode.ToString();
                            Batchunique = bll.CartViewModels[e.Position].BatchUnique.ToString();
                        }
                        
                        dialoguedisplay();

                        Window.SetSoftInputMode(SoftInput.StateHidden);
                    }
                    else if (bll.mParentID == "1" && bll.mViewMode != "offlinesale")
                    {
                        // A sales line needs a customer first, because the saved quantity below is
                        // looked up by bll.mLID.
                        if (txteditcustomername.Text == "")
                        {
                            Toast.MakeText(this, "Please select the customer", ToastLength.Long).Show();
                            return;
                        }

                        var listitem = ls.GetItemAtPosition(e.Position);
                        ItemName = Model6Returnss[e.Position].Name.ToString();
                        ItemID = Convert.ToInt16(Model6Returnss[e.Position].code.ToString());
                        tax = Convert.ToDecimal(Model6Returnss[e.Position].tax.ToString());
                        Rate = Convert.ToDecimal(Model6Returnss[e.Position].rate.ToString());
                        RateInclusive = Model6Returnss[e.Position].RateInclusive.ToString();
                        // An empty FloodCessPer means no cess; a fractional percentage such as 1.5
                        // is kept.
                        if (Model6Returnss[e.Position].FloodCessPer.ToString() != "")
                        {
                            FloodCessPer = Convert.ToDecimal(Model6Returnss[e.Position].FloodCessPer.ToString());
                        }
                        else
                        {
                            FloodCessPer = 0;
                        }
                        FloodCessInclusive = Convert.ToInt16(Model6Returnss[e.Position].FloodCessInclusive.ToString());
                        Batchunique = Model6Returnss[e.Position].BatchUnique.ToString();
                        MRP = Convert.ToDecimal(Model6Returnss[e.Position].mrp.ToString());
                        hsncode = Model6Returnss[e.Position].hsncode.ToString();
                        // The quantity already saved for this item, customer and voucher in
                        // TABLESALESITEM becomes the starting quantity. With no saved row it stays
                        // 1; with several rows, the last one read wins.
                        using (SqliteCommand cmd = bll.connection.CreateCommand())
                        {
                            bll.connection.Open();
                            cmd.CommandText = "select * from  TABLESALESITEM  where ItemId=@ItemId and LID=@LID and VchID=@VchID";
                            cmd.Parameters.AddWithValue("@ItemId", ItemID);
                            cmd.Parameters.AddWithValue("@LID", bll.mLID);
                            cmd.Parameters.AddWithValue("@VchID", bll.mVchID);
                            SqliteDataReader reader = cmd.ExecuteReader();
                            QtyEdit = 1;
                            while (reader.Read())
                            {
                                QtyEdit = Convert.ToDecimal(reader["qty"].ToString());
                            }
                            cmd.Dispose();
                            bll.connection.Close();
                        }

                        TaxClassID = Convert.ToInt16(Model6Returnss[e.Position].taxclassid.ToString());
                        dialoguedisplay();
                        Window.SetSoftInputMode(SoftInput.StateHidden);
                    }
                    else if (bll.mParentID == "3")
                    {
                        if (txteditcustomername.Text == "")
                        {
                            Toast.MakeText(this, "Please select the customer", ToastLength.Long).Show();
                            return;
                        }
                        var listitem = ls.GetItemAtPosition(e.Position);
                        ItemName = Model6Returnss[e.Position].Name.ToString();
                        ItemID = Convert.ToInt16(Model6Returnss[e.Position].code.ToString());
                        tax = Convert.ToDecimal(Model6Returnss[e.Position].tax.ToString());
                        Rate = Convert.ToDecimal(Model6Returnss[e.Position].rate.ToString());
                        RateInclusive = Model6Returnss[e.Position].RateInclusive.ToString();
                        if (Model6Returnss[e.Position].FloodCessPer.ToString() != "")
                        {
                            FloodCessPer = Convert.ToDecimal(Model6Returnss[e.Position].FloodCessPer.ToString());
                        }
                        else
                        {
                            FloodCessPer = 0;
                        }
                        FloodCessInclusive = Convert.ToInt16(Model6Returnss[e.Position].FloodCessInclusive.ToString());
                        TaxClassID = Convert.ToInt16(Model6Returnss[e.Position].taxclassid.ToString());
                        MRP = Convert.ToDecimal(Model6Returnss[e.Position].mrp.ToString());
                        hsncode = Model6Returnss[e.Position].hsncode.ToString();
                        using (SqliteCommand cmd = bll.connection.CreateCommand())
                        {
                            bll.connection.Open();
                            cmd.CommandText = "select * from  TABLESALESITEM  where ItemId=@ItemId and LID=@LID and VchID=@VchID";
                            cmd.Parameters.AddWithValue("@ItemId", ItemID);
                            cmd.Parameters.AddWithValue("@LID", bll.mLID);
                            cmd.Parameters.AddWithValue("@VchID", bll.mVchID);
                            SqliteDataReader reader = cmd.ExecuteReader();
                            QtyEdit = 1;
                            while (reader.Read())
                            {
                                QtyEdit = Convert.ToDecimal(reader["qty"].ToString());
                            }
                            cmd.Dispose();
                            bll.connection.Close();
                        }
                        dialoguedisplay();
                        Window.SetSoftInputMode(SoftInput.StateHidden);
                    }
                    else if (bll.mParentID == "7")
                    {
                        
                        // Parent "7" needs no customer and loads only name, id, tax, rate, cess
                        // flags and tax class; batch, MRP and HSN code keep their earlier values.
                        var listitem = ls.GetItemAtPosition(e.Position);
                        ItemName = Model6Returnss[e.Position].Name.ToString();
                        ItemID = Convert.ToInt16(Model6Returnss[e.Position].code.ToString());
                        tax = Convert.ToDecimal(Model6Returnss[e.Position].tax.ToString());
                        Rate = Convert.ToDecimal(Model6Returnss[e.Position].rate.ToString());
                        RateInclusive = Model6Returnss[e.Position].RateInclusive.ToString();
                        FloodCessInclusive = Convert.ToInt16(Model6Returnss[e.Position].FloodCessInclusive.ToString());
                        FloodCessPer = Convert.ToDecimal(Model6Returnss[e.Position].FloodCessPer.ToString());
                        TaxClassID = Convert.ToInt16(Model6Returnss[e.Position].taxclassid.ToString());
                        dialoguedisplay();
                        Window.SetSoftInputMode(SoftInput.StateHidden);
                    }
                    else if (bll.mParentID == "14" && bll.mViewMode != "offlineorder")
                    {
                        if (txteditcustomername.Text == "")
                        {
                            Toast.MakeText(this, "Please select the customer", ToastLength.Long).Show();
                            return;
                        }
                        // Parent "14" starts every line at quantity 1 instead of looking up a
                        // saved quantity.
                        var listitem = ls.GetItemAtPosition(e.Position);
                        ItemName = Model6Returnss[e.Position].Name.ToString();
                        ItemID = Convert.ToInt16(Model6Returnss[e.Position].code.ToString());
                        tax = Convert.ToDecimal(Model6Returnss[e.Position].tax.ToString());
                        Rate = Convert.ToDecimal(Model6Returnss[e.Position].rate.ToString());
                        RateInclusive = Model6Returnss[e.Position].RateInclusive.ToString();
                        if (Model6Returnss[e.Position].FloodCessPer.ToString() != "")
                        {
                            FloodCessPer = Convert.ToDecimal(Model6Returnss[e.Position].FloodCessPer.ToString());
                        }
                        else
                        {
                            FloodCessPer = 0;
                        }
                        FloodCessInclusive = Convert.ToInt16(Model6Returnss[e.Position].FloodCessInclusive.ToString());
                        TaxClassID = Convert.ToInt16(Model6Returnss[e.Position].taxclassid.ToString());
                        QtyEdit = 1;
                        dialoguedisplay();
                        Window.SetSoftInputMode(SoftInput.StateHidden);
                    }
                    else if (bll.mViewMode=="offlineorder")
                    {
                        // Opening a saved offline order reuses cart-row fields: the row id becomes
                        // the customer LID, its qty column holds the order number, and Name holds
                        // the customer name.
                        bll.mLID = Convert.ToInt32(bll.CartViewModels[e.Position].id.ToString());
                        bll.mOrderNo = bll.CartViewModels[e.Position].qty.ToString();
                        bll.mLname = bll.CartViewModels[e.Position].Name.ToString();
                        txtviewHeading.Visibility = ViewStates.Gone;
                        btnAdd.Visibility = ViewStates.Gone;
                        try
                        {
                            // msyncsale is set to "2" before getAllList() rebuilds the list for
                            // the chosen order.
                            bll.msyncsale = "2";
                            try
                            {
                                ls.Adapter = new CartViewModelAdapter(this, Resource.Layout.InventoryListView, getAllList());
                                if (cartcount != 0)
                                {
                                    savevisibility();
                                }
                                else
                                {
                                    Toast.MakeText(this, "You Have An Empty Cart", ToastLength.Long).Show();
                                    // This return skips the resets below, so mViewMode and
                                    // mParentID stay "offlineorder" when the cart is empty.
                                    return;
                                }
                            }
                            catch (Exception ex)
                            {
                                Toast.MakeText(this, ex.Message, ToastLength.Long).Show();
                            }
                            // After a successful load, both flags are cleared. A later tap then
                            // matches none of the parent or offline branches unless viewcart is
                            // "1".
                            bll.mViewMode = "";
                            bll.mParentID = "";
                        }
                        catch (Exception ex)
                        {
                            Toast.MakeText(this, ex.Message, ToastLength.Long).Show();
                        }
                    }

                    //Offline Sale
                    else if (bll.mViewMode=="offlinesale")
                    {
                        // An offline sale row also reuses cart-row fields: id is the customer LID
                        // and qty the order number. itemid goes to bll.mMOP, TaxPer to bll.mInvId
                        // and TaxAmount to bll.mCashDiscount.
                        bll.mLID = Convert.ToInt32(bll.CartViewModels[e.Position].id.ToString());
                        bll.mOrderNo = bll.CartViewModels[e.Position].qty.ToString();
                        bll.mLname = bll.CartViewModels[e.Position].Name.ToString();
                        bll.mMOP = bll.CartViewModels[e.Position].itemid.ToString();
                        bll.mInvId = bll.CartViewModels[e.Position].TaxPer.ToString();
                        bll.mCashDiscount = bll.CartViewModels[e.Position].TaxAmount.ToString();
                        // The customer's state decides whether lines added to the sale are
                        // interstate, as when the customer is picked; an empty state counts as 0.
                        using (SqliteCommand cmd = bll.connection.CreateCommand())
                        {
                            bll.connection.Open();
                            cmd.CommandText = "select StateID from customertable where LID=@LID";
                            cmd.Parameters.AddWithValue("@LID", bll.mLID);
                            // Convert.ToString turns a null or DBNull scalar into an empty string,
                            // so a customer with no row in customertable also gets state 0.
                            string state = Convert.ToString(cmd.ExecuteScalar());
                            bll.mCustomerStateID = state == "" ? 0 : Convert.ToInt16(state);
                            // Example: customer state 32 and own state 32 give interstate false,
                            // so display later splits the tax into equal CGST and SGST parts.
                            interstate = bll.mCustomerStateID != bll.mStateID;
                            bll.connection.Close();
                        }
                        txtviewHeading.Visibility = ViewStates.Gone;
                       
                        // mViewMode is cleared before getAllList() and set to "offlinesaleedit"
                        // afterwards, so the next tap enters the edit/delete branch. An empty cart
                        // returns early and leaves mViewMode empty.
                        flag = 1;
                        // flag is 1 only while the customer name box is written from code, and is
                        // lowered straight after.
                        txteditcustomername.Text = bll.mLname;
                        flag = 0;
                        try
                        {
                            bll.msyncsale = "2";
                            bll.mViewMode = "";
                            

                            try
                            {
                                ls.Adapter = new CartViewModelAdapter(this, Resource.Layout.InventoryListView, getAllList());
                                if (cartcount != 0)
                                {
                                    savevisibility();
                                }
                                else
                                {
                                    Toast.MakeText(this, "You Have An Empty Cart", ToastLength.Long).Show();
                                    return;
                                }
                            }
                            catch (Exception ex)
                            {
                                Toast.MakeText(this, ex.Message, ToastLength.Long).Show();
                            }
                            bll.mParentID = "";
                            bll.mViewMode = "offlinesaleedit";
                        }
                        catch (Exception ex)
                        {
                            Toast.MakeText(this, ex.Message, ToastLength.Long).Show();
                        }
                    }
                    else if (bll.mViewMode=="offlinesaleedit")
                    {
                        // In sale-edit mode, a tap asks to delete the tapped line unless
                        // bll.addEdit is "1"; in that case it opens the item for editing from the
                        // item list.
                        if (bll.addEdit != "1")
                        {
                            AlertDialog.Builder alert = new AlertDialog.Builder(this);
                            alert.SetTitle("EVSAVEL ERP CONNECT");
                            alert.SetMessage("Are you sure you want to delete " + bll.CartViewModels[e.Position].Name);
                            // The Yes handler reads e.Position when the button is pressed, so it
                            // deletes the row that was tapped. The item id is converted with
                            // Convert.ToInt16, as in the other branches.
                            alert.SetPositiveButton("Yes", (senderAlert, args) =>
                            {
                                ItemID =Convert.ToInt16(bll.CartViewModels[e.Position].itemid.ToString());
                                deleteitem(ItemID.ToString());
                                // After the delete, TabActivity is finished and started again. A
                                // non-empty cart sets msave to 1; an empty one resets mview and
                                // msave to 0, which re-enables taps. Both cases set edit to "0".
                                if (cartcount != 0)
                                {
                                    
                                    bll.msave = 1;
                                    bll.edit = "0";
                                    Intent intent = new Intent(this, typeof(TabActivity));
                                    this.Finish();
                                    StartActivity(intent);
                                }
                                else
                                {
                                    bll.mview = 0;
                                    bll.msave = 0;
                                    bll.edit = "0";
                                    Intent intent = new Intent(this, typeof(TabActivity));
                                    this.Finish();
                                    StartActivity(intent);
                                }

                            }
                            );
                            alert.SetNegativeButton("Cancel", (senderAlert, args) =>
                            {
                                // Cancel closes the dialog without changing the cart.
                                return;
                            }
                            );
                            Dialog dialog = alert.Create();
                            dialog.Show();
                        }
                        else
                        {
                            // Editing is allowed only while the customer box is visible; otherwise
                            // the tap does nothing.
                            if (txteditcustomername.Visibility == ViewStates.Visible)
                            {
                                if (txteditcustomername.Text == "")
                                {
                                    Toast.MakeText(this, "Please select the customer", ToastLength.Long).Show();
                                    return;
                                }

                                var listitem = ls.GetItemAtPosition(e.Position);
                                ItemName = Model6Returnss[e.Position].Name.ToString();
                                ItemID = Convert.ToInt16(Model6Returnss[e.Position].code.ToString());
                                tax = Convert.ToDecimal(Model6Returnss[e.Position].tax.ToString());
                                Rate = Convert.ToDecimal(Model6Returnss[e.Position].rate.ToString());
                                RateInclusive = Model6Returnss[e.Position].RateInclusive.ToString();
                                if (Model6Returnss[e.Position].FloodCessPer.ToString() != "")
                                {
                                    FloodCessPer = Convert.ToDecimal(Model6Returnss[e.Position].FloodCessPer.ToString());
                                }
                                else
                                {
                                    FloodCessPer = 0;
                                }
                                FloodCessInclusive = Convert.ToInt16(Model6Returnss[e.Position].FloodCessInclusive.ToString());
                                Batchunique = Model6Returnss[e.Position].BatchUnique.ToString();
                                MRP = Convert.ToDecimal(Model6Returnss[e.Position].mrp.ToString());
                                hsncode = Model6Returnss[e.Position].hsncode.ToString();
                               
                                // Here the starting quantity comes from TABLESALESITEMTOSYNC,
                                // keyed by item and by bll.mOrderNo, which the offline-sale branch
                                // took from the row's qty column. With no row it stays 1.
                                using (SqliteCommand cmd = bll.connection.CreateCommand())
                                {
                                    bll.connection.Open();
                                    cmd.CommandText = "select * from  TABLESALESITEMTOSYNC  where ItemId=@ItemId and InvNo=@InvNo";
                                    cmd.Parameters.AddWithValue("@ItemId", ItemID);
                                    cmd.Parameters.AddWithValue("@InvNo", bll.mOrderNo);
                                    SqliteDataReader reader = cmd.ExecuteReader();
                                    QtyEdit = 1;
                                    while (reader.Read())
                                    {
                                        QtyEdit = Convert.ToDecimal(reader["qty"].ToString());
                                    }
                                    cmd.Dispose();
                                    bll.connection.Close();
                                }

                                TaxClassID = Convert.ToInt16(Model6Returnss[e.Position].taxclassid.ToString());
                                dialoguedisplay();
                                Window.SetSoftInputMode(SoftInput.StateHidden);


                            }
                        }


                    }
                    
                }
            }
            catch(Exception ex)
            {
                // A conversion or query error in any branch ends the tap with its message shown.
                Toast.MakeText(this, ex.Message, ToastLength.Long).Show();
            }

        }

        
        /// <summary>
        /// Recomputes the line amounts from txtqty and txtdiscper, and from the fields
        /// originalrate, tax, FloodCessPer, FloodCessInclusive and RateInclusive. The results go
        /// into the amount text boxes. Nothing is done while the quantity box is empty. An empty
        /// bll.mGSTIN with an in-state customer takes the flood cess path; any other case charges
        /// tax only. Every amount is rounded to bll.decimalpoint places, except the CGST, SGST and
        /// IGST shares.
        /// </summary>
        public void display()
        {
            try
            {
                if (txtqty.Text != "")
                {
                    // An empty discount box counts as 0%.
                    if (txtdiscper.Text == "")
                    {
                        discper = 0;
                    }
                    else
                    {
                        discper = Convert.ToDecimal(txtdiscper.Text);
                    }

                    if (bll.edit != "1")
                    {
                        // The discount is a percentage of rate times quantity. For example, rate
                        // 100, qty 3 and 10% give 100*3/100*10 = 30.
                        discount = originalrate * Convert.ToDecimal(txtqty.Text.ToString()) / 100 * discper;
                        discount = Math.Round(discount, bll.decimalpoint);
                    }
                    
                    // When editing, the discount above is skipped, so the discount already held is
                    // shown, and the rate is read back from txtRate.
                    if (bll.edit == "1")
                    {
                        originalrate = Convert.ToDecimal(txtRate.Text);
                    }
                    txtdisc.Text = discount.ToString();
                    txtdiscdispaly.Text = discount.ToString();
                    // Gross is quantity times rate less the discount. For example, 3 at 100 less
                    // 30 gives 270.
                    gross = Convert.ToDecimal(txtqty.Text) * originalrate;
                    gross -= discount;
                    txtgross.Text = Math.Round(gross, bll.decimalpoint).ToString();
                    if (bll.mGSTIN == "" && interstate == false)
                    {
                        if (FloodCessInclusive == 1)
                        {
                            // With both rate and cess inclusive, gross already holds taxable plus
                            // tax plus cess, so each share is gross/(100+tax+cess) times its
                            // percentage. For example, gross 1130, tax 12 and cess 1 give a base
                            // of 10: taxable 1000, tax 120, cess 10, net 1130.
                            if (RateInclusive == "1")
                            {
                                TaxKFC = ((gross / (100 + (tax + FloodCessPer))) * (tax));
                                KFC = ((gross / (100 + (tax + FloodCessPer))) * (FloodCessPer));
                                taxable = (gross / (100 + (tax + FloodCessPer))) * (100);
                                taxable = Math.Round(taxable, bll.decimalpoint);
                                txttaxableamount.Text = taxable.ToString();
                                taxAmt = (Math.Round(TaxKFC, bll.decimalpoint));
                                txttaxamount.Text = taxAmt.ToString();
                                decimal NetAmt = Math.Round((taxable + taxAmt + KFC), bll.decimalpoint);
                                txtNetAmt.Text = NetAmt.ToString();
                                txtKFC.Text = Math.Round(KFC, bll.decimalpoint).ToString();
                            }
                            else
                            {
                                KFC = (FloodCessPer / 100) * gross;                            
                                taxable = gross + KFC;
                                taxable = Math.Round(taxable, bll.decimalpoint);
                                txttaxableamount.Text = taxable.ToString();

                                taxAmt = (gross * ((tax / 100)));
                                taxAmt = (Math.Round(taxAmt, bll.decimalpoint));
                                txttaxamount.Text = taxAmt.ToString();
                                txtNetAmt.Text = (taxable + taxAmt).ToString();
                                txtKFC.Text = Math.Round(KFC, bll.decimalpoint).ToString();                            
                            }
                        }
                        else
                        {
                            // Here the divisor leaves out the cess, so gross splits into taxable
                            // plus tax only, and the cess on the same base is added on top in the
                            // net. For example, gross 1120, tax 12 and cess 1 give base 10:
                            // taxable 1000, tax 120, cess 10, net 1130.
                            if (RateInclusive == "1")
                            {
                                TaxKFC = ((gross / (100 + tax)) * (tax));
                                KFC = ((gross / (100 + tax)) * (FloodCessPer));
                                taxable = (gross / (100 + tax)) * (100);
                                taxable = Math.Round(taxable, bll.decimalpoint);
                                txttaxableamount.Text = taxable.ToString();
                                taxAmt = (Math.Round(TaxKFC, bll.decimalpoint));
                                txttaxamount.Text = taxAmt.ToString();
                                decimal NetAmt = Math.Round((taxable + taxAmt + KFC), bll.decimalpoint);
                                txtNetAmt.Text = NetAmt.ToString();
                                txtKFC.Text = Math.Round(KFC, bll.decimalpoint).ToString();
                            }
                            else
                            {
                                KFC = (FloodCessPer / 100) * gross;                            
                                taxable = gross + KFC;
                                taxable = Math.Round(taxable, bll.decimalpoint);
                                txttaxableamount.Text = taxable.ToString();

                                taxAmt = (gross * ((tax / 100)));
                                taxAmt = (Math.Round(taxAmt, bll.decimalpoint));
                                txttaxamount.Text = taxAmt.ToString();
                                txtNetAmt.Text = (taxable + taxAmt).ToString();
                                txtKFC.Text = Math.Round(KFC, bll.decimalpoint).ToString();                            
                            }
                        }

                    }
                    else
                    {
                        // No cess is computed on this path. With an inclusive rate, gross 1120 at
                        // 12% gives taxable 1000 and tax 120, and the net is the rounded gross
                        // text.
                        if (RateInclusive == "1")
                        {
                            taxable = gross / (100 + tax) * 100;
                            taxable = Math.Round(taxable, bll.decimalpoint);
                            txttaxableamount.Text = taxable.ToString();
                            taxAmt = gross - (gross / (100 + tax) * 100);
                            taxAmt = (Math.Round(taxAmt, bll.decimalpoint));
                            txttaxamount.Text = taxAmt.ToString();
                            txtNetAmt.Text = Convert.ToDecimal(txtgross.Text).ToString();
                        }
                        else
                        {
                            // With an exclusive rate, taxable is gross and tax is added on top.
                            // For example, gross 1000 at 12% gives tax 120 and net 1120.
                            taxable = gross;
                            taxable = Math.Round(taxable, bll.decimalpoint);
                            txttaxableamount.Text = taxable.ToString();

                            taxAmt = (gross * ((tax / 100)));
                            taxAmt = (Math.Round(taxAmt, bll.decimalpoint));
                            txttaxamount.Text = taxAmt.ToString();
                            txtNetAmt.Text = (taxable + taxAmt).ToString();
                        }
                    }
                   
                    // In-state tax is split equally into CGST and SGST, for example 120 into 60
                    // and 60; interstate shows the whole amount as IGST. The halves are not
                    // rounded, so a tax of 0.05 shows 0.025 each.
                    if (interstate == false)
                    {
                        txtcgstdisplay.Text = (taxAmt / 2).ToString();
                        txtsgstdisplay.Text = (taxAmt / 2).ToString();
                    }
                    else
                    {
                        txtigstdisplay.Text = taxAmt.ToString();
                    }
                    
                }
            }
            catch(Exception e)
            {
                // Non-numeric quantity, discount or rate text makes a conversion throw. The
                // message is shown, and boxes after the failing step keep their earlier text.
                Toast.MakeText(this, e.Message, ToastLength.Long).Show();
            }
            
        }
        
    }
}
