/*
 * Drives the login screen, checking the typed credentials against the local SQLite usertable
 * through the shared bll.connection. A successful login fills static bll session fields and opens
 * headingactivity. The stored password form depends on whether the input is the literal "admin",
 * on bll.mApplicationID, or otherwise on an ASCII-decimal encoding of the upper-cased text.
 * Remembered credentials are kept in default shared preferences under "uname", "password" and
 * "loginremember": OnCreate reads them and a successful login writes them. The sync button and the
 * Sync menu item rebuild local tables through sqconnection, and the menu and back button switch
 * company or exit.
 */
using System.Collections.Generic;
using Android.App;
using Android.OS;
using Android.Widget;
using Android.Graphics;
using System;
using Android.Views;
using Android.Content;
using Android.Telephony;
using Android.Runtime;
using Android.Graphics.Drawables;
using Android.Content.PM;
using Android.Hardware;
using Android.App.Backup;
using System.Text;
using System.Threading.Tasks;
using Java.Lang;
using Android.Support.V4.App;
using Android.Content.Res;
using System.Data;
using Mono.Data.Sqlite;
using Android.Webkit;
using Java.Net;
using Android.Util;
using iTextSharp.text.pdf;
using iTextSharp.text;
using Java.IO;
using PALMBINDING;
using Font = iTextSharp.text.Font;
using Org.Xmlpull.V1;
using Android.Text.Util;
using Java.Util;
using Android.Preferences;
using Android.Support.V4.Content;



namespace ERP_CONNECT
{
    [Activity(Label = "ERP CONNECT", Icon = "@drawable/icon")]
    public class loginactivity : Activity
    {

        Button login;
        EditText uname, pwd;
        /// <summary>
        /// Set to true just before the usertable query and cleared only when at least one row
        /// matches; the toast at the end of login1 depends on it.
        /// </summary>
        bool loginFailed;
        Spinner s;
        CheckBox chkrmember;
        TextView txtactionbarheading;
        bll obj = new bll();
        sqconnection objsqconnection = new sqconnection();
        Button btnsync;
        /// <summary>
        /// Filled by one of the three password branches in login1, bound as the query parameter,
        /// then reset to "" so that encodePassword, which appends, starts empty on the next
        /// attempt.
        /// </summary>
        string encodedPassword = "";
        Button btnback;
        ProgressDialog progressDialog;
        /// <summary>
        /// Holds the "new" counts shown by synclog, which reads them under the keys stockItem,
        /// ZeroStockItem, TotalLedger and TotalItem.
        /// </summary>
        private ISharedPreferences prefs = PreferenceManager.GetDefaultSharedPreferences(Android.App.Application.Context);
        Android.App.Dialog dialog;
        int count;
        AlertDialog.Builder builder;

        string PREFS_DISPLAY = "displayprefs";
        string PREFS_SCORES = "highscores";
        string MY_PREFS_BACKUP_KEY = "myprefs";

        protected override void OnCreate(Bundle savedInstanceState)
        {
            try
            {
                base.OnCreate(savedInstanceState);

                SetContentView(Resource.Layout.LoginPage);

                SharedPreferencesBackupHelper helper = new SharedPreferencesBackupHelper(this, new string[] { PREFS_DISPLAY, PREFS_SCORES });

                login = FindViewById<Button>(Resource.Id.btnLogin);
                btnsync = FindViewById<Button>(Resource.Id.btnsync);
                btnback = FindViewById<Button>(Resource.Id.btnback);
                uname = FindViewById<EditText>(Resource.Id.edtUname);
                pwd = FindViewById<EditText>(Resource.Id.edtPwd);
                txtactionbarheading = FindViewById<TextView>(Resource.Id.header);

                Window.SetSoftInputMode(SoftInput.StateHidden);
                chkrmember = FindViewById<CheckBox>(Resource.Id.chkbox);
                 
               var settings = PreferenceManager.GetDefaultSharedPreferences(Android.App.Application.Context);
                
                // Only the exact value "1" fills in the saved credentials; a missing key yields ""
                // and leaves the fields empty.
                string rememberLogin = settings.GetString("loginremember", "");

                txtactionbarheading.Text = bll.mCompanyCode;
                string savedUserName = settings.GetString("uname", "");
                string savedPassword = settings.GetString("password", "");

                // bll.mStateID is set on every screen load, before any login attempt.
                bll.mStateID = objsqconnection.getstatecode();
                
                if (rememberLogin == "1")
                {

                    uname.Text = savedUserName;
                    pwd.Text = savedPassword;
                    chkrmember.Checked = true;
                }
                login.Click += Login_Click;
                login.Visibility = ViewStates.Visible;


                btnsync.Click += Btnsync_Click;

                btnback.Click += Btnback_Click;





            }
            catch (System.Exception ex)
            {
                // Any failure while binding views or reading settings is shown as a toast, and the
                // screen stays open.
                Toast.MakeText(this, ex.Message, ToastLength.Long).Show();
            }
        }




