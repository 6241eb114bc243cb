namespace Adaptive.Launcher.Properties
{
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (ReferenceEquals(resourceMan, null))
                {
                    resourceMan = new global::System.Resources.ResourceManager("Adaptive.Launcher.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static global::System.Drawing.Bitmap loaderAdaptive
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("loaderAdaptive"); }
        }
    }
}
