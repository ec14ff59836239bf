namespace Cactus
{
    /// <summary>
    /// The contents of settings.json beside the executable.
    /// </summary>
    public class CactusSettings
    {
        public string Site { get; set; }
        public string Title { get; set; }
        public string Ref { get; set; }
    }
}
