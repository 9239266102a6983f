/*
 * Runs the sale, order and receipt entry screen; this class is partial, so some of its methods
 * live elsewhere. OnCreate reads the shared bll values (view mode, save flag, parent ID) to choose
 * the online, offline, saved-cart, receipt or category layout, then attaches the event handlers.
 * The customer is picked from a popup list or created in a second popup. The choice goes into bll
 * fields, which later item counts and saves read, and the interstate flag comes from comparing the
 * customer's state with the company's. The item count comes from a local SQLite table, and each
 * operation opens and closes the shared bll.connection. The save button then sends control to the
 * receipt, order or sale save path.
 */
using Android.App;
using Android.Widget;
using Android.Database;
using Android.Database.Sqlite;
using Android.OS;
using Plugin.DeviceInfo;
using Android.Util;
using Android.Views;
using System;
using Mono.Data.Sqlite;
using System.Text;
using System.Collections.Generic;
using Android.Content;
using System.Linq;
using System.Security.Cryptography;
using System.IO;
using iTextSharp.text.pdf;
using iTextSharp.text;
using Java.Util;
using Android.Support.Design.Widget;
using Android.Graphics;
using Android.Hardware.Fingerprints;
using static Android.Provider.MediaStore;
using Android.Runtime;
using System.Timers;

namespace ERP_CONNECT
{
    [Activity(Label = "TabActivity")]
    public partial class TabActivity : Activity
    {
        TabLayout tabLayout;
        ListView ls;
        EditText txtCusSearch;
        ListView CusList;
        Button btnCart;
        /// <summary>
        /// Written nowhere in the code here; the search state these handlers use lives in the bll
        /// flags instead.
        /// </summary>
        bool search;
         LinearLayout idtabactionbar, idsaveinvoiceno, idsavecustomer, idsavebalance, idsavebottom, idtabSpinner, idlinReceipt, idlinTop, idlinbillAmount, idlinBank, idlinreporttotal, idlinGSTlabel, idlinGSTDisplay, idlinsaveGSTlabel, idlinsaveGSTDisplay, idlintxtedititemname, idlinsavebottomcart, idlinSpinnerMRP, idlinKFC, idlinMMRP;

        TextView txtOrderNo, txtCustomer, txtCustomerBalnce,txtAmount, txtgrossSave, txttotalrateDisc, txtcgst, txtsgst, txtigst, txtcess, txttaxable, txttax,
             txttotalKFC, txtNetAmtSave;
        EditText txteditcustomername;
        Spinner customerSpinner, spinnerReceiptParty, spinnerMOP, spinnerBankName, spinnerReceiptVoucher;

        TextView txtviewHeading;
        TextView txtBillAmount;
        Button btnCancelsave, btnSave, txtNoOfItems, txtviewCart;
        ImageButton btnAdd, btnAddUser;
       
        EditText txtReceiptAmount;
        EditText txtChecqueNo ,txtChecqueDate, txtNarration,txtCustomerSearchReceipt;
        EditText txteditItemaname;
        Spinner VoucheTypeSpinner;
        TextView txtactionbarheading;

        /// <summary>
        /// Per-screen totals and codes; the calculations that fill them are not in the code here.
        /// </summary>
        int categoryID;
        decimal cashsales, receipt, cashreturn, total, rate;
        /// <summary>
        /// These static item fields are shared by every instance of the activity and outlive it. A
        /// value set for one item stays until something overwrites it, including across the
        /// Finish/StartActivity restarts below.
        /// </summary>
        public static string ItemName;
        public static decimal Rate;
        public static int ItemID;
        public static decimal MRP;
        public static string hsncode;
        public static decimal QtyEdit;
        public static decimal tax;
        public static decimal KFC,TaxKFC;
        public static string RateInclusive;
        public static decimal FloodCessPer;
        public static int FloodCessInclusive;
        public static string Batchunique;
        public static string qty;
        public static string edit;
        public static string editable;
        public static int TaxClassID;
        string strMOP,dt;
        Button btnCancel;
        ImageButton imgcartsave, imgcartcancel;
        string companystate;
        string phone, compaystatecode, companyname, kgst, PIN, Address;
        int invid;
        int syncstatus;
        decimal actualrate, originalrate;
        decimal gross, discount, discper, taxable, taxAmt;
        /// <summary>
        /// True when the chosen customer's state ID differs from the company's (bll.mStateID). It
        /// is set on customer pick, on customer creation and on restore in OnCreate.
        /// </summary>
        bool interstate;
        string batchcodevalue;
        LinearLayout idlinMOp;
        Spinner idspinnerMOP;
        /// <summary>
        /// Guards the customer text handlers. 1 is set while a picked customer's name is written
        /// into the text boxes, so the popup is not reopened, and is reset to 0 afterwards. 3 is
        /// set after a new customer is created, so later text changes neither reopen the popup nor
        /// recount items. Any other value lets a text change open the popup.
        /// </summary>
        int flag;

