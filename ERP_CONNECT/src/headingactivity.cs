/*
 * Runs the app's home screen after login. It shows the company code and user name, an image slider
 * and a grid of buttons. Most buttons set static fields on bll and then replace this activity with
 * TabActivity or ReportActivity, which read those fields, so the fields must be set before
 * StartActivity. Other handlers sync local data with the server on a background thread through
 * sqconnection, or open dialogs. The settings dialog reads and writes the default shared
 * preferences. The sync-log dialog compares preference counts with row counts from the shared
 * SQLite connection in bll.connection.
 */
using System;
using System.IO;
using Android.App;
using Android.OS;
using Android.Widget;
using Mono.Data.Sqlite;
using Environment = System.Environment;
using Path = System.IO.Path;
using Android.Content;
using Android.Content.PM;
using Android.Net;
using Android.Preferences;
using Android.Graphics;
using System.Collections.Generic;
using static Android.Widget.AdapterView;
using System.Linq;
using System.Threading.Tasks;
using Android.Support.V4.View;
using Android.Support.V4.App;
using Android;
using Android.Graphics.Drawables;
using ERP_CONNECT;
using Android.Support.V4.Content;
using Android.Hardware.Usb;
using Android.Hardware.Camera2;
using Android.Support.Design.Widget;
using Android.Support.V4.Widget;
using System.Text;
using Plugin.DeviceInfo;
using iTextSharp.text.pdf;
using Android.Runtime;
using Android.Icu.Text;
using iTextSharp.text;
using Android.Views;

namespace ERP_CONNECT
{
    /// <summary>
    /// Each navigation handler calls Finish before StartActivity. Finish only schedules teardown,
    /// so the next activity still starts, and this screen is not left underneath it.
    /// </summary>
    [Activity(Label = "headingactivity")]
    public class headingactivity : Activity
    {
        /// <summary>
        /// Static, so it always points at the pager of the most recently created instance; each
        /// OnCreate overwrites it.
        /// </summary>
        public static ViewPager viewpager;
        ImageButton imgsales;
        TextView txtsales,txtsalesreturn;
        ImageButton imgsalesreturn;
        ImageButton imgorder;
        TextView txtorder;
        TextView txtactionbarheading,txtPrintCopies;
        Switch switchzerostock,switchCreateNewCustomer,switchItemNameSearch;
        Switch switchbarcode, switchfinger,switchLocation;
        Spinner spinnerPrintScheme, spinnerReturncheme, spinnerOrderScheme, spinnerReceiptScheme;
        ImageButton imgsavedSale;
        TextView txtsavedSale;
        ImageButton imgofflineSale;
        TextView txtofflineSale;
        ImageButton imgofflineSaleReturn;
        TextView txtofflineSaleReturn;
        ImageButton imgonlineSaleReturn;
        TextView txtonlineSaleReturn;
        ImageButton imgonlineOrder;
        TextView txtonlineOrder;
        ImageButton imgofflineOrder;
        TextView txtofflineOrder;
        ImageButton imgReceipt;
        TextView txtReceipt;
        ImageButton imgupload;
        TextView txtupload;
        ImageButton imgBtnSettings;
        ImageButton imgBtnrefresh;
        ImageButton imgofflinereceipt;
        ImageButton imgbtnreport,imgsync;
        EditText txtcompanyName, txtAddress, txtPhone, txtFooter, txtSalesMan;
        /// <summary>
        /// Shared by the sync-log and settings dialogs; each of those calls replaces it with a new
        /// builder.
        /// </summary>
        AlertDialog.Builder builder;
        Android.Support.Design.Widget.TabLayout tablayout;
        LinearLayout idlinPrint;
        LinearLayout idlinGeneral;
        LinearLayout idlinBottom;
        LinearLayout idlinGeneral2;
        /// <summary>
        /// Holds the sync-log dialog returned by Show, which is the instance actually on screen.
        /// </summary>
        Dialog dialog;
        int count;
        /// <summary>
        /// Kept in a field so the catch blocks of the sync and refresh handlers can dismiss the
        /// spinner they opened.
        /// </summary>
        Android.App.ProgressDialog progressDialog;

        /// <summary>
        /// Read once when the instance is constructed, from the application context. The settings
        /// dialog reads these keys and Imgsave_Click writes them. synclog also reads count keys
        /// that nothing in this class writes.
        /// </summary>
        ISharedPreferences prefs = PreferenceManager.GetDefaultSharedPreferences(Application.Context);
        /// <summary>
        /// Binds every view of the heading layout, sets the title, attaches the slider adapter and
        /// wires one click handler per button. Nothing here touches the network or the database.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.heading);

            imgsales = FindViewById<ImageButton>(Resource.Id.btnsales);
            txtsales = FindViewById<TextView>(Resource.Id.txtSales);

            txtactionbarheading = FindViewById<TextView>(Resource.Id.txtactionbarheading);
            // Upper-cases only the company code. For example, company code "ab1" and user "u1"
            // give "AB1(u1)".
            txtactionbarheading.Text = bll.mCompanyCode.ToUpper()+"("+bll.mUserName+")";


            imgsales = FindViewById<ImageButton>(Resource.Id.btnsales);
            txtsales = FindViewById<TextView>(Resource.Id.txtSales);

            imgsalesreturn = FindViewById<ImageButton>(Resource.Id.btnSalesreturn);
            txtsalesreturn = FindViewById<TextView>(Resource.Id.txtSalesreturn);

            imgorder = FindViewById<ImageButton>(Resource.Id.btnOrder);
            txtorder = FindViewById<TextView>(Resource.Id.txtOrder);
     
