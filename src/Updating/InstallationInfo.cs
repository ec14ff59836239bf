namespace Cactus.Updating
{
    /// <summary>
    /// The contents of update.json: the offered version and the installer's link and size.
    /// </summary>
    public class InstallationInfo
    {
        public string Version { get; set; }
        public string Link { get; set; }
        public long Length { get; set; }
    }
}
