/*
 * The launcher screen links the device to a cloud company and then hands over to loginactivity. On
 * start, loadLogin reads LOGINTABLE through bll.connection. A saved row either restores the bll
 * static fields and opens loginactivity at once, or, when bll.mchangeclient is 1, refills the form
 * and company list for editing. Otherwise the user enters cloud name, client ID and mobile, and
 * Select_Click fills obj.sdata and the spinner. Spinner_ItemSelected copies the chosen company
 * into bll, and ok_Click rebuilds the local SQLite tables and awaits sync, which saves the login,
 * runs the sqconnection create calls and copies server settings into shared preferences. State
 * passes between steps only through the static bll fields and obj.sdata.
 */
using Android.App;
using Android.OS;
using Android.Support.V7.App;
using Android.Runtime;
using Android.Widget;
using System.Data.SqlClient;
using System;
using Android.Provider;
using Android.Content;
using SQLite;
using System.Linq;
using Android.Telephony;
using Android.Support.V4.App;
using Android.Content.PM;
using Android.Preferences;
using Android.Views;
using System.Threading.Tasks;
using Java.Lang;
using Plugin.DeviceInfo;
using Android.Net;
using Android.Graphics;
using TextAlignment = Android.Views.TextAlignment;
using Mono.Data.Sqlite;

namespace ERP_CONNECT
{
    /// <summary>
    /// MainLauncher = true makes this the activity started from the launcher icon.
    /// </summary>
    [Activity(Label = "@string/app_name", Theme = "@style/AppTheme", MainLauncher = true)]
    public class MainActivity : AppCompatActivity
    {
        /// <summary>
        /// txtemail is bound to the txtfullname view in OnCreate, and its text is stored in the
        /// email column of LOGINTABLE.
        /// </summary>
        EditText txtcloudname, txtclientid, txtemail, txtmobile;
        LinearLayout layout;
        Spinner spinner;
        Button select ,ok ,delete;
        /// <summary>
        /// companyCount is filled by the anonymous ok handler from the countcompany reader and
        /// decides whether a registered device may skip straight to loginactivity.
        /// </summary>
        int companyCount, update;

      
        private string telephonyDeviceID = string.Empty;
        /// <summary>
        /// obj.sdata is the list behind the spinner's adapter; Select_Click and loadLogin fill it
        /// and Spinner_ItemSelected indexes it, so all three share this one instance.
        /// </summary>
        bll obj = new bll();
        /// <summary>
        /// objsqconnection is used only inside sync, where its create calls run on a worker thread.
        /// </summary>
        sqconnection objsqconnection = new sqconnection();
        Android.App.AlertDialog.Builder builder;
        Android.App.Dialog dialog;

        //ProgressDialog
        ProgressDialog progressDialog;

