namespace msnSearcher.Properties
{
    using System.Drawing;
    using System.Resources;

    // The strongly typed resource class a designer would generate for Resources.resx, with only the
    // member the form reads.
    internal class Resources
    {
        private static ResourceManager resourceMan = new ResourceManager("msnSearcher.Properties.Resources", typeof(Resources).Assembly);

        internal static Bitmap emotions_back
        {
            get { return (Bitmap)resourceMan.GetObject("emotions_back"); }
        }
    }
}