        /// <summary>
        /// The builder and dialog are shared by both popups, so whichever popup was built last is
        /// the one ImgCancel_Click and the pick handler close.
        /// </summary>
        AlertDialog.Builder builder;
        Dialog dialog;
        EditText txtCustomerName, txtCustomerAddress, txtCustomerGSTIN, txtCustomerPhone;
        ImageButton imgCancel, imgSave;

        Switch idswitch;
        ProgressDialog progressDialog;

        EditText txtqty, txtRate;
        Button btnupdatecart, btnplus, btnminus, btnViewCart, btndelete;
        EditText pending;
        EditText txtdisc, txtdiscper, txtcashdisc;
        TextView txtKFC,txtgross, txtdiscdispaly, txttaxableamount, txttaxamount, txtcgstdisplay, txtsgstdisplay, txtigstdisplay, txtNetAmt,txtbatch,txttotal;
        Spinner spinnerBatch,spinnerMRP;

        /// <summary>
        /// The layout branch taken depends on bll state set by the screen that started this
        /// activity. Handlers are attached only at the end, after all the initial text values are
        /// set.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.listAll);
            tabLayout = (TabLayout)FindViewById(Resource.Id.tabs);
            ls = FindViewById<ListView>(Resource.Id.lv);
            btnCart = FindViewById<Button>(Resource.Id.btnCart);

            idtabactionbar = FindViewById<LinearLayout>(Resource.Id.tabactionbar);
            idsavebottom = FindViewById<LinearLayout>(Resource.Id.savebottom);
            idsaveinvoiceno = FindViewById<LinearLayout>(Resource.Id.saveinvoiceno);
            idlinreporttotal = FindViewById<LinearLayout>(Resource.Id.linreporttotal);
            idsavecustomer = FindViewById<LinearLayout>(Resource.Id.savecustomer);
            idsavebalance = FindViewById<LinearLayout>(Resource.Id.savebalance);
            idlinReceipt = FindViewById<LinearLayout>(Resource.Id.linReceipt);
            idlinTop = FindViewById<LinearLayout>(Resource.Id.linTop);
            idlinbillAmount = FindViewById<LinearLayout>(Resource.Id.linbillamount);
            idlinBank = FindViewById<LinearLayout>(Resource.Id.linBank);
            idlintxtedititemname = FindViewById<LinearLayout>(Resource.Id.lintxtedititemname);
            idlinsavebottomcart = FindViewById<LinearLayout>(Resource.Id.linsavebottomcart);
            
            idtabSpinner = FindViewById<LinearLayout>(Resource.Id.tabSpinner);
            
            txtOrderNo = FindViewById<TextView>(Resource.Id.txtOrderNo);
            txtCustomer = FindViewById<TextView>(Resource.Id.txtCustomer);
            txtCustomerBalnce = FindViewById<TextView>(Resource.Id.txtCustomerBalanace);

            txtBillAmount = FindViewById<TextView>(Resource.Id.txtBillAmount);

            txttotal = FindViewById<TextView>(Resource.Id.txttotal);
            
            txteditcustomername = FindViewById<EditText>(Resource.Id.txteditcustomername);
            txtviewHeading = FindViewById<TextView>(Resource.Id.txtHeading);
            txtactionbarheading = FindViewById<TextView>(Resource.Id.txtactionbarheading);
            