            imgsavedSale = FindViewById<ImageButton>(Resource.Id.btnsaveSale);
            txtsavedSale = FindViewById<TextView>(Resource.Id.txtsaveSale);
            imgsavedSale = FindViewById<ImageButton>(Resource.Id.btnsaveSale);
            txtsavedSale = FindViewById<TextView>(Resource.Id.txtsaveSale);
            
            imgofflineSale = FindViewById<ImageButton>(Resource.Id.btnofflineSale);
            imgBtnSettings = FindViewById<ImageButton>(Resource.Id.btnSettings);
            txtofflineSale = FindViewById<TextView>(Resource.Id.txtOfflineSale);

            imgofflineSaleReturn = FindViewById<ImageButton>(Resource.Id.btnofflineSaleReturn);
            txtofflineSaleReturn = FindViewById<TextView>(Resource.Id.txtofflineSaleReturn);

            imgonlineSaleReturn = FindViewById<ImageButton>(Resource.Id.btnonlineSaleReturn);
            txtonlineSaleReturn = FindViewById<TextView>(Resource.Id.txtonlineSaleReturn);

            imgonlineOrder = FindViewById<ImageButton>(Resource.Id.btnonlineOrder);
            imgsync = FindViewById<ImageButton>(Resource.Id.btnUpdate);
            txtonlineOrder = FindViewById<TextView>(Resource.Id.txtonlineOrder);

            imgofflineOrder = FindViewById<ImageButton>(Resource.Id.btnofflineOrder);
            txtofflineOrder = FindViewById<TextView>(Resource.Id.txtofflineOrder);
            
            imgReceipt = FindViewById<ImageButton>(Resource.Id.btnReceipt);
            txtReceipt = FindViewById<TextView>(Resource.Id.txtReceipt);

            imgupload = FindViewById<ImageButton>(Resource.Id.btnupload);
            imgBtnrefresh = FindViewById<ImageButton>(Resource.Id.btnrefresh);
            imgofflinereceipt = FindViewById<ImageButton>(Resource.Id.btnofflinereceipt);
            imgbtnreport = FindViewById<ImageButton>(Resource.Id.imgbtnreport);
            txtupload = FindViewById<TextView>(Resource.Id.txtupload);

            viewpager = FindViewById<ViewPager>(Resource.Id.myviewpager);
            ImageSliderAdapter adapter = new ImageSliderAdapter(this);
            viewpager.Adapter = adapter;
            // Padding is in pixels: 50 on the left and right, none on top or bottom.
            viewpager.SetPadding(50, 0, 50, 0);

            // Each button gets exactly one handler. The layout ids used here must match those in
            // the heading layout, or FindViewById returns null and the subscription throws.
            imgsales.Click += salesclick;
            imgsalesreturn.Click += Imgsalesreturn_Click;
            imgorder.Click += Imgorder_Click;
            imgsavedSale.Click += ImgsavedSale_Click;
            imgofflineSale.Click += ImgofflineSale_Click;
            imgonlineSaleReturn.Click += ImgonlineSaleReturn_Click;
            imgofflineSaleReturn.Click += ImgofflineSaleReturn_Click;
            imgonlineOrder.Click += ImgonlineOrder_Click;
            imgofflineOrder.Click += ImgofflineOrder_Click;
            imgReceipt.Click += ImgReceipt_Click;
            imgupload.Click += Imgupload_Click;
            imgBtnSettings.Click += ImgBtnSettings_Click1;
            imgBtnrefresh.Click += ImgBtnrefresh_Click;
            imgofflinereceipt.Click += Imgofflinereceipt_Click;
            imgbtnreport.Click += Imgbtnreport_Click;
            imgsync.Click += Imgsync_Click;


        }

        /// <summary>
        /// Uploads pending sales, orders and receipts without rebuilding local tables. If no
        /// connected network is found, it does nothing and shows no message.
        /// </summary>
        private async void Imgsync_Click(object sender, EventArgs e)
        {
            try
            {
                // The permission request is asynchronous, so the code does not wait for the user's
                // answer before querying connectivity below. Request code 1 is not handled in this
                // class.
                if (ContextCompat.CheckSelfPermission(this, Manifest.Permission.AccessNetworkState) != Permission.Granted)
                {
                    ActivityCompat.RequestPermissions(this, new String[] { Manifest.Permission.AccessNetworkState }, 1);
                }
                //checking if the system is connected to mobile data or wifi
                ConnectivityManager cm = (ConnectivityManager)GetSystemService(ConnectivityService);
                NetworkInfo networkInfo = cm.ActiveNetworkInfo;
                // Online only when an active network exists and reports itself connected; a null
                // network counts as offline.
                bool isOnline = networkInfo != null && networkInfo.IsConnected;
                if (isOnline)
                {
                    progressDialog = ProgressDialog.Show(this, "", "Syncing...", true);
                    progressDialog.SetProgressStyle(ProgressDialogStyle.Spinner);
                    progressDialog.Indeterminate = true;
                    // Awaiting keeps the spinner up until the background work, including the toast
                    // it posts, has finished.
                    await upload();
                    progressDialog.Dismiss();
                }
            }
            catch (Exception ex)
            {
                progressDialog.Dismiss();
            }
        }
        /// <summary>
        /// Runs the three sync calls one after another on a thread-pool thread, so the UI thread
        /// stays responsive. It uses its own sqconnection instance. Each call gets the same cloud
        /// name, company code, voucher ID and user name from the static bll fields.
        /// </summary>
        private async Task upload()
        {
            await Task.Run(() =>
            {
                sqconnection objsqconnection = new sqconnection();
                objsqconnection.sync(bll.mCloudName, bll.mCompanyCode, bll.mVchID, bll.mUserName.ToString());
                objsqconnection.syncorder(bll.mCloudName, bll.mCompanyCode, bll.mVchID, bll.mUserName.ToString());
                objsqconnection.syncReceipt(bll.mCloudName, bll.mCompanyCode, bll.mVchID, bll.mUserName.ToString());
                // Toasts must be shown from the UI thread, hence RunOnUiThread from inside the
                // background task.
                RunOnUiThread(() => Toast.MakeText(this, "Sync Done", ToastLength.Long).Show());
            });
            
        }

