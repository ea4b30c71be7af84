namespace Host
{
    /// <summary>The Location scene: a round.</summary>
    public static class Location
    {
        public static void Build()
        {
            Host.Build.Camera();
            Menus.BuildCommon();
        }
    }
}