            VoucheTypeSpinner = FindViewById<Spinner>(Resource.Id.voucherTypeSpinner);
            spinnerMOP = FindViewById<Spinner>(Resource.Id.MOPpinner);
            spinnerBankName = FindViewById<Spinner>(Resource.Id.BankSpinner);
            spinnerReceiptVoucher = FindViewById<Spinner>(Resource.Id.receiptvoucherTypeSpinner);
            imgcartcancel = FindViewById<ImageButton>(Resource.Id.imgcartcancel);
            imgcartsave= FindViewById<ImageButton>(Resource.Id.imgcartsave);
            txteditItemaname = FindViewById<EditText>(Resource.Id.txteditItemname);
            pending= FindViewById<EditText>(Resource.Id.txtpend);

            txtCustomerSearchReceipt = FindViewById<EditText>(Resource.Id.txtCustomerSearchReceipt);
            txtReceiptAmount = FindViewById<EditText>(Resource.Id.txtReceiptAmount);
            txtChecqueNo = FindViewById<EditText>(Resource.Id.txtChecqueNo);
            txtChecqueDate = FindViewById<EditText>(Resource.Id.txtChecqueDate);
            txtNarration = FindViewById<EditText>(Resource.Id.txtNarration);
        
            txtNoOfItems = FindViewById<Button>(Resource.Id.txtNoOfItems);
            txtviewCart = FindViewById<Button>(Resource.Id.txtviewCart);
            btnAdd = FindViewById<ImageButton>(Resource.Id.btnAdd);
            btnAddUser = FindViewById<ImageButton>(Resource.Id.btnAddUser);

            // The bank row starts hidden; SpinnerMOP_ItemSelected shows it only when "BANK" is
            // chosen.
            idlinBank.Visibility = Android.Views.ViewStates.Gone;

            idswitch = FindViewById<Switch>(Resource.Id.switch24hr);

            idswitch.CheckedChange += Idswitch_CheckedChange;
            // The scanner setting is stored as text. An empty value keeps the current
            // bll.mSwitchChecked, and text that is not a number makes Convert.ToInt16 throw.
            if (prefsq.GetString("barcodescaner", "") != "")
                bll.mSwitchChecked = Convert.ToInt16(prefsq.GetString("barcodescaner", ""));


            // The switch is shown, already on, only when scanning is enabled. When the setting is
            // 0 it is hidden, so scanning cannot be turned on from this screen.
            if (bll.mSwitchChecked == 1)
                idswitch.Checked = true;
            else
                idswitch.Visibility = Android.Views.ViewStates.Gone;

            // Online modes need the server. Without it, a toast is shown and this activity is
            // replaced by headingactivity.
            if (bll.mViewMode == "onlinesale" || bll.mViewMode == "onlinesalereturn" || bll.mViewMode == "onlineorder" || bll.mViewMode == "onlinereceipt" || bll.mViewMode == "closingreport")
            {
                
                if (IsConnected == true)
                {
                    bindOnlineSale();

                }
                else
                {
                  
                    Toast.MakeText(this, "Server Disconnected.Try Again", ToastLength.Long).Show(); ;
                    Intent i = new Intent(this, typeof(headingactivity));
                    // Finish runs before the new activity starts, so Back does not return to this
                    // screen.
                    Finish();
                    StartActivity(i);
                  
                }
                
            }
         