        /// <summary>
        /// Opens ReportActivity in "closingreport" mode with mview set to 1; both statics are read
        /// by the next screen.
        /// </summary>
        private void Imgbtnreport_Click(object sender, EventArgs e)
        {
            Intent intent = new Intent(this, typeof(ReportActivity));
            bll.mViewMode = "closingreport";
            bll.mview = 1;
            Finish();
            StartActivity(intent);
        }

        /// <summary>
        /// Uses parent ID "7" with mode "offlinereceipt". Parent ID "7" is shared by the receipt,
        /// online-receipt and online-sale buttons; only the view mode and mview tell them apart.
        /// </summary>
        private void Imgofflinereceipt_Click(object sender, EventArgs e)
        {
            Intent intent = new Intent(this, typeof(TabActivity));
            bll.mParentID = "7";
            bll.mview = 1;
            bll.mViewMode = "offlinereceipt";
            Finish();
            StartActivity(intent);
        }

        /// <summary>
        /// Shows a dialog that compares two sets of numbers. The "new" column comes from preference
        /// keys. The "old" column comes from counting rows in the local SQLite tables.
        /// ImgBtnrefresh_Click calls it after every refresh attempt. Its OK button leaves for the
        /// login screen.
        /// </summary>
        public void synclog()
        {
            try
            {
                View view = LayoutInflater.Inflate(Resource.Layout.synclog, null);
                builder = new AlertDialog.Builder(this);
                builder.SetView(view);            
                dialog = builder.Create();
                // Show builds and displays a dialog from the builder, and that displayed instance
                // is the one stored in the field.
                dialog = builder.Show();
                TextView companyName = (TextView)view.FindViewById(Resource.Id.txtsclog);
                TextView companyCod = (TextView)view.FindViewById(Resource.Id.txtcom);
                TextView date = (TextView)view.FindViewById(Resource.Id.txtdate);
                TextView newTotalItem = (TextView)view.FindViewById(Resource.Id.txtNewTotalItem);
                TextView newStockItem = (TextView)view.FindViewById(Resource.Id.txtNewStockItem);
                TextView newZeroStockItem = (TextView)view.FindViewById(Resource.Id.txtNewZeroStockItem);
                TextView newLedger = (TextView)view.FindViewById(Resource.Id.txtNewLedger);
                TextView oldtotalItem = (TextView)view.FindViewById(Resource.Id.txtOldTotalItem);
                TextView oldStockItem = (TextView)view.FindViewById(Resource.Id.txtOldStockItem);
                TextView oldZeroStockItem = (TextView)view.FindViewById(Resource.Id.txtOldZeroStockItem);
                TextView oldLedger = (TextView)view.FindViewById(Resource.Id.txtOldLedger);
                ImageButton yesBtn = (ImageButton)view.FindViewById(Resource.Id.updateBtn);
                companyName.Text = bll.mCloudName;
                companyCod.Text = bll.mCompanyCode;
                // Day-month-year with 24-hour time, taken from the device clock at the moment the
                // dialog opens.
                date.Text = System.DateTime.Now.ToString("dd-MM-yyyy HH:mm");

                // If a key is missing, the text field shows an empty string rather than zero.
                string stockitemvalue = prefs.GetString("stockItem", "");
                string zerostockitemvalue = prefs.GetString("ZeroStockItem", "");
                string totalledgervalue = prefs.GetString("TotalLedger", "");
                string totalitemvalue = prefs.GetString("TotalItem", "");
                newStockItem.Text = stockitemvalue;
                newTotalItem.Text = totalitemvalue;
                newZeroStockItem.Text = zerostockitemvalue;
                newLedger.Text = totalledgervalue;

                // All counts start at 0, so a query that returns no row leaves the displayed value
                // at 0.
                int TotalItem = 0, stockItems=0, zeroStockItems=0,Ledger=0;
                using (var command = bll.connection.CreateCommand())
                {
                    // bll.connection is a static connection shared with other code. The finally
                    // block closes it even when one of the queries throws.
                    bll.connection.Open();
                    command.CommandText = "select count(_Id) as TotalItem from itemtable";
                    SqliteDataReader reader = command.ExecuteReader();
                    if (reader.HasRows)
                    {
                        // Convert.ToInt16 limits each count to 32767. A larger table throws
                        // OverflowException, which is caught and shown as a toast, and the rest of
                        // the dialog is left unfilled.
                        TotalItem = Convert.ToInt16(reader["TotalItem"].ToString());
                    }
                    command.Dispose();

                    // Items are split by QOH. Rows where QOH is NULL match neither QOH>0 nor
                    // QOH<=0 in SQL, so the two split counts can add up to less than the total.
                    // For example, 10 items with 6 positive, 3 non-positive and 1 NULL give counts
                    // of 10, 6 and 3.
                    command.CommandText = "select count(_Id) as TotalItem from itemtable where QOH>0";
                    SqliteDataReader reader1 = command.ExecuteReader();
                    if (reader1.HasRows)
                    {
                        stockItems = Convert.ToInt16(reader1["TotalItem"].ToString());
                    }
                    command.Dispose();
                  
                    command.CommandText = "select count(_Id) as TotalItem from itemtable where QOH<=0";
                    SqliteDataReader reader2 = command.ExecuteReader();
                    if (reader2.HasRows)
                    {
                        zeroStockItems = Convert.ToInt16(reader2["TotalItem"].ToString());
                    }
                    command.Dispose();

                    // Counts rows in customertable and reports them as the ledger count.
                    command.CommandText = "select count(_Id) as Ledger from customertable";
                    SqliteDataReader reader3 = command.ExecuteReader();
                    if (reader3.HasRows)
                    {
                        Ledger = Convert.ToInt16(reader3["Ledger"].ToString());
                    }
                }
                oldtotalItem.Text = TotalItem.ToString(); ;
                oldStockItem.Text = stockItems.ToString();
                oldZeroStockItem.Text = zeroStockItems.ToString();
                oldLedger.Text = Ledger.ToString();
                // The handler is attached after the dialog is already showing; the button only
                // works once this line has run without an exception.
                yesBtn.Click += BtnOK_ClickAsync;
            }
            catch (Exception ex)
            {
                Toast.MakeText(this, ex.Message, ToastLength.Long).Show();
            }
            finally
            {
                bll.connection.Close();
            }
        }

