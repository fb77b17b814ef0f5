namespace Dranefen.Imaging
{
    using System.Drawing;
    using System.IO;

    /// <summary>
    /// Resources of <see cref="ExifEditor" />, embedded from the Resources folder: the tag
    /// reference and a tiny JPEG with an Exif block, whose PropertyItem is the template for new
    /// items (a PropertyItem has no public constructor).
    /// </summary>
    internal static class ExifResources
    {
        private const string TemplateImageName = "Dranefen.Imaging.ExifTemplate.jpg";

        /// <summary>
        /// Returns the tag reference XML (Resources/ExifReference.xml).
        /// </summary>
        public static string GetReferenceFile()
        {
            using (StreamReader reader = new StreamReader(GetResource("Dranefen.Imaging.ExifReference.xml")))
            {
                return reader.ReadToEnd();
            }
        }

        /// <summary>
        /// Returns a new image holding at least one PropertyItem (Resources/ExifTemplate.jpg).
        /// </summary>
        public static Image GetTemplateImage()
        {
            // libgdiplus reads the Exif block of a JPEG only when it loads it from a file, so the
            // image is loaded from a copy in the temporary folder.
            string file = Path.Combine(Path.GetTempPath(), TemplateImageName);
            if (!File.Exists(file))
            {
                using (Stream resource = GetResource(TemplateImageName))
                using (FileStream copy = new FileStream(file, FileMode.Create, FileAccess.Write, FileShare.Read))
                {
                    resource.CopyTo(copy);
                }
            }
            return Image.FromFile(file);
        }

        private static Stream GetResource(string name)
        {
            return typeof(ExifResources).Assembly.GetManifestResourceStream(name);
        }
    }
}
