using System.Resources;

namespace KNN_WG.Properties
{
    /// <summary>
    /// Reads the strings of Resources.resx.
    /// </summary>
    internal class Resources
    {
        private static ResourceManager resourceMan = new ResourceManager("KNN_WG.Properties.Resources", typeof(Resources).Assembly);

        internal static string KNNWG_Keys
        {
            get { return resourceMan.GetString("KNNWG_Keys"); }
        }
    }
}