        /// <summary>
        /// The Xamarin runtime uses this constructor when it wraps an existing Java instance of the
        /// activity.
        /// </summary>
        protected MainActivity(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public MainActivity()
        {
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // The layout must be set before the FindViewById calls below, which return null for
            // views that are not in it.
            SetContentView(Resource.Layout.Loginbinding);
            layout = FindViewById<LinearLayout>(Resource.Id.linearLayout1);
            ok = FindViewById<Button>(Resource.Id.ok);
            txtcloudname = FindViewById<EditText>(Resource.Id.txtcloudname);
            txtclientid = FindViewById<EditText>(Resource.Id.txtclientid);
            txtmobile = FindViewById<EditText>(Resource.Id.txtmobile);
            txtemail = FindViewById<EditText>(Resource.Id.txtfullname);
            select = FindViewById<Button>(Resource.Id.select);
            spinner = FindViewById<Spinner>(Resource.Id.spinner1);
            layout = FindViewById<LinearLayout>(Resource.Id.linearLayout1);
            delete = FindViewById<Button>(Resource.Id.delete);

            // loadLogin runs before any handler is attached and may finish this activity and start
            // loginactivity at once. It also sets bll.mRegistered, which the ok handler reads
            // later.
            loadLogin();
            // StateHidden keeps the soft keyboard closed when the screen first appears.
            Window.SetSoftInputMode(SoftInput.StateHidden);

            // Two handlers are attached to ok. This anonymous one is added first, so it runs
            // before ok_Click on every tap. When cloud name, client ID and mobile are all filled,
            // its first branch does nothing and ok_Click does the work; otherwise ok_Click returns.
            ok.Click += delegate (object sender, EventArgs args)
            {
                try
                {

                    // The intent is built up front but is used only in the registered branch
                    // below.
                    Intent intent = new Intent(this, typeof(loginactivity));
                    // Only the first row of the reader is read; if there is none, reading the id
                    // column throws and the catch below shows the message as a toast.
                    SqlDataReader countReader = obj.countcompany(txtclientid.Text, txtcloudname.Text);
                    countReader.Read();

                    // Convert.ToInt16 turns "3" into 3. Text that is not a number, or a value
                    // outside -32768 to 32767, throws and is reported by the catch below.
                    companyCount = Convert.ToInt16(countReader["id"].ToString());
                    if (txtcloudname.Text != "" && txtclientid.Text != "" && txtmobile.Text != "")
                    {
                    }
                    else if (bll.mRegistered == true && companyCount > 0)
                    {
                        bll.mExist = "1";
                        this.Finish();
                        StartActivity(intent);
                        update = 1;
                    }
                    else
                    {
                        Toast.MakeText(this, "Check CloudDetails , ClientID & MobileNumber ", ToastLength.Long).Show();
                    }
                }
                catch (System.Exception ex)
                {
                    Toast.MakeText(this, ex.Message, ToastLength.Long).Show();
                }

            };


            // Select_Click loads the company list; after it succeeds, ok becomes visible and
            // select is hidden.
            select.Click += Select_Click;
           
            spinner.ItemSelected += Spinner_ItemSelected;
            // ok_Click is attached after the anonymous handler, so it runs second on each tap.
            ok.Click += ok_Click;
            delete.Click += Delete_Click;
        }

        /// <summary>
        /// Resets the screen to its first state: select is shown again; ok, delete and the company
        /// layout are hidden; all four fields are cleared. LOGINTABLE and the bll fields are left
        /// as they are.
        /// </summary>
        private void Delete_Click(object sender, EventArgs e)
        {

            select.Visibility = ViewStates.Visible;
            ok.Visibility = ViewStates.Gone;
            txtclientid.Text = "";
            txtcloudname.Text = "";
            txtmobile.Text = "";
            txtemail.Text = "";
            delete.Visibility = ViewStates.Gone;
            layout.Visibility = ViewStates.Gone;

        }

        /// <summary>
        /// async void, so the awaited sync returns control to the UI thread, and exceptions after
        /// the await are caught only by this method's own catch.
        /// </summary>
        private async void ok_Click(object sender, EventArgs e)
        {
            if (txtcloudname.Text == "" || txtclientid.Text == "" || txtmobile.Text == "")
            {
                return;
            }
            try
            {

                //for redmi device
                if (Build.VERSION.SdkInt != BuildVersionCodes.Kitkat && Build.VERSION.SdkInt != BuildVersionCodes.Lollipop && Build.VERSION.SdkInt != BuildVersionCodes.LollipopMr1)
                {
                    if (CheckSelfPermission(Android.Manifest.Permission.AccessNetworkState) == Permission.Denied)
                    {
                        // RequestPermissions only shows the prompt and returns at once, so the
                        // grant check below on the same tap still sees the earlier state.
                        ActivityCompat.RequestPermissions(this, new string[] { Android.Manifest.Permission.ReadPhoneState }, 1);
                    }

                }

                if (Build.VERSION.SdkInt != BuildVersionCodes.Kitkat && Build.VERSION.SdkInt != BuildVersionCodes.Lollipop && Build.VERSION.SdkInt != BuildVersionCodes.LollipopMr1)
                {

                    // Get Your Device Id
                    if (CheckSelfPermission(Android.Manifest.Permission.ReadPhoneState) != Permission.Granted)
                    {
                        ActivityCompat.RequestPermissions(this, new string[] { Android.Manifest.Permission.ReadPhoneState }, 1);
                    }
                    if (CheckSelfPermission(Android.Manifest.Permission.ReadPhoneState) == Permission.Granted || Build.VERSION.SdkInt == BuildVersionCodes.Kitkat || Build.VERSION.SdkInt == BuildVersionCodes.LollipopMr1)
                    {
                        TelephonyManager telephonyManager = (TelephonyManager)GetSystemService(Context.TelephonyService);
                        var lineNumber = "";
                        lineNumber = telephonyManager.Line1Number;
                        // The identifier joins device Id, device name and line number with
                        // underscores; with Id "X", name "Y" and an empty or null line number the
                        // result is "X_Y_", since string concatenation treats null as empty. It is
                        // set only if permission was already granted before this tap.
                        bll.mIMEI = CrossDeviceInfo.Current.Id + "_" + CrossDeviceInfo.Current.DeviceName + "_" + lineNumber;
                    }
                }



                Android.App.AlertDialog.Builder dialog = new Android.App.AlertDialog.Builder(this);


                // The indeterminate dialog covers the screen from here until it is dismissed after
                // sync or in the catch.
                progressDialog = ProgressDialog.Show(this, "", "Please wait while updating...", true);
                progressDialog.SetProgressStyle(Android.App.ProgressDialogStyle.Spinner);
                progressDialog.Indeterminate = true;

                // The local database at bll.dbPath is opened on the UI thread for the drops and
                // creates below.
                SQLiteConnection db = new SQLiteConnection(bll.dbPath);


                // These eighteen drops clear the local data, LOGINTABLE included, before the
                // tables are rebuilt and refilled by sync.
                db.Execute("DROP TABLE IF EXISTS TABLESALES ");
                db.Execute("DROP TABLE IF EXISTS vouchertable ");
                db.Execute("DROP TABLE IF EXISTS usertable ");
                db.Execute("DROP TABLE IF EXISTS temptable ");
                db.Execute("DROP TABLE IF EXISTS TABLESALESITEMTOSYNC ");
                db.Execute("DROP TABLE IF EXISTS TABLESALESITEM ");
                db.Execute("DROP TABLE IF EXISTS TABLECOMPANY ");
                db.Execute("DROP TABLE IF EXISTS TABLEAPPSETTINGS ");
                db.Execute("DROP TABLE IF EXISTS OrderTable ");
                db.Execute("DROP TABLE IF EXISTS OrderNoTable ");
                db.Execute("DROP TABLE IF EXISTS memlasttable ");
                db.Execute("DROP TABLE IF EXISTS LOGINTABLE ");
                db.Execute("DROP TABLE IF EXISTS itemtable ");
                db.Execute("DROP TABLE IF EXISTS imeitable ");
                db.Execute("DROP TABLE IF EXISTS customertable ");
                db.Execute("DROP TABLE IF EXISTS companytable ");
                db.Execute("DROP TABLE IF EXISTS categorytable ");
                db.Execute("DROP TABLE IF EXISTS TABLERECEIPT ");


                // CreateTable builds each table from the properties of its mapped class.
                db.CreateTable<TABLESALES>();
                db.CreateTable<vouchertable>();
                db.CreateTable<usertable>();
                db.CreateTable<temptable>();
                db.CreateTable<TABLESALESITEMTOSYNC>();
                db.CreateTable<TABLESALESITEM>();
                db.CreateTable<TABLECOMPANY>();
                db.CreateTable<TABLEAPPSETTINGS>();
                db.CreateTable<OrderTable>();
                db.CreateTable<OrderNoTable>();
                db.CreateTable<memlasttable>();
                db.CreateTable<LOGINTABLE>();
                db.CreateTable<itemtable>();
                db.CreateTable<imeitable>();
                db.CreateTable<customertable>();
                db.CreateTable<companytable>();
                db.CreateTable<categorytable>();
                // TABLEVWSTOCKQTY is created here but has no drop above; sqlite-net CreateTable
                // leaves an existing table and its rows in place.
                db.CreateTable<TABLEVWSTOCKQTY>();
                db.CreateTable<TABLERECEIPT>();


                // The connection is closed before sync, which works through bll.connection and
                // objsqconnection instead.
                db.Close();


                // sync catches its own exceptions, so this await completes normally even when a
                // step fails, and the code below still opens loginactivity.
                await sync();

                progressDialog.Dismiss();
                Intent intent = new Intent(this, typeof(loginactivity));


                // sync has already used the values Spinner_ItemSelected stored; these two
                // assignments bring bll up to date with any later edits to the fields.
                bll.mCloudName = txtcloudname.Text;
                bll.mClientID = txtclientid.Text;

                this.Finish();
                StartActivity(intent);

            }
            catch (System.Exception a)
            {
                // The dialog is dismissed here too, so a failed rebuild does not leave the screen
                // blocked. It is not there yet when the failure comes before it is shown.
                progressDialog?.Dismiss();
                Toast.MakeText(this, a.Message, ToastLength.Long).Show();
            }
        }


        /// <summary>
        /// Runs the whole setup on a thread-pool thread so the progress dialog stays responsive.
        /// saveLogin runs first, then the create calls in the order shown, then readsettings. Every
        /// step uses bll.mCloudName and bll.mCompanyCode as Spinner_ItemSelected left them. The
        /// first exception skips the remaining steps.
        /// </summary>
        private async Task sync()
        {
            await Task.Run(() =>
            {
                try
                {
                    {
                        saveLogin();


                        objsqconnection.createusertable(bll.mCloudName, bll.mCompanyCode);
                        objsqconnection.createcategorytable(bll.mCloudName, bll.mCompanyCode);
                        objsqconnection.createcustomerTable(bll.mCloudName, bll.mCompanyCode);
                        objsqconnection.createCompanyTable(bll.mCloudName, bll.mCompanyCode);

                        objsqconnection.createItemTable(bll.mCloudName, bll.mCompanyCode);
                        objsqconnection.createVoucherTable(bll.mCloudName, bll.mCompanyCode);
                        objsqconnection.createAppSettingTable(bll.mCloudName, bll.mCompanyCode);
                        objsqconnection.createSettings(bll.mCloudName, bll.mCompanyCode);

                        readsettings();


                        // The shared connection is closed here so the next Open in loadLogin or saveLogin
                        // starts from a closed state.
                        bll.connection.Close();
                    }


                }
                catch (System.Exception e)
                {
                    // Toasts must be created on the UI thread, so the message is posted there from
                    // the worker thread.
                    RunOnUiThread(() => Toast.MakeText(this, e.Message, ToastLength.Long).Show());
                }

            });


        }

        /// <summary>
        /// Copies the settings rows for the current cloud name and company code into the default
        /// shared preferences as fifteen string keys. Each Commit writes at once. With several
        /// rows, later rows overwrite earlier ones, so the last row's values remain; with no rows
        /// the preferences are left unchanged. A database null becomes an empty string through
        /// ToString.
        /// </summary>
        public void readsettings()
        {
            SqlDataReader settingsReader = obj.readsettings(bll.mCloudName, bll.mCompanyCode);
            var prefs = PreferenceManager.GetDefaultSharedPreferences(Android.App.Application.Context);
            while (settingsReader.Read())
            {

                prefs.Edit().PutString("PrintCopies", settingsReader["PrintCopies"].ToString()).Commit();
                prefs.Edit().PutString("PrintScheme", settingsReader["PrintScheme"].ToString()).Commit();
                prefs.Edit().PutString("ZeroStock", settingsReader["ZeroStock"].ToString()).Commit();          
                prefs.Edit().PutString("barcodescaner", settingsReader["barcodescaner"].ToString()).Commit();
                prefs.Edit().PutString("fingerscaner", settingsReader["fingerscaner"].ToString()).Commit();
                prefs.Edit().PutString("locationScaner", settingsReader["locationScaner"].ToString()).Commit();
                prefs.Edit().PutString("PrintSchemeReturn", settingsReader["PrintSchemeReturn"].ToString()).Commit();
                prefs.Edit().PutString("PrintSchemeOrder", settingsReader["PrintSchemeOrder"].ToString()).Commit();

                prefs.Edit().PutString("PrintSchemeReceipt", settingsReader["PrintSchemeReceipt"].ToString()).Commit();
                prefs.Edit().PutString("CompanyName", settingsReader["CompanyName"].ToString()).Commit();
                prefs.Edit().PutString("Address", settingsReader["Address"].ToString()).Commit();
                prefs.Edit().PutString("Phone", settingsReader["Phone"].ToString()).Commit();
                prefs.Edit().PutString("Footer", settingsReader["Footer"].ToString()).Commit();
                prefs.Edit().PutString("SalesMan", settingsReader["SalesMan"].ToString()).Commit();
                prefs.Edit().PutString("ItemNameSearch", settingsReader["ItemNameSearch"].ToString()).Commit();
            }
        }

        /// <summary>
        /// Android also raises this event for the initial selection after an adapter is set. bll
        /// therefore gets company values from Select_Click and loadLogin even if the user never
        /// opens the list.
        /// </summary>
        private void Spinner_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                //for redmi device
                if (Build.VERSION.SdkInt != BuildVersionCodes.Kitkat && Build.VERSION.SdkInt != BuildVersionCodes.Lollipop && Build.VERSION.SdkInt != BuildVersionCodes.LollipopMr1)
                {

                    if (CheckSelfPermission(Android.Manifest.Permission.ReadPhoneState) == Permission.Denied)
                    {
                        ActivityCompat.RequestPermissions(this, new string[] { Android.Manifest.Permission.ReadPhoneState }, 1);
                    }
                }


                Spinner mySpinner = (Spinner)sender;
                // e.Position indexes obj.sdata directly, so the list order must match the
                // adapter's. Select_Click and loadLogin fill both from the same list.
                bll.mCompanyCode = obj.sdata.ElementAt(e.Position).Code.ToString();
                bll.mCompanyName = obj.sdata.ElementAt(e.Position).Name.ToString();
                bll.mApplicationID = obj.sdata.ElementAt(e.Position).ApplicationID.ToString();

                // The form text is copied into bll at selection time, so later edits reach bll
                // only on the next selection or in ok_Click.
                bll.mCloudName = txtcloudname.Text;
                bll.mClientID = txtclientid.Text;
                bll.mCompnayMobile = txtmobile.Text;

                // The position is stored in LOGINTABLE by saveLogin and restored into the spinner by
                // loadLogin.
                bll.mcompposition = e.Position;
                

            }
            catch (System.Exception a)
            {
                Toast.MakeText(this, a.Message, ToastLength.Long).Show();
            }
        }

