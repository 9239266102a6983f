/*
 * A ViewPager adapter that shows a fixed set of four drawable images, one per page.
 * InstantiateItem builds an ImageView for a position, adds it to the pager and returns that same
 * view as the page key. IsViewFromObject matches pages to views by reference, and DestroyItem
 * removes the view. Each image's click handler reads the pager's current page index from
 * headingactivity.viewpager.
 */
using Android.Content;
using Android.Media;
using Android.Support.V4.View;
using Android.Views;
using Android.Widget;
using System;
using Android.Content.Res;
using Android.Graphics;
using Java.IO;
using Java.Lang;
using Android.Graphics.Drawables;

namespace ERP_CONNECT
{
   public  class ImageSliderAdapter : PagerAdapter
    {
        Context context;
        ImageView imageview;

        int imageid;
        /// <summary>
        /// Page order and Count both come from this array, so adding a resource id here adds a
        /// page.
        /// </summary>
        int[] imagelist = { Resource.Drawable.charminar, Resource.Drawable.taj_mahal1, Resource.Drawable.goldencrock1, Resource.Drawable.kaziranga_national_park };
        public ImageSliderAdapter(Context context)
        {
            this.context = context;
        }
        public override int Count
        {
            get
            {
                return imagelist.Length;
            }
        }

        public override bool IsViewFromObject(View view, Java.Lang.Object @object)
        {

            // The page key returned by InstantiateItem is the view itself, so a reference
            // comparison is enough.
            return view == (ImageView)@object;
        }

        public override Java.Lang.Object InstantiateItem(View container, int position)
        {
            // A new view is built on every call, so this field holds only the most recently
            // created page.
            imageview = new ImageView(context);
            imageview.SetImageResource(imagelist[position]);
            ((ViewPager)container).AddView(imageview, 0);
            // The tag stores the drawable resource id, not the page position.
            imageview.Tag = (imagelist[position]);
            imageview.Click += Imageview_Click;
            return imageview;
        }

        #region imageview_click_event
        private void Imageview_Click(object sender, EventArgs e)
        {
            int imageindex = headingactivity.viewpager.CurrentItem;

        }
        #endregion
        /// <summary>
        /// The object passed in is the ImageView returned by InstantiateItem for this position.
        /// </summary>
        public override void DestroyItem(View container, int position, Java.Lang.Object objectvalue)
        {
            ((ViewPager)container).RemoveView((ImageView)objectvalue);
        }
    }
}