        /// <summary>
        /// Leaves the sync log by replacing this activity with the login screen, so the user logs
        /// in again after a refresh.
        /// </summary>
        private async void BtnOK_ClickAsync(object sender, EventArgs e)
        {
            Intent loginintent = new Intent(this, typeof(loginactivity));
            Finish();
            StartActivity(loginintent);
        }

        /// <summary>
        /// Runs the full sync under a spinner when a network is connected, and shows a toast
        /// otherwise. Either way it then opens synclog, so an offline attempt still shows the
        /// current local counts.
        /// </summary>
        private async void ImgBtnrefresh_Click(object sender, EventArgs e)
        {
            try
            {
                progressDialog = ProgressDialog.Show(this, "", "Please wait while updating...", true);
                progressDialog.SetProgressStyle(ProgressDialogStyle.Spinner);
                progressDialog.Indeterminate = true;


                if (IsConnected)
                {
                    // Errors inside sync are caught and toasted on its own background thread. So
                    // this await normally completes, and the code goes on to the sync log.
                    await sync();
                    
                }
                else
                {
                    Toast.MakeText(this, "Server Disconnected", ToastLength.Long).Show();
                    progressDialog.Dismiss();
                }
                progressDialog.Dismiss();
                synclog();
            }
            catch (Exception ex)
            {
                progressDialog.Dismiss();
                Toast.MakeText(this, ex.Message, ToastLength.Long).Show();
            }
        }

