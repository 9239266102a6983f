/*
 * Binds a list of product records to rows of a list view, filling each row's labels and either
 * decoding the record's stored picture onto its image button or showing a default drawable.
 * GetView reuses a recycled row when given one and first detaches the tap handler that row held
 * before, using the picClicks map keyed by the row view. Tapping a decoded picture decodes it
 * again into a popup dialog, and the shared bll.ImgPopupOpen flag ensures only one popup is open
 * at a time. Imgclose_Click closes that popup through the dialog field.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;
using Android.Graphics;

using Android.App;
using Android.OS;
using Android.Speech;
using Android.Views;
using Android.Widget;
using SQLite;
using Android.Runtime;
using Android.Support.V4.Widget;
using Android.Support.V7.Widget;
using Android.Support.Design.Widget;
using Android.Support.V4.View;
using Android.Views.Animations;
using Environment = System.Environment;
using Android.Content;

namespace ERP_CONNECT
{
    class Model6Adapter : ArrayAdapter
    {
        /// <summary>
        /// The same list instance handed to the base adapter; Count and GetView read it by
        /// position.
        /// </summary>
        List<Model6Returns> Model6Returnss;
        Android.App.AlertDialog.Builder builder;
        /// <summary>
        /// Holds the dialog that is currently shown, so Imgclose_Click can dismiss it from the
        /// close button.
        /// </summary>
        Android.App.Dialog dialog;
        /// <summary>
        /// The picture tap handler last attached to each row, so a recycled row drops the handler
        /// of the product it showed before.
        /// </summary>
        Dictionary<View, EventHandler> picClicks = new Dictionary<View, EventHandler>();

        /// <summary>
        /// NoteListRowId only reaches the base adapter; GetView inflates Resource.Layout.Product
        /// itself.
        /// </summary>
        public Model6Adapter(Context Context, int NoteListRowId,
          List<Model6Returns> Model6ReturnsS)
          : base(Context, NoteListRowId, Model6ReturnsS)
        {
            Model6Returnss = Model6ReturnsS;
        }

        //returns list count
        public override int Count
        {
            get
            {
                // Derived from the stored list, so rows added to or removed from it change the
                // count the list view sees.
                return Model6Returnss.Count;
            }
        }

        //Populate new items in the list.
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            View v = convertView;
         

            // A null convertView means no recycled row exists, so a new row is inflated without
            // attaching it to parent.
            if (v == null)
            {
                LayoutInflater vi;
                vi = (LayoutInflater)Context.GetSystemService(Context.LayoutInflaterService);
                v = vi.Inflate(Resource.Layout.Product, parent, false);
            }
            // Removing the earlier handler keeps a recycled row from opening the picture of the
            // product it showed before, and from running more than one popup per tap.
            EventHandler oldClick;
            if (picClicks.TryGetValue(v, out oldClick))
                v.FindViewById<ImageButton>(Resource.Id.Model6Pic).Click -= oldClick;
        
            v.FindViewById<TextView>(Resource.Id.Model6Name).Text = Model6Returnss[position].Name;
            // Labels are prefixed text around the raw strings; a null value concatenates as an
            // empty string.
            v.FindViewById<TextView>(Resource.Id.Model6Address).Text = "Tax: " + Model6Returnss[position].tax;
            v.FindViewById<TextView>(Resource.Id.Model6Email).Text = "Rate: " + Model6Returnss[position].rate;
            v.FindViewById<TextView>(Resource.Id.Model6Phone).Visibility = ViewStates.Visible;
            v.FindViewById<TextView>(Resource.Id.Model6Phone).Text = "QOH: " + Model6Returnss[position].QOH;
            // Gives four zero bytes for comparison with the first four bytes of the picture.
            Byte[] zeroBytes = BitConverter.GetBytes(0);
            // Reading picData[0] to picData[3] needs it to be non-null and at least four bytes long, or
            // the check throws.
            Byte[] picData = Model6Returnss[position].picData;
            // The picture is decoded only when all four leading bytes are non-zero; for example
            // {1,2,3,4,...} is decoded, while {0,5,6,7,...} falls back to the default drawable.
            // The single & evaluates all four comparisons.
            if (zeroBytes[0].ToString() != picData[0].ToString() & zeroBytes[1].ToString() != picData[1].ToString() & zeroBytes[2].ToString() != picData[2].ToString() & zeroBytes[3].ToString() != picData[3].ToString())
            {

    
                using (var stream = new MemoryStream(Model6Returnss[position].picData))
                {
                    bll.bitmap = BitmapFactory.DecodeStream(stream);
                    // Copy produces a mutable ARGB_8888 bitmap from the decoded one.
                    bll.bitmap = bll.bitmap.Copy(Bitmap.Config.Argb8888, true);

                    ImageButton Imgbutton = v.FindViewById<ImageButton>(Resource.Id.Model6Pic);
                    Imgbutton.SetImageBitmap(bll.bitmap);
                    Imgbutton.SetScaleType(ImageView.ScaleType.Center);
                    Imgbutton.SetAdjustViewBounds(true);
                    // The handler is stored in picClicks under this row so the next GetView for
                    // the row can detach it.
                    Imgbutton.Click += picClicks[v] = delegate
                    {
                        // The tap decodes picData again instead of reusing the row's bitmap,
                        // because bll.bitmap may since hold another row's image.
                        using (var streams = new MemoryStream(Model6Returnss[position].picData))
                        {
                            bll.bitmap = BitmapFactory.DecodeStream(streams);
                            bll.bitmap = bll.bitmap.Copy(Bitmap.Config.Argb8888, true);
                            LayoutInflater inflater;
                            inflater = (LayoutInflater)Context.GetSystemService(Context.LayoutInflaterService);
                            v = inflater.Inflate(Resource.Layout.PopUpImage, parent, false);
                            builder = new Android.App.AlertDialog.Builder(Context);
                            builder.SetView(v);
                            ImageButton image = (ImageButton)v.FindViewById(Resource.Id.Model6Pic);
                            ImageButton Imgclose = (ImageButton)v.FindViewById(Resource.Id.close);
                            Imgclose.Click += Imgclose_Click;

                            image.SetImageBitmap(bll.bitmap);
                            // bll.ImgPopupOpen is set to 1 while a popup is open and reset to 0 when it
                            // closes in any way, so further taps do not stack dialogs.
                            if (bll.ImgPopupOpen != 1)
                            {
                                dialog = builder.Create();
                                // Show builds and shows its own dialog, so the field ends up
                                // holding the visible one rather than the one from Create.
                                dialog = builder.Show();
                                dialog.DismissEvent += delegate { bll.ImgPopupOpen = 0; };
                                bll.ImgPopupOpen = 1;
                            }
                        }
                    };
                }
                
            }
            else
            {
                // No new tap handler is attached here, so a placeholder row has no popup.
                v.FindViewById<ImageButton>(Resource.Id.Model6Pic).SetImageResource(Resource.Drawable.Products);
            }
            

            return v;
        }
        /// <summary>
        /// Closes the popup and clears bll.ImgPopupOpen so the next picture tap can open a new one.
        /// </summary>
        void Imgclose_Click(object sender, EventArgs e)
        {
            // Dismiss raises the DismissEvent set in GetView, which also resets the flag.
            dialog.Dismiss();
            dialog.Cancel();
            bll.ImgPopupOpen = 0;
           
        }
        void Imgbutton_Click(object sender, EventArgs e)
        {
        }

    }
}
