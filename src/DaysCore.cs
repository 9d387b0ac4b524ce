namespace Days.LrdUtility
{
    /// <summary>
    /// Names of the app's data folder, its thumbnail folder and the thumbnail database file.
    /// </summary>
    public static class DaysCore
    {
        public static string LrdDataFolder()
        {
            return "GV Browser";
        }

        public static string LrdThumbnailFolderName()
        {
            return "Thumbnail";
        }

        public static string LrdThumbnailDBName()
        {
            return "Thumbnail.db";
        }
    }
}