        /// <summary>
        /// Builds the settings dialog with two tabs. It fills every field and switch from the
        /// shared preferences and selects each spinner by finding the stored text in its list. The
        /// dialog is not kept in a field; save and cancel both leave it by restarting this
        /// activity.
        /// </summary>
        private void ImgBtnSettings_Click1(object sender, EventArgs e)
        {
            ImageButton imgsave,imgcancel;
            List<string> printschemeItems = new List<string>();
            List<string> orderschemeItem = new List<string>();
            View view = LayoutInflater.Inflate(Resource.Layout.settings, null);
            builder = new AlertDialog.Builder(this);
            builder.SetView(view);
            tablayout = (Android.Support.Design.Widget.TabLayout)view.FindViewById(Resource.Id.tabLayout);
             imgsave = (ImageButton)view.FindViewById(Resource.Id.btnSaveSetting);
             imgcancel = (ImageButton)view.FindViewById(Resource.Id.btnCancelSetting);
            txtPrintCopies = (EditText)view.FindViewById(Resource.Id.txtPrintCopies);
            txtAddress = (EditText)view.FindViewById(Resource.Id.txtAddress);
            txtcompanyName = (EditText)view.FindViewById(Resource.Id.txtcompanyname);
            txtPhone = (EditText)view.FindViewById(Resource.Id.txtphone);
            txtFooter = (EditText)view.FindViewById(Resource.Id.txtfooter);
            txtSalesMan = (EditText)view.FindViewById(Resource.Id.txtSalesMan);
            spinnerPrintScheme = (Spinner)view.FindViewById(Resource.Id.spnsalesprint);
            spinnerReturncheme = (Spinner)view.FindViewById(Resource.Id.spnreturnprint);
            spinnerOrderScheme = (Spinner)view.FindViewById(Resource.Id.spnorderprint);
            spinnerReceiptScheme = (Spinner)view.FindViewById(Resource.Id.spnReceiptprint);
            switchzerostock = (Android.Widget.Switch)view.FindViewById(Resource.Id.switchzerostock);
            switchbarcode = (Android.Widget.Switch)view.FindViewById(Resource.Id.switchbarcode);
            switchfinger = (Android.Widget.Switch)view.FindViewById(Resource.Id.switchfinger);
            switchLocation = (Android.Widget.Switch)view.FindViewById(Resource.Id.switchLocation);
            switchItemNameSearch = (Android.Widget.Switch)view.FindViewById(Resource.Id.switchItemNameSearch);
            switchCreateNewCustomer = (Android.Widget.Switch)view.FindViewById(Resource.Id.switchcreateNewCustomer);
            idlinGeneral = (LinearLayout)view.FindViewById(Resource.Id.idlinGeneral);
            idlinPrint = (LinearLayout)view.FindViewById(Resource.Id.idlinPrint);
            idlinBottom = (LinearLayout)view.FindViewById(Resource.Id.idlinBottom);
            idlinGeneral2 = (LinearLayout)view.FindViewById(Resource.Id.idlinGeneral2);
            string appVersion = Application.Context.ApplicationContext.PackageManager.GetPackageInfo(Application.Context.ApplicationContext.PackageName, 0).VersionName;
            TextView txtversion = (TextView)view.FindViewById(Resource.Id.txtappversion);
            txtversion.Text = "Current Version :ERPConnectBeta ";



            // Sales, return and order print schemes choose from this five-entry list. The receipt
            // scheme uses the three-entry list below. The same text can therefore sit at different
            // positions: "Scheme2(3 Inch)" is index 2 here but index 1 in the receipt list.
            printschemeItems.Add("Scheme1(2 Inch)");
            printschemeItems.Add("Scheme1(2 Inch With Rate)");
            printschemeItems.Add("Scheme2(3 Inch)");
            printschemeItems.Add("Scheme3(Palmtec)");
            printschemeItems.Add("Scheme4(3 Inch ItemSplit)");
            orderschemeItem.Add("Scheme1(2 Inch)");
            orderschemeItem.Add("Scheme2(3 Inch)");
            orderschemeItem.Add("Scheme3(Palmtec)");

            tablayout.AddTab(tablayout.NewTab().SetText("General Settings"));
            tablayout.AddTab(tablayout.NewTab().SetText("Print Settings"));

            // Every key falls back to an empty string, and an empty string leaves the matching
            // control at its default.
            string printSchemevalue = prefs.GetString("PrintScheme", "");
            string printSchemeReturnvalue = prefs.GetString("PrintSchemeReturn", "");
            string printSchemeOrdervalue = prefs.GetString("PrintSchemeOrder", "");
            string printSchemeReceiptvalue = prefs.GetString("PrintSchemeReceipt", "");
            string printcopiesvalue = prefs.GetString("PrintCopies", "");
            string zerostockvalue = prefs.GetString("ZeroStock", "");
            string barcodescanervalue = prefs.GetString("barcodescaner", "");
            string fingerscanervalue = prefs.GetString("fingerscaner", "");
            string locationvalue = prefs.GetString("locationScaner", "");
            string itemNameSearchvalue = prefs.GetString("ItemNameSearch", "");
            string companyvalue = prefs.GetString("CompanyName", "");
            string addressvalue = prefs.GetString("Address", "");
            string phonevalue = prefs.GetString("Phone", "");
            string footervalue = prefs.GetString("Footer", "");
            string salesmanvalue = prefs.GetString("SalesMan", "");
            string createNewCustomer = prefs.GetString("createNewCustomer", "");

            // Starts with the visibility that matches tab position 0, the general settings, before
            // any tab event fires.
            idlinPrint.Visibility = ViewStates.Gone;
            idlinGeneral.Visibility = ViewStates.Visible;
            idlinBottom.Visibility = ViewStates.Visible;
            idlinGeneral2.Visibility = ViewStates.Visible;

            int printindex = 0, orderindex = 0,returnindex=0,receiptindex=0;
            // The stored value is the spinner's display text, so the lookup only finds it while
            // the list entries keep exactly the same wording.
            if (printSchemevalue != "")
            {
                printindex = printschemeItems.IndexOf(printSchemevalue);
            }
            if (printSchemeReturnvalue != "")
            {
                returnindex = printschemeItems.IndexOf(printSchemeReturnvalue);
            }
            if (printSchemeOrdervalue != "")
            {
                orderindex = printschemeItems.IndexOf(printSchemeOrdervalue);
            }
            if (printSchemeReceiptvalue != "")
            {
                receiptindex = orderschemeItem.IndexOf(printSchemeReceiptvalue);
            }
            if (printcopiesvalue != "")
            {
                txtPrintCopies.Text = printcopiesvalue;
            }
            // Switches store "1" for on. Any other stored value, including an empty one, leaves
            // the switch as the layout created it.
            if (zerostockvalue == "1")
            {
                switchzerostock.Checked = true;
            }
            if (barcodescanervalue == "1")
            {
                switchbarcode.Checked = true;
            }
            if (fingerscanervalue == "1")
            {
                switchfinger.Checked = true;
            }
            if (locationvalue == "1")
            {
                switchLocation.Checked = true;
            }
            if (itemNameSearchvalue == "1")
            {
                switchItemNameSearch.Checked = true;
            }
            if (createNewCustomer == "1")
            {
                switchCreateNewCustomer.Checked = true;
            }
            txtcompanyName.Text = companyvalue;
            txtAddress.Text = addressvalue;
            txtPhone.Text = phonevalue;
            txtFooter.Text = footervalue;
            txtSalesMan.Text = salesmanvalue;
            // One adapter is shared by the three scheme spinners that use the five-entry list.
            ArrayAdapter printschemeadapter = new ArrayAdapter(this, Android.Resource.Layout.SimpleDropDownItem1Line, printschemeItems);
            ArrayAdapter orderschemeadapter = new ArrayAdapter(this, Android.Resource.Layout.SimpleDropDownItem1Line, orderschemeItem);
            spinnerPrintScheme.Adapter = printschemeadapter;
            spinnerReturncheme.Adapter = printschemeadapter;
            spinnerOrderScheme.Adapter = printschemeadapter;
            spinnerReceiptScheme.Adapter = orderschemeadapter;
            spinnerPrintScheme.SetSelection(printindex);
            spinnerReturncheme.SetSelection(returnindex);
            spinnerOrderScheme.SetSelection(orderindex);
            spinnerReceiptScheme.SetSelection(receiptindex);
            imgsave.Click += Imgsave_Click;
            tablayout.TabSelected += Tablayout_TabSelected;
            // Soft-input mode is set before and after the dialog is shown, asking that the
            // keyboard start hidden.
            Window.SetSoftInputMode(SoftInput.StateHidden);
            imgcancel.Click += Imgcancel_Click;
            builder.Create();
            builder.Show();
            Window.SetSoftInputMode(SoftInput.StateHidden);
        }