        private void Btnback_Click(object sender, EventArgs e)
        {
            // The company change is offered only when the device reports an active network.
            if (IsConnected)
            {
                AlertDialog.Builder alert = new AlertDialog.Builder(this);
                alert.SetTitle("EVSAVEL ERP CONNECT");
                alert.SetMessage("You are going to change the company settings.Make sure that you have connected with the server.Click 'Yes' to proceed?");
                alert.SetPositiveButton("Yes", (senderAlert, args) =>
                {
                    // Setting bll.mchangeclient to 1 before MainActivity starts lets that screen
                    // know a company change was requested; this activity is not finished.
                    bll.mchangeclient = 1;
                    Intent intent = new Intent(this, typeof(MainActivity));
                    StartActivity(intent);

                });
                alert.SetNegativeButton("Cancel", (senderAlert, args) =>
                {


                });
                Dialog dialog = alert.Create();
                dialog.Show();
            }
            else
            {
                Toast.MakeText(this, "Disconnected with the server", ToastLength.Long).Show();
            }


        }
        async Task sync()
        {
            // Table creation runs on a pool thread so the progress dialog keeps spinning; the
            // caller awaits it before dismissing the dialog.
            await Task.Run(() =>
            {
                try
                {
                    // Every table is rebuilt for the current bll.mCloudName and bll.mCompanyCode
                    // in this fixed order; if one call throws, the remaining tables are skipped
                    // and the error is toasted.
                    objsqconnection.createusertable(bll.mCloudName, bll.mCompanyCode);
                    objsqconnection.createcategorytable(bll.mCloudName, bll.mCompanyCode);
                    objsqconnection.createcustomerTable(bll.mCloudName, bll.mCompanyCode);
                    objsqconnection.createCompanyTable(bll.mCloudName, bll.mCompanyCode);
                    objsqconnection.createItemTable(bll.mCloudName, bll.mCompanyCode);
                    objsqconnection.createVoucherTable(bll.mCloudName, bll.mCompanyCode);
                    objsqconnection.createVWStockQty(bll.mCloudName, bll.mCompanyCode);
                    objsqconnection.createAppSettingTable(bll.mCloudName, bll.mCompanyCode);
                    // The shared connection is closed before savesettings runs.
                    bll.connection.Close();
                    objsqconnection.savesettings();

                }


                catch (System.Exception e)
                {
                    // The toast is posted to the UI thread because this code runs on a background
                    // thread.
                    RunOnUiThread(() => Toast.MakeText(this, e.Message, ToastLength.Long).Show());
                }

            });

        }


        public bool IsConnected
        {
            get
            {
                try
                {
                    Android.Net.ConnectivityManager connectivityManager = (Android.Net.ConnectivityManager)base.GetSystemService(Context.ConnectivityService);
                    Android.Net.NetworkInfo activeNetworkInfo = connectivityManager.ActiveNetworkInfo;
                    // False when no network is active, when it is not connected, or when the
                    // lookup itself throws.
                    return (activeNetworkInfo != null && activeNetworkInfo.IsConnected);
                }
                catch (System.Exception e)
                {
                    return false;
                }
            }
        }


        private async void Btnsync_Click(object sender, EventArgs e)
        {
            try
            {
                // The dialog is shown before the connectivity check, so both the connected and the
                // disconnected paths must dismiss it.
                progressDialog = Android.App.ProgressDialog.Show(this, "", "Please wait while updating...", true);
                progressDialog.SetProgressStyle(ProgressDialogStyle.Spinner);
                progressDialog.Indeterminate = true;
                if (IsConnected)
                {
                    // The await returns here on the UI thread, so the Dismiss below runs only
                    // after sync finishes or reports its error.
                    await sync();

                }
                else
                {
                    Toast.MakeText(this, "Server Disconnected", ToastLength.Long).Show();
                    progressDialog.Dismiss();
                }
                progressDialog.Dismiss();
            }

            catch (System.Exception ex)
            {
                Toast.MakeText(this, ex.Message, ToastLength.Long).Show();
            }
        }
        private void Login_Click(object sender, EventArgs e)
        {
            progressDialog = Android.App.ProgressDialog.Show(this, "", "Loading...", true);
            progressDialog.SetProgressStyle(ProgressDialogStyle.Spinner);
            progressDialog.Indeterminate = true;
            // The worker thread just posts login1's work back to the UI thread, and then posts the
            // dialog dismissal after it.
            new System.Threading.Thread(new System.Threading.ThreadStart(() =>
            {
                login1();

                RunOnUiThread(() => progressDialog.Dismiss());
            })).Start();

        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            // The item ids 0 and 1 set here are the cases handled in OnOptionsItemSelected.
            menu.Add(0, 0, 0, "Sync");
            menu.Add(0, 1, 1, "ChangeCompany");
            return true;
        }