            else if (bll.mViewMode == "offlinesale" || bll.mViewMode == "offlinesalereturn" || bll.mViewMode == "offlineorder" || bll.mViewMode == "offlinereceipt")
            {
                bindOfflineSale();
            }
            else
            {
                // A save flag of 1 means the saved cart should be redisplayed. It is reset to 0 so
                // the next creation takes the normal path.
                if (bll.msave == 1)
                {
                   

                    var cart = getAllList();
                    var adapter = new CartViewModelAdapter(this, Resource.Layout.cart_list_item, cart);
                    ls.Adapter = adapter;

                    savevisibility();
                    bll.msave = 0;
                }
                else
                {
                    // Parent ID "7" builds the receipt screen; Imgcartsave_Click also sends this
                    // ID to addreceipt. It hides the item and cart controls and shows the receipt
                    // panel.
                    if (bll.mParentID == "7")
                    {
                        
                        idlinTop.Visibility = Android.Views.ViewStates.Gone;
                        txtactionbarheading.Visibility = Android.Views.ViewStates.Visible;


                        btnCart.Visibility = Android.Views.ViewStates.Gone;
                        idlinsavebottomcart.Visibility = Android.Views.ViewStates.Gone;
                        btnAdd.Visibility = Android.Views.ViewStates.Gone;

                        
                      
                        idlinReceipt.Visibility = Android.Views.ViewStates.Visible;
                        bindcustomer();

                        
                        bindVoucher();


                        // Only two payment modes are offered. The text "BANK" must match the check
                        // in SpinnerMOP_ItemSelected for the bank row to appear.
                        List<string> paymentModes = new List<string>();
                        paymentModes.Add("CASH");
                        paymentModes.Add("BANK");

                        
                        // With no raw input type the keyboard cannot type into the date; it is set
                        // only through the picker or code.
                        txtChecqueDate.SetRawInputType(Android.Text.InputTypes.Null);
                        txtChecqueDate.RequestFocus();
                        txtChecqueDate.Text = DateTime.Now.ToString("dd-MMM-yyyy");

                        ArrayAdapter adp = new ArrayAdapter(this, Android.Resource.Layout.SimpleDropDownItem1Line, paymentModes);

                        spinnerMOP.Adapter = adp;

                        bindbank();

                        txtChecqueDate.Click += delegate
                        {

                            DateTime day = DateTime.Today;
                            // DatePickerDialog takes a zero-based month, hence Month - 1; for
                            // example, March (3) is passed as 2.
                            DatePickerDialog datePickerDialog = new DatePickerDialog(this, OnDateSet, day.Year, day.Month - 1, day.Day);
                            datePickerDialog.DatePicker.MinDate = day.Millisecond;
                            datePickerDialog.Show();
                        };


                    }
                    else
                    {
                        // Every other parent ID shows the tab layout and loads categories into it.
                        tabvisibility();
                        bindcategory();
                    }
               
                }
               
            }
            // An empty name means no customer has been chosen yet. Otherwise the earlier choice is
            // restored and interstate is recomputed. Because TextChanged is attached later,
            // setting the text here does not open the popup.
            if (bll.mLname != "")
            {
                txteditcustomername.Text = bll.mLname;
                interstate = bll.mCustomerStateID != bll.mStateID;
            }
            // Counts the items already stored for the restored customer and voucher, so the cart
            // button is correct on entry.
            getnoofItems();
            txtReceiptAmount.Text = "0";
            txtChecqueDate.Text = "";
            txtNarration.Text = "";
            txtChecqueNo.Text = "";
            
            // Shows the company code followed by the user name in brackets, for example
            // "ABC(admin)".
            txtactionbarheading.Text = bll.mCompanyCode + "("+bll.mUserName+")";
            tabLayout.TabSelected += TabLayout_TabSelected;
            
            ls.ItemClick += Ls_ItemClick;
            
            btnCart.Click += BtnCart_Click;
            btnAdd.Click += BtnAdd_Click;
            btnAddUser.Click += BtnAddUser_Click;
            txtviewCart.Click += BtnCart_Click;
            VoucheTypeSpinner.ItemSelected += VoucheTypeSpinner_ItemSelected;
            // Both voucher spinners share one handler, so either can change the voucher type.
            spinnerReceiptVoucher.ItemSelected += VoucheTypeSpinner_ItemSelected;
            
            imgcartcancel.Click += Imgcartcancel_Click;
            imgcartsave.Click += Imgcartsave_Click;
            spinnerMOP.ItemSelected += SpinnerMOP_ItemSelected;
            spinnerBankName.ItemSelected += SpinnerBankName_ItemSelected;
            txteditcustomername.TextChanged += Txteditcustomername_TextChanged;
            txteditcustomername.Click += Txteditcustomername_Click;