        /// <summary>
        /// Switches sections by tab position. Position 0 shows the general sections, 1 shows the
        /// print section, and 2 hides everything except the print section. The bottom section stays
        /// visible for positions 0 and 1.
        /// </summary>
        private void Tablayout_TabSelected(object sender, Android.Support.Design.Widget.TabLayout.TabSelectedEventArgs e)
        {
            int selectedtab = tablayout.SelectedTabPosition;
            if (selectedtab == 0)
            {
                idlinPrint.Visibility = ViewStates.Gone;
                idlinGeneral.Visibility = ViewStates.Visible;
                idlinBottom.Visibility = ViewStates.Visible;
                idlinGeneral2.Visibility = ViewStates.Visible;
            }
            else if (selectedtab == 1)
            {
                idlinPrint.Visibility = ViewStates.Visible;
                idlinGeneral.Visibility = ViewStates.Gone;
                idlinBottom.Visibility = ViewStates.Visible;
                idlinGeneral2.Visibility = ViewStates.Gone;
            }
            else if (selectedtab == 2)
            {
                idlinPrint.Visibility = ViewStates.Visible;
                idlinGeneral.Visibility = ViewStates.Gone;
                idlinBottom.Visibility = ViewStates.Gone;
                idlinGeneral2.Visibility = ViewStates.Gone;
            }
        }

        /// <summary>
        /// Nothing is written to preferences, so restarting this activity discards any edits made
        /// in the dialog.
        /// </summary>
        private void Imgcancel_Click(object sender, EventArgs e)
        {
            try
            {
                Intent intent = new Intent(this, typeof(headingactivity));
                Finish();
                StartActivity(intent);
            }
            catch (Exception ex)
            {
                Toast.MakeText(this, ex.Message, ToastLength.Long).Show();
            }
        }