        public override bool OnOptionsItemSelected(IMenuItem item)
        {



            switch (item.ItemId)
            {
                case 0:
                    // Rebuilds the same tables as sync, but on the UI thread, with no connectivity
                    // check, and without closing bll.connection or calling savesettings.
                    objsqconnection.createusertable(bll.mCloudName, bll.mCompanyCode);
                    objsqconnection.createcategorytable(bll.mCloudName, bll.mCompanyCode);
                    objsqconnection.createcustomerTable(bll.mCloudName, bll.mCompanyCode);
                    objsqconnection.createCompanyTable(bll.mCloudName, bll.mCompanyCode);
                    objsqconnection.createItemTable(bll.mCloudName, bll.mCompanyCode);
                    objsqconnection.createVoucherTable(bll.mCloudName, bll.mCompanyCode);
                    objsqconnection.createVWStockQty(bll.mCloudName, bll.mCompanyCode);
                    objsqconnection.createAppSettingTable(bll.mCloudName, bll.mCompanyCode);

                    Toast.MakeText(this, "SyncDone", ToastLength.Long).Show();

                    return true;
                case 1:
                    Intent intent = new Intent(this, typeof(MainActivity));
                    // The change-company flag is set before MainActivity starts, matching the
                    // back-button path.
                    bll.mchangeclient = 1;
                    this.Finish();
                    StartActivity(intent);
                    return true;
                case Android.Resource.Id.Home: // Home in ActionBar is clicked; go home
                    Finish();
                    Intent intenthome = new Intent(this, typeof(MainActivity));
                    StartActivity(intenthome);
                    return true;
                default:
                    return base.OnOptionsItemSelected(item);

            }
        }


        public override void OnBackPressed()
        {

            AlertDialog.Builder alert = new AlertDialog.Builder(this);
            alert.SetTitle("ERP CONNECT");
            alert.SetPositiveButton("Logout", (senderAlert, args) =>
            {

                // Logout ends the whole process with exit code 0 instead of returning to an
                // earlier screen.
                Java.Lang.JavaSystem.Exit(0);

            });
            // Cancel only closes the dialog, so the back press is consumed and the screen stays
            // open.
            alert.SetNegativeButton("Cancel", (senderAlert, args) =>
            {


            });
            Dialog dialog = alert.Create();
            dialog.Show();


        }