            txteditItemaname.TextChanged += TxteditItemaname_TextChanged;
            txtCustomerSearchReceipt.Click += TxtCustomerSearchReceipt_Click;
                // Keeps the soft keyboard hidden when the screen opens.
                Window.SetSoftInputMode(SoftInput.StateHidden);
        }
        private void BtnAddUser_Click(object sender, EventArgs e)
        {
            customercreatePOPup();
        }
        private void SpinnerBankName_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            // Looks up the bank by spinner position, which relies on the spinner listing
            // obj.sdataBank in the same order.
            bll.mDrlid = obj.sdataBank.ElementAt(e.Position).Code.ToString();
        }
        private void TxtCustomerSearchReceipt_Click(object sender, EventArgs e)
        {
            // While flag is 1 a customer is being written into the boxes, so the popup is not
            // reopened.
            if (flag != 1)
            {
                customerPOPup(txtCustomerSearchReceipt.Text.ToString());
            }
        }
        private void Txteditcustomername_Click(object sender, EventArgs e)
        {
            if (flag != 1)
            {
                customerPOPup(txteditcustomername.Text.ToString());
            }
        }
        /// <summary>
        /// An empty search clears bll.searchbtncusreceipt before bindcustomer rebuilds the customer
        /// data.
        /// </summary>
        private void TxtCustomerSearchReceipt_TextChanged(object sender, Android.Text.TextChangedEventArgs e)
        {
            if (txtCustomerSearchReceipt.Text == "")
                bll.searchbtncusreceipt = false;
            else
                bll.searchbtncusreceipt = true;
            bindcustomer();
        }

        /// <summary>
        /// Keeps the popup's edit boxes in fields because ImgSave_Click reads them later. Save and
        /// cancel both close the dialog stored in the shared dialog field.
        /// </summary>
        public void customercreatePOPup()
        {
            View view = LayoutInflater.Inflate(Resource.Layout.CreateCustomer, null);
            builder = new AlertDialog.Builder(this);
            builder.SetView(view);
            txtCustomerName = (EditText)view.FindViewById(Resource.Id.txtLedgername);
            txtCustomerAddress = (EditText)view.FindViewById(Resource.Id.txtcontactadd);
            txtCustomerGSTIN = (EditText)view.FindViewById(Resource.Id.txtGSTIN);
            txtCustomerPhone = (EditText)view.FindViewById(Resource.Id.txtContact);

            imgCancel = (ImageButton)view.FindViewById(Resource.Id.imgcancelCustomer);
            imgSave = (ImageButton)view.FindViewById(Resource.Id.imgsaveCustomer);
            dialog = builder.Create();
            dialog = builder.Show();

            imgSave.Click += ImgSave_Click;
            imgCancel.Click += ImgCancel_Click;
        }
        /// <summary>
        /// Adds a customer only when no row has the same name and phone. The new customer is made
        /// current with LID -200, the company's own state, group CUSTOMER and a zero balance.
        /// </summary>
        private void ImgSave_Click(object sender, EventArgs e)
        {
            try
            {
                using (SqliteCommand cmd = bll.connection.CreateCommand())
                {
                    bll.connection.Open();
                    // The duplicate check needs an exact match on both name and phone; a different
                    // phone with the same name counts as new.
                    cmd.CommandText = "SELECT count(_Id) as count from customertable where Lname=@Lname and Phone=@Phone";
                    cmd.Parameters.AddWithValue("@Lname", txtCustomerName.Text.ToString());
                    cmd.Parameters.AddWithValue("@Phone", txtCustomerPhone.Text.ToString());
                       SqliteDataReader r = cmd.ExecuteReader(); 
                    r.Read();
                    // count(_Id) always returns one row, so a single Read is enough.
                    int count = Convert.ToInt16(r["count"].ToString());
                    cmd.Dispose();
                    if(count==0)
                    { 
                    cmd.Parameters.Clear();
                    cmd.CommandText = "insert into customertable(Lname,Address,Phone,LID,StateID,GSTIN,GroupName,blnBank,currentbalance)values(@Lname,@Address,@Phone,'-200',@StateID,@GSTIN,'CUSTOMER','0','0')";
                    cmd.Parameters.AddWithValue("@Lname", txtCustomerName.Text.ToString().Replace("'", string.Empty));
                    cmd.Parameters.AddWithValue("@Address", txtCustomerAddress.Text.ToString().Replace("'", string.Empty));
                    cmd.Parameters.AddWithValue("@Phone", txtCustomerPhone.Text.ToString());
                    cmd.Parameters.AddWithValue("@StateID", bll.mStateID.ToString());
                    cmd.Parameters.AddWithValue("@GSTIN", txtCustomerGSTIN.Text.ToString());
                    cmd.ExecuteNonQuery();

                    // These bll fields make the new customer current for counting and saving. The
                    // LID matches the -200 written into the row.
                    bll.mLname = txtCustomerName.Text;
                    bll.mLID = -200;
                    bll.mGSTIN = txtCustomerGSTIN.Text;
                    bll.mCustomerStateID = bll.mStateID;
                    bll.mpartyphone = txtCustomerPhone.Text;
                    bll.mpartyaddress = txtCustomerAddress.Text;
                    // The new row takes the company's state, so the sale cannot be interstate.
                    interstate = false;
                        // Flag 3 stops the name text change just below from opening the customer
                        // popup.
                        flag = 3;
                        txteditcustomername.Text = bll.mLname;
                        txteditcustomername.SetSelection(txteditcustomername.Text.Length);
                        // The new customer's balance starts at zero, as its row does.
                        bll.mCurrentbalance = 0;
                        decimal rem = Convert.ToDecimal(bll.mCurrentbalance);
                        rem = Math.Round(rem, bll.decimalpoint);
                        pending.Visibility = Android.Views.ViewStates.Visible;
                        pending.Text = "Current Balance : " + rem.ToString();

                    }
                    else
                    {
                        Toast.MakeText(this, "User already exists", ToastLength.Long).Show(); 
                    }  

                    // The connection is closed here on success; the catch block closes it on
                    // failure.
                    bll.connection.Close();
                }
                // Runs after both the insert and the duplicate toast; on an exception the dialog
                // stays open and the error is shown.
                dialog.Cancel();

            }
            catch (Exception x)
            {
                var msg = x.Message;
                // Closes the shared connection so the next operation can open it again, then shows
                // the error text.
                bll.connection.Close();
                Toast.MakeText(this, msg, ToastLength.Long).Show();
            }
        }

        private void ImgCancel_Click(object sender, EventArgs e)
        {
            dialog.Cancel();

        }
        /// <summary>
        /// bindcustomer fills obj.sdataCustomer before the list adapter is built from it. Typing in
        /// the search box refilters the list and a tap picks a customer.
        /// </summary>
        public void customerPOPup(string name)
        {
            View view = LayoutInflater.Inflate(Resource.Layout.Ledger, null);
            
            builder = new AlertDialog.Builder(this);
            builder.SetView(view);
            txtCusSearch = (EditText)view.FindViewById(Resource.Id.txtLedgersearch);
            CusList = (ListView)view.FindViewById(Resource.Id.lv);

            txtCusSearch.SetSelection(txtCusSearch.Text.Length);
            bindcustomer();

            // The adapter shows obj.sdataCustomer directly, so list positions match indexes in
            // that list.
            ArrayAdapter adp = new ArrayAdapter(this, Android.Resource.Layout.SimpleDropDownItem1Line, obj.sdataCustomer);
            CusList.Adapter = adp;
            getnoofItems();
            dialog = builder.Create();
            dialog = builder.Show();

            CusList.ItemClick += CusList_ItemClick;
            txtCusSearch.TextChanged += TxtCusSearch_TextChanged;
        }

        private void CusList_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            var item = CusList.GetItemAtPosition(e.Position);

            // The tapped position indexes obj.sdataCustomer, which the current adapter was built
            // from.
            bll.mLname = obj.sdataCustomer[e.Position].Name;
            bll.mLID = Convert.ToInt32(obj.sdataCustomer[e.Position].Code.ToString());

            bll.mGSTIN = obj.sdataCustomer[e.Position].ccid.ToString();
            // Loads the picked customer's phone and address, which a saved bill stores.
            getcompanydetails();
            // An empty state ID becomes 0. That marks the sale as interstate unless the company
            // state is also 0.
            if (obj.sdataCustomer[e.Position].StateID.ToString() == "")
            {
                bll.mCustomerStateID = 0;

            }
            else
            {
                bll.mCustomerStateID = Convert.ToInt16(obj.sdataCustomer[e.Position].StateID.ToString());
            }
            if (bll.mCustomerStateID == bll.mStateID)
                interstate = false;
            else
                interstate = true;
            // An empty balance is treated as zero, so the display shows 0.
            if (obj.sdataCustomer[e.Position].balance.ToString() == "")
            {
                bll.mCurrentbalance = 0;

            }
            else
                bll.mCurrentbalance = Convert.ToDouble(obj.sdataCustomer[e.Position].balance.ToString());
            // Flag 1 keeps the TextChanged handlers from reopening the popup while both name boxes
            // are filled. It goes back to 0 once the dialog is closed, so later typing opens the
            // popup again.
            flag = 1;
            txteditcustomername.Text = bll.mLname;
            txteditcustomername.SetSelection(txteditcustomername.Text.Length);

            txtCustomerSearchReceipt.Text = bll.mLname;
            txtCustomerSearchReceipt.SetSelection(txtCustomerSearchReceipt.Text.Length);
            // The balance is rounded to the company's decimal places; for example, 1234.5678 with
            // 2 places shows as "Current Balance : 1234.57".
            decimal rem = Convert.ToDecimal(bll.mCurrentbalance);
            rem = Math.Round(rem, bll.decimalpoint);
            pending.Visibility= Android.Views.ViewStates.Visible;
            pending.Text = "Current Balance : " + rem.ToString();
            // Recounts the items, because the count is per customer (LID).
            getnoofItems();
            dialog.Dismiss();
            dialog.Cancel();
            flag = 0;

        }

        /// <summary>
        /// Each keystroke sets the search flag from whether the text is empty, rebinds the customer
        /// data and replaces the list adapter.
        /// </summary>
        private void TxtCusSearch_TextChanged(object sender, Android.Text.TextChangedEventArgs e)
        {
            if (txtCusSearch.Text == "")
                bll.searchbtncus = false;
            else
                bll.searchbtncus = true;
            bindcustomer();
            ArrayAdapter adp = new ArrayAdapter(this, Android.Resource.Layout.SimpleDropDownItem1Line, obj.sdataCustomer);
            CusList.Adapter = adp;
        }


        /// <summary>
        /// Only the shared bll value is updated; the stored preference is not written here. Focus
        /// moves to the item box so scanner input lands in it.
        /// </summary>
        private void Idswitch_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            if (idswitch.Checked)
            {
                txteditItemaname.Hint = "Scaning Mode Enabled";
                bll.mSwitchChecked = 1;
                txteditItemaname.RequestFocus();
            }
            else
            {
                txteditItemaname.Hint = "Enter ItemName To Search";
                bll.mSwitchChecked = 0; 
            }

        }

        /// <summary>
        /// Any non-empty text switches to search mode and reloads the item list through
        /// getAllNotes. Clearing the text leaves the last list on screen.
        /// </summary>
        private void TxteditItemaname_TextChanged(object sender, Android.Text.TextChangedEventArgs e)
        {
            if (txteditItemaname.Text != "")
            {
                bll.searchbtn = true;
                var note2 = getAllNotes();
                var adapter = new Model6Adapter(this, Resource.Layout.cart_list_item, note2);

                ls.Adapter = adapter;
            }

        }
        /// <summary>
        /// Counts the rows for the current customer (LID) and voucher. It uses temptable for parent
        /// ID "14" and TABLESALESITEM otherwise. A null voucher ID is first replaced by "0".
        /// </summary>
        public void getnoofItems()
        {
            try {
                bll.connection.Open();

                if (bll.mVchID == null)
                    bll.mVchID = "0";
                using (SqliteCommand cmd = bll.connection.CreateCommand())
                {
                    if (bll.mParentID == "14")
                        cmd.CommandText = "SELECT count(_Id) as Id from temptable  where LID=@LID and VchID=@VchID";
                    else
                        cmd.CommandText = "SELECT count(_Id) as Id from TABLESALESITEM  where LID=@LID and VchID=@VchID";
                    cmd.Parameters.AddWithValue("@LID", bll.mLID);
                    cmd.Parameters.AddWithValue("@VchID", bll.mVchID);

                    SqliteDataReader reader = cmd.ExecuteReader();

                    while (reader.Read())
                    {

                        // An empty count leaves bll.mnoofitems at its previous value.
                        if (reader["Id"].ToString() != "")
                        {
                            bll.mnoofitems = Convert.ToInt16(reader["Id"].ToString());
                        }
                    }
                    bll.connection.Close();
                }
                // For example, a count of 3 shows as "3   Items".
                txtNoOfItems.Text = bll.mnoofitems.ToString() + "   Items";
            }
            catch (Exception e)
            {
                var msg = e.Message;
                bll.connection.Close();
            }
        }

        /// <summary>
        /// Flag 3 (just created) skips everything. Otherwise the popup opens unless a pick is in
        /// progress, and the item count is refreshed.
        /// </summary>
        private void Txteditcustomername_TextChanged(object sender, Android.Text.TextChangedEventArgs e)
        {
            if (flag != 3)
            {
                if (flag != 1)
                {
                    customerPOPup(txteditcustomername.Text.ToString());
                }
                getnoofItems();
            }
        }

        /// <summary>
        /// The bank row is shown only for "BANK"; any other mode hides it again.
        /// </summary>
        private void SpinnerMOP_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                if (spinnerMOP.SelectedItem.ToString() == "BANK")
                {
                    idlinBank.Visibility = Android.Views.ViewStates.Visible;
                }
                else
                    idlinBank.Visibility = Android.Views.ViewStates.Gone;
            }
            catch (Exception ex)
            {
                Toast.MakeText(this, ex.Message, ToastLength.Long).Show();

            }
        }
        private void OnDateSet(object sender, DatePickerDialog.DateSetEventArgs e)
        {

            // Writes the picked date in the same day-month name-year format used when the receipt
            // screen opens.
            txtChecqueDate.Text = e.Date.ToString("dd-MMM-yyyy");

        }

        /// <summary>
        /// Resets the view-cart flag, then routes by parent ID. "7" saves a receipt. "14" runs
        /// InsertAndSaveTask unless the print mode is "offlineorder", in which case the screen
        /// restarts. Other IDs open the save dialogue, except in "offlineorder" mode, which
        /// restarts the screen in offline order mode.
        /// </summary>
        private void Imgcartsave_Click(object sender, EventArgs e)
        {
            try {
                bll.viewcart = "0";
                if (bll.mParentID == "7")
                    addreceipt();
                else
                {
                    if(bll.mParentID=="14")
                    {
                        if (bll.mPrint != "offlineorder")
                        {
                            InsertAndSaveTask(this, EventArgs.Empty);
                        }
                        else
                        {
                            // The shared bll values are set before StartActivity so the new
                            // OnCreate takes the offline order branch and calls bindOfflineSale.
                            Intent i = new Intent(this, typeof(TabActivity));
                            bll.mParentID = "14";
                            bll.mview = 0;
                            bll.mPrint = "offlineorder";
                            bll.mViewMode = "offlineorder";
                            Finish();
                            StartActivity(i);
                        }
                    }
                    else
                    { 
                    // Both of the first two branches open the save dialogue. For example,
                    // "offlinesale" fails the first test but passes the second, and only
                    // "offlineorder" reaches the restart.
                    if (bll.mPrint != "offlinesale" & bll.mPrint!= "offlineorder")
                        savedialogue();
                    else if(bll.mPrint != "offlineorder")
                        savedialogue();
                    else
                        {
                            Intent i = new Intent(this, typeof(TabActivity));
                            bll.mParentID = "14";
                            bll.mview = 0;
                            bll.mPrint = "offlineorder";
                            bll.mViewMode = "offlineorder";
                            Finish();
                            StartActivity(i);
                        }
                    }
                }
            } catch (Exception ex)
            {
                Toast.MakeText(this, ex.Message, ToastLength.Long).Show();

            }
        }
    }
}