        /// <summary>
        /// Turns each switch into "1" or "0", writes every setting to the shared preferences and,
        /// when online, pushes the settings to the server. It then restarts this activity.
        /// </summary>
        private void Imgsave_Click(object sender, EventArgs e)
        {
            try
            {
                // Defaults are "0"; the branches below overwrite each one from its switch.
                string valuezeroStock = "0";
                string valuebarcode = "0";
                string valuefinger = "0";
                string valueLocation = "0";
                string valueItemNameSearch = "0";
                string createNewCustomer = "0";
               
                if (switchzerostock.Checked)
                {
                    valuezeroStock = "1";
                }
                else
                {
                    valuezeroStock = "0";
                }
                if (switchbarcode.Checked)
                {
                    valuebarcode = "1";
                }
                else
                {
                    valuebarcode = "0";
                }

                if (switchfinger.Checked)
                {
                    valuefinger = "1";
                }
                else
                {
                    valuefinger = "0";
                }
                if (switchLocation.Checked)
                {
                    valueLocation = "1";
                }
                else
                {
                    valueLocation = "0";
                }
                if (switchItemNameSearch.Checked)
                {
                    valueItemNameSearch = "1";
                }
                else
                {
                    valueItemNameSearch = "0";
                }
                if (switchzerostock.Checked)
                {
                    valuezeroStock = "1";
                }
                else
                {
                    valuezeroStock = "0";
                }
                if (switchCreateNewCustomer.Checked)
                {
                    createNewCustomer = "1";
                }
                else
                {
                    createNewCustomer = "0";
                }
                // Each key is committed on its own and synchronously. If a later line throws, the
                // keys already committed stay saved, and the catch only shows the error.
                prefs.Edit().PutString("PrintCopies", txtPrintCopies.Text).Commit();
                // Stores the spinner's display text rather than its position;
                // ImgBtnSettings_Click1 turns it back into a position with IndexOf.
                prefs.Edit().PutString("PrintScheme", spinnerPrintScheme.SelectedItem.ToString()).Commit();
                prefs.Edit().PutString("ZeroStock", valuezeroStock).Commit();
                prefs.Edit().PutString("barcodescaner", valuebarcode).Commit();
                prefs.Edit().PutString("fingerscaner", valuefinger).Commit();
                prefs.Edit().PutString("locationScaner", valueLocation).Commit();
                prefs.Edit().PutString("PrintSchemeReturn", spinnerReturncheme.SelectedItem.ToString()).Commit();
                prefs.Edit().PutString("PrintSchemeOrder", spinnerOrderScheme.SelectedItem.ToString()).Commit();
                prefs.Edit().PutString("PrintSchemeReceipt", spinnerReceiptScheme.SelectedItem.ToString()).Commit();
                prefs.Edit().PutString("CompanyName", txtcompanyName.Text).Commit();
                prefs.Edit().PutString("Address", txtAddress.Text).Commit();
                prefs.Edit().PutString("Phone", txtPhone.Text).Commit();
                prefs.Edit().PutString("Footer", txtFooter.Text).Commit();
                prefs.Edit().PutString("SalesMan", txtSalesMan.Text).Commit();
                prefs.Edit().PutString("ItemNameSearch", valueItemNameSearch).Commit();
                prefs.Edit().PutString("createNewCustomer", createNewCustomer).Commit();
                // Offline saves stay on the device only. sync calls savesettings again at the end
                // of every online refresh.
                if (IsConnected)
                {
                    settingsConnection.savesettings();
                }
                Toast.MakeText(this, "Settings Saved", ToastLength.Long).Show();
                Intent intent = new Intent(this, typeof(headingactivity));
                Finish();
                StartActivity(intent);

            }
            catch (Exception ex)
            {
                Toast.MakeText(this, ex.Message, ToastLength.Long).Show();
            }
        }
        /// <summary>
        /// settingsConnection and objsqconnection are separate instances, and upload() creates a third of its
        /// own.
        /// </summary>
        private bll obj = new bll();
        /// <summary>
        /// Used by Imgsave_Click and at the end of sync to push settings.
        /// </summary>
        private sqconnection settingsConnection = new sqconnection();
        /// <summary>
        /// Used only by sync for both the uploads and the table-building calls.
        /// </summary>
        private sqconnection objsqconnection = new sqconnection();
        /// <summary>
        /// Runs on a thread-pool thread and checks connectivity again, because the network can drop
        /// between the click and the task starting. It first sends sales, orders and receipts, then
        /// runs the table-building calls for the current cloud name and company code, closes the
        /// shared connection and pushes settings. Any exception stops the remaining steps and is
        /// shown as a toast on the UI thread.
        /// </summary>
        private async Task sync()
        {
          await  Task.Run(() => {

                try
                {
                    if (IsConnected)
                    {

                        objsqconnection.sync(bll.mCloudName, bll.mCompanyCode, bll.mVchID, bll.mUserName.ToString());
                        objsqconnection.syncorder(bll.mCloudName, bll.mCompanyCode, bll.mVchID, bll.mUserName.ToString());
                        objsqconnection.syncReceipt(bll.mCloudName, bll.mCompanyCode, bll.mVchID, bll.mUserName.ToString());
                        objsqconnection.createusertable(bll.mCloudName, bll.mCompanyCode);
                        objsqconnection.createcategorytable(bll.mCloudName, bll.mCompanyCode);
                        objsqconnection.createcustomerTable(bll.mCloudName, bll.mCompanyCode);
                        objsqconnection.createCompanyTable(bll.mCloudName, bll.mCompanyCode);
                        objsqconnection.createItemTable(bll.mCloudName, bll.mCompanyCode);
                        objsqconnection.createVoucherTable(bll.mCloudName, bll.mCompanyCode);
                        objsqconnection.createVWStockQty(bll.mCloudName, bll.mCompanyCode);
                        objsqconnection.createAppSettingTable(bll.mCloudName, bll.mCompanyCode);
                        // Closes the static connection after the table steps and before settings
                        // are saved.
                        bll.connection.Close();
                        settingsConnection.savesettings();
                    }
                    else
                    {
                        RunOnUiThread(() => Toast.MakeText(this, "Please Connect Server And Try Again!", ToastLength.Long).Show());
                    }
                 
                }
                catch (Exception ex)
                {
                    RunOnUiThread(() => Toast.MakeText(this, ex.Message, ToastLength.Long).Show());
                }
            });
            
           
        }
        /// <summary>
        /// Opens the receipt list in "onlinereceipt" mode with mview set to 1. It only does so when
        /// connected; otherwise it shows a toast and stays on this screen.
        /// </summary>
        private async void Imgupload_Click(object sender, EventArgs e)
        {

            if (IsConnected)
            {
                Intent intent = new Intent(this, typeof(TabActivity));
                bll.mParentID = "7";
                bll.mview = 1;
                bll.mViewMode = "onlinereceipt";
                Finish();
                StartActivity(intent);

            }
            else
            {
                Toast.MakeText(this, "Server Disconnected.Connect And Try Again", ToastLength.Long).Show();

            }
        }

        /// <summary>
        /// A receipt voucher type of "0" means none is assigned to the user, so navigation is
        /// blocked. Only "0" is rejected here, while sales and order also reject "-1".
        /// </summary>
        private void ImgReceipt_Click(object sender, EventArgs e)
        {
            if (bll.mAccountsVchtypeIDs == "0")
            {
                Toast.MakeText(this, "Please Assign VoucherType To This User", ToastLength.Long).Show();
                return;
            }
            Intent intent = new Intent(this, typeof(TabActivity));
            bll.mParentID = "7";
            // Clears the view mode and mLname so TabActivity opens a new receipt rather than a
            // list.
            bll.mViewMode="";
            bll.mview = 0;
            bll.mLname = "";
            Finish();
            StartActivity(intent);
            return;
        }

        /// <summary>
        /// Offline order list: parent ID "14", mview 0, with both mPrint and mViewMode set to
        /// "offlineorder".
        /// </summary>
        private void ImgofflineOrder_Click(object sender, EventArgs e)
        {
            Intent intent = new Intent(this, typeof(TabActivity));
            bll.mParentID = "14";
            bll.mview = 0;
            bll.mPrint= "offlineorder";
            bll.mViewMode = "offlineorder";
            Finish();
            StartActivity(intent);
        }

        /// <summary>
        /// Online order list: requires a connected network and uses mview 1 with mode
        /// "onlineorder".
        /// </summary>
        private void ImgonlineOrder_Click(object sender, EventArgs e)
        {
            if (IsConnected)
            {
                Intent intent = new Intent(this, typeof(TabActivity));
                bll.mParentID = "14";
                bll.mview = 1;
                bll.mViewMode = "onlineorder";
                Finish();
                StartActivity(intent);

            }
            else
            {
                Toast.MakeText(this, "Server Disconnected.Connect And Try Again", ToastLength.Long).Show();

            }

        }

