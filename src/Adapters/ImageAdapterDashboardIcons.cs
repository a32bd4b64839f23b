/*
 * Feeds the dashboard GridView one ImageView per icon id, so Count, the tiles and the positions a
 * click reports all follow the icons array.
 */
using Android.Content;
using Android.Views;
using Android.Widget;

namespace Fentevex.Adapters
{
    /// <summary>
    /// The dashboard grid's tiles, each an icon, in the order of Nav_MainpageActivity's switch:
    /// Configuration, Logo, Website main info, Gallery, Private gallery, Services.
    /// </summary>
    class ImageAdapterDashboardIcons : BaseAdapter
    {
        private readonly Context context;
        /// <summary>
        /// The index is the tile's position and item id; reordering this array breaks the click
        /// switch unless the switch changes too.
        /// </summary>
        private static readonly int[] icons =
        {
            Resource.Drawable.ic_configuration,
            Resource.Drawable.ic_logo,
            Resource.Drawable.ic_website,
            Resource.Drawable.ic_gallery,
            Resource.Drawable.ic_privategallery,
            Resource.Drawable.ic_services
        };

        public ImageAdapterDashboardIcons(Context context)
        {
            this.context = context;
        }

        public override int Count
        {
            get { return icons.Length; }
        }

        public override Java.Lang.Object GetItem(int position)
        {
            // No item objects are kept; callers work from the position alone.
            return null;
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // A recycled ImageView is reused and only its image changes; position must be 0 to 5,
            // or the array index throws.
            ImageView imageView = convertView as ImageView ?? new ImageView(context);
            imageView.SetImageResource(icons[position]);
            return imageView;
        }
    }
}
