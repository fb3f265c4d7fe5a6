/*
 * Stand-in for the Infragistics Windows Forms controls, which cannot be had here. Only the
 * members the project's forms call are present, each backed by the plain Windows Forms control.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Infragistics.Win
{
    public enum HAlign { Default, Left, Center, Right }

    /// <summary>Image and alignment of a button; Image is any object, only an Image is drawn.</summary>
    public class Appearance
    {
        public object Image { get; set; }
        public HAlign ImageHAlign { get; set; }
    }
}

namespace Infragistics.Win.Misc
{
    public class UltraButton : Button
    {
        private Infragistics.Win.Appearance _appearance;
        private Size _imageSize = new Size(16, 16);

        public Size ImageSize
        {
            get { return _imageSize; }
            set { _imageSize = value; Appearance = _appearance; }
        }

        public Infragistics.Win.Appearance Appearance
        {
            get { return _appearance; }
            set
            {
                _appearance = value;
                var image = value == null ? null : value.Image as Image;
                Image = image == null ? null : new Bitmap(image, ImageSize);
                ImageAlign = TextAlign = ContentAlignment.MiddleCenter;
            }
        }
    }

    public class UltraLabel : Label { }

    public class UltraGroupBox : GroupBox, ISupportInitialize
    {
        public void BeginInit() { }
        public void EndInit() { }
    }
}

namespace Infragistics.Win.UltraWinEditors
{
    public class UltraCheckEditor : CheckBox, ISupportInitialize
    {
        public void BeginInit() { }
        public void EndInit() { }
    }

    public class UltraTrackBar : TrackBar
    {
        public int MaxValue { get { return Maximum; } set { Maximum = value; } }
    }
}