        /// <summary>
        /// Offline sale-return list: parent ID "3", mview 1, with no connectivity check.
        /// </summary>
        private void ImgofflineSaleReturn_Click(object sender, EventArgs e)
        {
            Intent intent = new Intent(this, typeof(TabActivity));
            bll.mParentID = "3";
            bll.mview = 1;
            bll.mViewMode = "offlinesalereturn";
            Finish();
            StartActivity(intent);

        }

        /// <summary>
        /// Online sale-return list: same parent ID and mview as the offline one, but requires a
        /// connection and uses mode "onlinesalereturn".
        /// </summary>
        private void ImgonlineSaleReturn_Click(object sender, EventArgs e)
        {
            if (IsConnected)
            {

                Intent intent = new Intent(this, typeof(TabActivity));
                bll.mParentID = "3";
                bll.mview = 1;
                bll.mViewMode = "onlinesalereturn";
                Finish();
                StartActivity(intent);

            }
            else
            {
                Toast.MakeText(this, "Server Disconnected.Connect And Try Again", ToastLength.Long).Show();

            }


        }

        /// <summary>
        /// Offline sale list: parent ID "1", mview 0, with mode and print tag both "offlinesale".
        /// </summary>
        private void ImgofflineSale_Click(object sender, EventArgs e)
        {
            Intent intent = new Intent(this, typeof(TabActivity));
            bll.mParentID = "1";
            bll.mview = 0;
            bll.mViewMode = "offlinesale";
            bll.mPrint = "offlinesale";
            Finish();
            StartActivity(intent);

        }

        /// <summary>
        /// Opens mode "onlinesale" under parent ID "7", not "1", and only when connected.
        /// </summary>
        private void ImgsavedSale_Click(object sender, EventArgs e)
        {
            if (IsConnected)
            {
                Intent intent = new Intent(this, typeof(TabActivity));
                bll.mParentID = "7";
                bll.mview = 1;
                bll.mViewMode = "onlinesale";
                Finish();
                StartActivity(intent);

            }
            else
            {
                Toast.MakeText(this, "Server Disconnected.Connect And Try Again", ToastLength.Long).Show();

            }
        }

        /// <summary>
        /// Recomputed on every read from the active network. Any exception while querying it is
        /// reported as offline instead of being thrown.
        /// </summary>
        public bool IsConnected
        {
            get
            {
                try
                {
                    ConnectivityManager cm = (ConnectivityManager)GetSystemService(ConnectivityService);
                    NetworkInfo ni = cm.ActiveNetworkInfo;
                    return ni != null && ni.IsConnected;
                }
                catch (Exception ex)
                {
                    return false;
                }
            }

        }

        /// <summary>
        /// Back does not close the app or return to an earlier screen; it replaces this activity
        /// with the login screen.
        /// </summary>
        public override void OnBackPressed()
        {
            Intent login = new Intent(this, typeof(loginactivity));
            Finish();
            StartActivity(login);
        }

        /// <summary>
        /// Starts a new order. Order voucher type "0" or "-1" blocks it. Otherwise the mode, print
        /// tag and mLname are cleared and the spinner position is set to -2 before TabActivity
        /// opens under parent ID "14".
        /// </summary>
        private void Imgorder_Click(object sender, EventArgs e)
        {
            if (bll.mOrderVchTypeIDs == "0" || bll.mOrderVchTypeIDs == "-1")
            {
                Toast.MakeText(this, "Please Assign VoucherType To This User", ToastLength.Long).Show();
                return;
            }
            Intent intent = new Intent(this, typeof(TabActivity));
            bll.mParentID = "14";
            bll.mViewMode = "";
            bll.msetspinnerposition = -2;
            bll.mview = 0;
            bll.mPrint = "";
            bll.mLname = "";
            Finish();
            StartActivity(intent);
            
        }

        /// <summary>
        /// Starts a new sales return under parent ID "3"; only a voucher type of "0" blocks it. The
        /// same state is reset as for a new sale, spinner position -2 included.
        /// </summary>
        private void Imgsalesreturn_Click(object sender, EventArgs e)
        {
            if (bll.mSalesReturnVchtypeIDs == "0")
            {
                Toast.MakeText(this, "Please Assign VoucherType To This User", ToastLength.Long).Show();
                return;
            }
            Intent intent = new Intent(this, typeof(TabActivity));
            bll.mParentID = "3";
            bll.mview = 0;
            bll.mViewMode = "";
            bll.mPrint = "";
            bll.msyncsale = "0";
            bll.msetspinnerposition = -2;
            bll.mLname = "";
            Finish();
            StartActivity(intent);
           
        }

        /// <summary>
        /// Starts a new sale under parent ID "1". Sales voucher type "0" or "-1" blocks it with a
        /// toast and leaves this screen open.
        /// </summary>
        private void salesclick(object sender, EventArgs e)
        {
            if (bll.mSalesVchTypeIDs == "0" || bll.mSalesVchTypeIDs == "-1")
            {
                Toast.MakeText(this, "Please Assign VoucherType To This User", ToastLength.Long).Show();
                return;
            }
            Intent intent = new Intent(this, typeof(TabActivity));
            bll.mParentID = "1";
            bll.mViewMode = "";
            bll.mview = 0;
            bll.mPrint = "";
            // msyncsale is reset on the new-sale and sales-return paths.
            bll.msyncsale = "0";
            // -2 is the spinner position this handler and the new order and sales-return handlers
            // all hand to TabActivity.
            bll.msetspinnerposition = -2;
            bll.mLname = "";
            Finish();
            StartActivity(intent);
        }
    }
}
