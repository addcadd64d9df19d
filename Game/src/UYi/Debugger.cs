namespace UYi
{
    /// <summary>
    /// Formatted logging over UnityEngine.Debug.
    /// </summary>
    public static class Debugger
    {
        public static void LogError(string format, params object[] args)
        {
            UnityEngine.Debug.LogError(string.Format(format, args));
        }
    }
}
