// Stands for FFImageLoading.Forms' CachedImage: an Image with a cache choice (the platform caches).
using Xamarin.Forms;

namespace FFImageLoading.Forms
{
    public class CachedImage : Image
    {
        public static readonly BindableProperty CacheTypeProperty = BindableProperty.Create(nameof(CacheType), typeof(Cache.CacheType), typeof(CachedImage), Cache.CacheType.All);

        public Cache.CacheType CacheType
        {
            get => (Cache.CacheType)GetValue(CacheTypeProperty);
            set => SetValue(CacheTypeProperty, value);
        }
    }
}

namespace FFImageLoading.Cache
{
    public enum CacheType
    {
        Memory,
        Disk,
        All,
        None
    }
}
