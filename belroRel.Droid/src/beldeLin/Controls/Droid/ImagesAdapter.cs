/*
 * Feeds a list of gallery images to a RecyclerView as card cells, each showing an image from a URI
 * string with a title below it. A long press on a card starts a platform drag with that card as
 * the local state and hides the card; the drag itself is handled by the view that owns the
 * recycler view. Repaging writes each item's position into its title.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Android.Content;
using Android.Views;
using Android.Widget;
using Android.OS;
using Android.App;
using Android.Graphics;
using Android.Runtime;
using AndroidX.RecyclerView.Widget;
using AndroidX.CardView.Widget;

using View = Android.Views.View;
using ClipData = Android.Content.ClipData;

using beldeLin.Controls;

using Xamarin.Forms;
using Uri = Android.Net.Uri;


namespace beldeLin.Controls.Droid
{
    public class ImagesAdapter : RecyclerView.Adapter, View.IOnLongClickListener
    {
        public List<GalleryImage> Items = new List<GalleryImage>();

        public ImagesAdapter(List<GalleryImage> _Items)
        {
            // Keeps the caller's list reference rather than a copy, so the caller sees changes
            // made through Items, and Items sees changes made by the caller.
            Items = _Items;
        }

        public override int ItemCount
        {
            get { return Items.Count; }
        }

        /// <summary>
        /// Numbers titles by list order, for example three items become "1 of 3", "2 of 3" and "3
        /// of 3"; only the data changes, and cells show it the next time they are bound.
        /// </summary>
        public void Repaging()
        {
            int i = 0;
            foreach (GalleryImage oItem in this.Items)
            {
                i++;
                oItem.Title = String.Format("{0} of {1}", i, Items.Count);
            }
        }
        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            //Setup your layout here. 
            var id = Resource.Layout.CollectionViewImageListItem;
            // Passing false with the parent keeps the inflated view out of the parent, since the
            // RecyclerView adds it itself.
            var itemView = LayoutInflater.From(parent.Context).Inflate(id, parent, false);
            var view = itemView.FindViewById<CardView>(Resource.Id.VCImageCardView);
            view.SetBackgroundColor(Android.Graphics.Color.LightGray);
            // The adapter is the long-click listener for every card it creates.
            view.SetOnLongClickListener(this);




            return new ImageViewHolder(itemView);

        }
        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {

            var oItem = Items[position];
           
            ImageViewHolder oView = (ImageViewHolder)holder;

            oView.VCFooter.Text = oItem.Title;
            // The image is loaded from the item's Image string, parsed as an Android URI.
            oView.VCImage.SetImageURI(Android.Net.Uri.Parse(oItem.Image));


        }
        /// <summary>
        /// Starts a drag with empty plain-text clip data, a shadow drawn from the card and the card
        /// itself as local state. It then hides the card until the drag's Ended event shows it
        /// again. Returning true consumes the long press.
        /// </summary>
        public bool OnLongClick(View view)
        {
            ClipData data = ClipData.NewPlainText("", "");
            View.DragShadowBuilder myShadow = new View.DragShadowBuilder(view);
            view.StartDrag(data, myShadow, view, 0);
            view.Visibility = ViewStates.Invisible;

            return true;


        }
    }


    public class ImageViewHolder : RecyclerView.ViewHolder
    {

        public TextView VCFooter { get; set; }
        public ImageView VCImage { get; set; }

        Action<int> _listener;

        public ImageViewHolder(View itemView) : base(itemView)
        {
            VCImage = itemView.FindViewById<ImageView>(Resource.Id.VCImageView);
            // SetMinimumHeight takes pixels, so the 150 is not scaled to the screen's density.
            VCImage.SetMinimumHeight(150);
            VCFooter = itemView.FindViewById<TextView>(Resource.Id.VCFooterTextView);


            // this is how you can set the font to medium
            Typeface typeface = Typeface.CreateFromAsset(Xamarin.Forms.Forms.Context.ApplicationContext.Assets, "GestaMedium.otf");

            VCFooter.SetTextColor(Android.Graphics.Color.DarkGray);
            VCFooter.TextSize = 12;

            // This call sets the footer's size to 12 density-independent pixels.
            VCFooter.SetTextSize(Android.Util.ComplexUnitType.Dip, 12);
            VCFooter.Typeface = typeface;


        }

    }
}