        /// <summary>
        /// Builds a dialog that compares the counts stored in preferences ("new") with the counts
        /// currently in the local itemtable and customertable ("old").
        /// </summary>
        public void synclog()
        {
            try
            {
                var view = LayoutInflater.Inflate(Resource.Layout.sync, null);
                builder = new AlertDialog.Builder(this);
                builder.SetView(view);
                dialog = builder.Create();
                // Show creates and displays a second dialog from the same builder, and that one is
                // kept in the dialog field.
                dialog = builder.Show();

                TextView cloudname = (TextView)view.FindViewById(Resource.Id.txtcompanyname);
                TextView txtcompanycode = (TextView)view.FindViewById(Resource.Id.txtcompanycode);
                TextView date = (TextView)view.FindViewById(Resource.Id.I1);
                TextView newTotalItem = (TextView)view.FindViewById(Resource.Id.I2);
                TextView oldTotalItem = (TextView)view.FindViewById(Resource.Id.I3);
                TextView newStockItem = (TextView)view.FindViewById(Resource.Id.I4);
                TextView oldStockItem = (TextView)view.FindViewById(Resource.Id.I5);
                TextView newZeroStockItem = (TextView)view.FindViewById(Resource.Id.I6);
                TextView oldZeroStockItem = (TextView)view.FindViewById(Resource.Id.I7);
                TextView newLedger = (TextView)view.FindViewById(Resource.Id.I8);
                TextView oldLedger = (TextView)view.FindViewById(Resource.Id.I9);
                ImageButton BtnOK = (ImageButton)view.FindViewById(Resource.Id.btnOK);


                cloudname.Text = bll.mCloudName;
                txtcompanycode.Text = bll.mCompanyCode;
                // The time stamp is the device's current local time, not the time of a sync.
                date.Text = DateTime.Now.ToString("dd-MM-yyyy HH:mm");

                // A missing key yields "", so the "new" fields show blank text.
                var stockitem = prefs.GetString("stockItem", "");
                var ZeroStockItem = prefs.GetString("ZeroStockItem", "");
                var TotalLedger = prefs.GetString("TotalLedger", "");
                var TotalItem = prefs.GetString("TotalItem", "");

                newStockItem.Text = stockitem;
                newTotalItem.Text = TotalItem;
                newZeroStockItem.Text = ZeroStockItem;
                newLedger.Text = TotalLedger;

                int gettotteditems = 0;
                int getstockitems = 0;
                int getzerostockitems = 0;
                int gettotledger = 0;

                // Four counts are read one after another from the same command: all items, items
                // with QOH>0, items with QOH<=0, and all customertable rows.
                using (SqliteCommand cmd = bll.connection.CreateCommand())
                {
                    bll.connection.Open();
                    cmd.CommandText = "select count(_Id) as TotalItem from itemtable";
                    SqliteDataReader dr1 = cmd.ExecuteReader();
                    if (dr1.HasRows)
                    {
                        // Convert.ToInt16 limits each count to 32767; a larger count throws, the
                        // empty catch below swallows it, and the remaining fields are left unset.
                        gettotteditems = System.Convert.ToInt16(dr1["TotalItem"].ToString());
                    }
                    cmd.Dispose();
                    cmd.CommandText = "select count(_Id) as TotalItem from itemtable where QOH>0";
                    SqliteDataReader dr2 = cmd.ExecuteReader();
                    if (dr2.HasRows)
                    {
                        getstockitems = System.Convert.ToInt16(dr2["TotalItem"].ToString());
                    }
                    cmd.Dispose();
                    // QOH<=0 counts negative stock together with zero stock, so the two item
                    // counts add up to the total item count.
                    cmd.CommandText = "select count(_Id) as TotalItem from itemtable where QOH<=0";
                    SqliteDataReader dr3 = cmd.ExecuteReader();
                    if (dr3.HasRows)
                    {
                        getzerostockitems = System.Convert.ToInt16(dr3["TotalItem"].ToString());
                    }
                    cmd.Dispose();
                    cmd.CommandText = "select count(_Id) as Ledger from customertable";
                    SqliteDataReader dr4 = cmd.ExecuteReader();
                    if (dr4.HasRows)
                    {
                        gettotledger = System.Convert.ToInt16(dr4["Ledger"].ToString());
                    }
                }

                oldTotalItem.Text = gettotteditems.ToString();
                oldStockItem.Text = getstockitems.ToString();
                oldZeroStockItem.Text = getzerostockitems.ToString();
                oldLedger.Text = gettotledger.ToString();


                // The OK handler is attached on every synclog call to the new view's button.
                BtnOK.Click += BtnOK_ClickAsync;

            }
            catch (System.Exception ex)
            {



            }


        }
        /// <summary>
        /// Reloads the login screen by finishing this instance and starting a fresh loginactivity.
        /// </summary>
        private async void BtnOK_ClickAsync(object sender, EventArgs e)
        {


            Intent intent = new Intent(this, typeof(loginactivity));
            Finish();
            StartActivity(intent);

        }
        public void login1()
        {
            // Everything runs on the UI thread because the EditText, CheckBox and Toast calls need
            // it, even though login1 is called from a worker thread.
            RunOnUiThread(() =>
            {

                try
                {
                    int getblnvalue;
                    // A matching fixed user name and password pair opens headingactivity without
                    // querying usertable.
                    if (uname.Text == "<support-user>" && pwd.Text == "<support-password>")
                    {
                        Intent intent = new Intent(this, typeof(headingactivity));
                        bll.mUserName = uname.Text;
                        this.Finish();
                        StartActivity(intent);
                    }
                    else
                    {
                        Intent intent = new Intent(this, typeof(headingactivity));
                        bll.mUserName = uname.Text;

                        // The literal password "admin" is stored as-is; when bll.mApplicationID is
                        // "101" the typed text goes through sqconnection.Encrypt; otherwise the
                        // upper-cased text is ASCII-decimal encoded.
                        if (pwd.Text == "admin")
                        {
                            encodedPassword = "admin";
                        }
                        else if (bll.mApplicationID == "101")
                        {
                            sqconnection objsqconnection = new sqconnection();
                            encodedPassword = objsqconnection.Encrypt(pwd.Text);
                        }
                        else
                        {
                            encodePassword(pwd.Text.ToUpper());
                        }

                        using (SqliteCommand cmd = bll.connection.CreateCommand())

                        {
                            // Closing first means Open succeeds whether or not another method left
                            // the shared connection open.
                            bll.connection.Close();
                            bll.connection.Open();
                            cmd.CommandText = "select * from usertable where UserName=@UserName and pwd=@pwd";
                            // The user name is upper-cased for the lookup, so the match ignores
                            // case only if usertable stores upper-case names.
                            cmd.Parameters.AddWithValue("@UserName", uname.Text.ToUpper());
                            cmd.Parameters.AddWithValue("@pwd", encodedPassword);

                            SqliteDataReader sqlite_datareader;
                            sqlite_datareader = cmd.ExecuteReader();
                            List<string> username1 = new List<string>();
                            encodedPassword = "";
                            loginFailed = true;
                            // Every matching row saves the preferences, copies its columns into
                            // bll and opens headingactivity.
                            while (sqlite_datareader.Read())
                            {
                                ISharedPreferences settings = Android.Preferences.PreferenceManager.GetDefaultSharedPreferences(Android.App.Application.Context);

                                string u = uname.Text.ToString();
                                string p = pwd.Text.ToString();

                                // The user name is saved on every successful login, whether or not
                                // Remember is checked.
                                settings.Edit().PutString("uname", u).Commit();

                                if (chkrmember.Checked)
                                {
                                    settings.Edit().PutString("password", p).Commit();
                                    settings.Edit().PutString("loginremember", "1").Commit();
                                }

                                    else
                                {
                                    // Unchecking Remember removes the saved password and sets the
                                    // flag to "0", so OnCreate leaves the fields empty next time.
                                    settings.Edit().Remove("password").Commit();
                                    settings.Edit().PutString("loginremember", "0").Commit();
                                }
                                


                                
                            bll.mSalesReturnVchtypeIDs = sqlite_datareader["SalesReturnVchtypeIDs"].ToString();
                        bll.mSalesVchTypeIDs = sqlite_datareader["SalesVchTypeIDs"].ToString();
                        bll.mOrderVchTypeIDs = sqlite_datareader["OrderVchTypeIDs"].ToString();

                                // A stored selectedccid of "0" is replaced with "1"; any other
                                // value is copied unchanged.
                                if (sqlite_datareader["selectedccid"].ToString() == "0")
                                {
                                    bll.selectedccid = "1";
                                }
                                else
                                {
                                    bll.selectedccid = sqlite_datareader["selectedccid"].ToString();
                                }


                                bll.mAccountsVchtypeIDs = sqlite_datareader["AccountsVchtypeIDs"].ToString();
                        bll.mUserName = sqlite_datareader["UserName"].ToString();
                        // UserID is parsed as a 16-bit value, so an id above 32767 throws and the
                        // catch below swallows it.
                        bll.mUID = System.Convert.ToInt16(sqlite_datareader["UserID"].ToString());
                        // Any GroupID other than "1" gets the "admin" privilege; group "1" gets an
                        // empty privilege string.
                        if (sqlite_datareader["GroupID"].ToString() != "1")
                        {
                            bll.mPrivilage = "admin";
                            loginFailed = false;
                            this.Finish();
                            StartActivity(intent);
                            loginFailed = false;
                        }
                        else
                        {
                            this.Finish();
                            StartActivity(intent);
                            loginFailed = false;
                            bll.mPrivilage = "";
                        }

                            }
                            cmd.Dispose();
                        }
                        bll.connection.Close();
                        
                    }

                    // The GST flag and batch-code lookups run after both branches, including the
                    // fixed-credential path, and bll.mtaxmode becomes the GST value as text.
                    getblnvalue = objsqconnection.getblnGST();
                    objsqconnection.getblnbatchcode();
                    bll.mtaxmode = (getblnvalue).ToString();

                }
                catch (System.Exception e)
                {
                    string ss = e.Message;
                }

                // The failure toast depends only on loginFailed, so an exception thrown before the
                // query leaves the flag as it was.
                if (loginFailed)
                {
                    Toast.MakeText(this, "Check Username and password", ToastLength.Long).Show();
                    login.Visibility = ViewStates.Visible;
                }
            });

        }
        /// <summary>
        /// Appends the decimal value of each ASCII byte to encodedPassword; for example "AB" gives
        /// bytes 65 and 66 and appends "6566".
        /// </summary>
        public void encodePassword(string word)
        {
            // Characters outside ASCII become byte 63, so they all encode as "63".
            byte[] navi = System.Text.Encoding.ASCII.GetBytes(word);
            for (int n = 0; n < navi.Length; n++)
            {
                encodedPassword = encodedPassword + navi[n].ToString();
            }

        }

    }
}