        /// <summary>
        /// Returns true only when an active network exists and reports itself connected; any
        /// exception, such as a missing service, gives false.
        /// </summary>
        public bool IsConnected
        {
            get
            {
                try
                {
                    ConnectivityManager connectivityManager = (ConnectivityManager)GetSystemService(Context.ConnectivityService);
                    NetworkInfo activeConnection = connectivityManager.ActiveNetworkInfo;
                    return (activeConnection != null) && activeConnection.IsConnected;
                }
                catch (System.Exception)
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Asks the server for the companies of this client ID and cloud name. The old list is
        /// cleared first, so repeated taps do not add duplicates. When rows come back, it shows the
        /// company list, binds obj.sdata to the spinner, selects the first entry and swaps select
        /// for ok. When no rows come back, it shows a toast and leaves the buttons unchanged.
        /// </summary>
        private void Select_Click(object sender, EventArgs e)
        {
            try
            {   //for redmi device
                if (Build.VERSION.SdkInt != BuildVersionCodes.Lollipop && Build.VERSION.SdkInt != BuildVersionCodes.Kitkat && Build.VERSION.SdkInt != BuildVersionCodes.LollipopMr1)
                {
                    if (CheckSelfPermission(Android.Manifest.Permission.Internet) != Permission.Granted)
                    {
                        ActivityCompat.RequestPermissions(this, new string[] { Android.Manifest.Permission.Internet }, 1);
                    }

                }

                if (Build.VERSION.SdkInt != BuildVersionCodes.Lollipop && Build.VERSION.SdkInt != BuildVersionCodes.Kitkat && Build.VERSION.SdkInt != BuildVersionCodes.LollipopMr1)
                {

                    if (CheckSelfPermission(Android.Manifest.Permission.AccessNetworkState) != Permission.Granted)
                    {
                        ActivityCompat.RequestPermissions(this, new string[] { Android.Manifest.Permission.AccessNetworkState }, 1);
                    }
                }

                // viewcompany takes the client ID first and the cloud name second, the reverse of
                // the countcompany call's field order.
                SqlDataReader dr = obj.viewcompany(txtclientid.Text.ToString(), txtcloudname.Text.ToString());
                obj.sdata.Clear();
                if (dr.HasRows == true)
                {
                    while (dr.Read())
                    {
                        obj.sdata.Add(new spinnerdata()
                        {
                            Name = dr["COMPANYNAME"].ToString(),
                            Code = dr["COMPANYCODE"].ToString(),
                            ApplicationID = dr["applicationid"].ToString()
                        });
                    }
                    layout.Visibility = ViewStates.Visible;
                    // The adapter displays each spinnerdata through its ToString text and reads
                    // obj.sdata itself, which keeps positions aligned with the list.
                    ArrayAdapter<spinnerdata> adapter = new  ArrayAdapter<spinnerdata> (this, Android.Resource.Layout.SimpleDropDownItem1Line, obj.sdata);


                    spinner.Adapter = adapter;                
                    // Position 0 selects the first company returned, and Spinner_ItemSelected then
                    // stores it in bll.
                    spinner.SetSelection(0);
                    adapter.SetDropDownViewResource(Android.Resource.Layout.SimpleDropDownItem1Line);
                }
                else
                {
                    Toast.MakeText(this, "Company Not Available", ToastLength.Long).Show();
                    return;
                }



                select.Visibility = ViewStates.Gone;
                ok.Visibility = ViewStates.Visible;


            }
            catch (System.Exception a)
            {
                Toast.MakeText(this, a.Message, ToastLength.Long).Show();
            }

        }
        /// <summary>
        /// Back ends the whole process instead of finishing the activity, so every activity running
        /// in this process closes with it.
        /// </summary>
        public override void OnBackPressed()
        {
            Android.OS.Process.KillProcess(Android.OS.Process.MyPid());
            Java.Lang.JavaSystem.Exit(0);
        }
        /// <summary>
        /// GetDeviceId(1) returns the device ID for slot index 1 and needs the phone-state
        /// permission to have been granted.
        /// </summary>
        public string imei()
        {
            TelephonyManager mTelephonyMgr = (TelephonyManager)GetSystemService(Context.TelephonyService);

            return mTelephonyMgr.GetDeviceId(1);
        }


        /// <summary>
        /// This replaces the saved login. The row is deleted first, so LOGINTABLE holds at most one
        /// row afterwards. A failure is passed on to sync, which stops and shows it.
        /// </summary>
        public void saveLogin()
        {
            try
            {

                // Closing first lets the Open below succeed whether or not an earlier step left
                // the shared connection open.
                bll.connection.Close();
                using (var command = bll.connection.CreateCommand())
                {

                    bll.connection.Open();

                    command.CommandText = "SELECT count(_Id) as count from LOGINTABLE";
                    var dr = command.ExecuteReader();
                    dr.Read();

                    var loginCount = Convert.ToInt16(dr["count"].ToString());
                    command.Dispose();
                    
                  
                    bll.connection.Close();
                    bll.connection.Open();
                    // The delete removes every row, and the insert below then writes the current
                    // login as the only row.
                    command.CommandText = "delete from LOGINTABLE";

                    var deleteReader = command.ExecuteReader();
                    command.Dispose();
                  
                    bll.connection.Close();
                    bll.connection.Open();

                    // Form text and bll values are bound as parameters, not placed in the SQL
                    // text. CompanyCode and ApplicationID come from the last Spinner_ItemSelected.
                    command.CommandText = "insert into LOGINTABLE(mobile,cloudname,clientid,email,CompanyCode,position,ApplicationID)values(@mobile,@cloudname,@clientid,@email,@CompanyCode,@position,@ApplicationID)";
                    command.Parameters.AddWithValue("@mobile", txtmobile.Text);
                    command.Parameters.AddWithValue("@cloudname", txtcloudname.Text);
                    command.Parameters.AddWithValue("@clientid", txtclientid.Text);
                    command.Parameters.AddWithValue("@email", txtemail.Text);
                    command.Parameters.AddWithValue("@CompanyCode", bll.mCompanyCode);
                    // The position is stored as text and read back in loadLogin with Convert.ToInt16.
                    // For example, "2" becomes 2.
                    command.Parameters.AddWithValue("@position", bll.mcompposition.ToString());
                    command.Parameters.AddWithValue("@ApplicationID", bll.mApplicationID);
                    command.ExecuteNonQuery();
                    bll.connection.Close();

                }
            }
            catch (System.Exception)
            {
                // throw without an argument rethrows the exception with its original stack trace.
                throw;
            }
        }
        /// <summary>
        /// Sets bll.devicename to device Id, device name and the app's version code joined by
        /// underscores; with Id "X", name "Y" and version code 7 it becomes "X_Y_7". Each call may
        /// show the phone-state permission prompt.
        /// </summary>
        public void devicename()
        {
            TelephonyManager telephonyManager = (TelephonyManager)GetSystemService(Context.TelephonyService);
            string phnNo = "";
            if (Build.VERSION.SdkInt != BuildVersionCodes.Kitkat && Build.VERSION.SdkInt != BuildVersionCodes.Lollipop && Build.VERSION.SdkInt != BuildVersionCodes.LollipopMr1)
            {
                if (CheckSelfPermission(Android.Manifest.Permission.ReadPhoneState) == Permission.Denied)
                {
                    ActivityCompat.RequestPermissions(this, new string[] { Android.Manifest.Permission.ReadPhoneState }, 1);
                }

                if (CheckSelfPermission(Android.Manifest.Permission.ReadPhoneState) == Permission.Granted || Build.VERSION.SdkInt == BuildVersionCodes.Kitkat || Build.VERSION.SdkInt == BuildVersionCodes.LollipopMr1)
                {
                    phnNo = telephonyManager.Line1Number;
                }
            }

            // VersionCode is read from this app's own package info; flag 0 asks for no extra
            // package details.
            int verCode = Android.App.Application.Context.ApplicationContext.PackageManager.GetPackageInfo(Android.App.Application.Context.ApplicationContext.PackageName, 0).VersionCode;
            bll.devicename = CrossDeviceInfo.Current.Id + "_" + CrossDeviceInfo.Current.DeviceName + "_" + verCode;

        }

        /// <summary>
        /// Reads each LOGINTABLE row. When bll.mchangeclient is 1, the row goes back into the form
        /// and the company list is reloaded for editing. Otherwise the row is copied into bll and
        /// loginactivity opens. mRegistered becomes true after any read that finishes, even with
        /// zero rows. Only the exact missing-table message sets it to false. Any other exception
        /// leaves it unchanged and shows nothing.
        /// </summary>
        public void loadLogin()
        {
            try
            {
                devicename();
                using (var command = bll.connection.CreateCommand())
                {

                    // The connection is opened without being closed first; saveLogin and sync
                    // close it before their own use.
                    bll.connection.Open();

                    command.CommandText = "SELECT cloudname,clientid,mobile,CompanyCode,email,position,ApplicationID from LOGINTABLE";
                    var dr = command.ExecuteReader();

                    while (dr.Read())
                    {
                        if (bll.mchangeclient == 1)
                        {

                            txtclientid.Text = dr["clientid"].ToString();
                            txtcloudname.Text = dr["cloudname"].ToString();
                            txtmobile.Text = dr["mobile"].ToString();
                            txtemail.Text = dr["email"].ToString();

                            delete.Visibility = ViewStates.Visible;
                            
                            // This repeats the listing in Select_Click. The spinner is set to
                            // bll.mcompposition as it already stands, because this branch does not
                            // read the row's position column.
                            SqlDataReader companyReader = obj.viewcompany(txtclientid.Text.ToString(), txtcloudname.Text.ToString());
                            obj.sdata.Clear();
                            if (companyReader.HasRows == true)
                            {
                                while (companyReader.Read())
                                {
                                    obj.sdata.Add(new spinnerdata()
                                    {
                                        Name = companyReader["COMPANYNAME"].ToString(),
                                        Code = companyReader["COMPANYCODE"].ToString(),
                                        ApplicationID = companyReader["applicationid"].ToString()
                                    });
                                }
                                layout.Visibility = ViewStates.Visible;
                                ArrayAdapter<spinnerdata> adapter = new  ArrayAdapter<spinnerdata> (this, Android.Resource.Layout.SimpleDropDownItem1Line, obj.sdata);


                                spinner.Adapter = adapter;
                              
                                spinner.SetSelection(bll.mcompposition);
                                adapter.SetDropDownViewResource(Android.Resource.Layout.SimpleDropDownItem1Line);
                            }
                            else
                            {
                                Toast.MakeText(this, "Company Not Available", ToastLength.Long).Show();
                                // This return skips the Close and the mRegistered update below,
                                // though the using block still disposes the command.
                                return;
                            }



                            select.Visibility = ViewStates.Gone;
                            ok.Visibility = ViewStates.Visible;
                        }
                        else
                        {
                            bll.mClientID = dr["clientid"].ToString();
                            bll.mCloudName = dr["cloudname"].ToString();
                            bll.mCompnayMobile = dr["mobile"].ToString();
                            bll.mCompanyCode = dr["CompanyCode"].ToString();
                            bll.mApplicationID = dr["ApplicationID"].ToString();
                            bll.mMobile = dr["mobile"].ToString();
                            bll.mExist = "1";
                            // The identifier is built the same way as in ok_Click, but here
                            // Line1Number is read without any permission check.
                            bll.mIMEI = CrossDeviceInfo.Current.Id + "_" + CrossDeviceInfo.Current.DeviceName + "_" + ((TelephonyManager)GetSystemService(Context.TelephonyService)).Line1Number;

                            try
                            {
                                // A stored "2" becomes 2; an empty or non-numeric value throws and
                                // falls back to 1.
                                bll.mcompposition = Convert.ToInt16(dr["position"].ToString());
                            }
                            catch
                            {
                                bll.mcompposition = 1;
                            }


                            Intent intent = new Intent(this, typeof(loginactivity));

                            // Finish does not stop this method, so the loop, the Close and the
                            // mRegistered update still run after loginactivity is started.
                            this.Finish();
                            StartActivity(intent);

                        }

                    }
                    command.Dispose();
                    
                    bll.connection.Close();

                    // The ok handler reads this flag to let a registered device skip straight to
                    // loginactivity.
                    bll.mRegistered = true;
                }
            }
            catch (System.Exception ex)
            {

                // The comparison needs this exact message, line break included; any other wording
                // leaves mRegistered as it was.
                if (ex.Message == "SQLite error\r\nno such table: LOGINTABLE")
                {
                    bll.mRegistered = false;
                }

            }
        }
    }

}
