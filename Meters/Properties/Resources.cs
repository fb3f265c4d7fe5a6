using System.Drawing;
using System.Resources;

namespace Meters.Properties
{
    /// <summary>
    /// The button images of the meter windows, read from Resources.resx.
    /// </summary>
    internal static class Resources
    {
        private static readonly ResourceManager _manager = new ResourceManager("Meters.Properties.Resources", typeof(Resources).Assembly);

        internal static Bitmap Valid { get { return (Bitmap)_manager.GetObject("Valid"); } }
        internal static Bitmap reset { get { return (Bitmap)_manager.GetObject("reset"); } }
    }
}
