namespace Days.LrdConstant
{
    /// <summary>
    /// Commands that SendObject carries to the background service. None is the default of a new
    /// SendObject, so a message with no command set asks for nothing.
    /// </summary>
    public enum LrdMessage
    {
        None,
        ShutDown,
    }

    public static class LrdGlobalConst
    {
        //環境設定ページのキー
        public const string LRD_PREFERENCE_PAGE = "LRD_PREFERENCE_PAGE";
    }
}
