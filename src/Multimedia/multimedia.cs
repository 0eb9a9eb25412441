namespace Multimedia
{
    public enum TimerMode
    {
        OneShot,    // Timer event occurs once.
        Periodic,   // Timer event occurs periodically.
    }

    /// <summary>
    /// Range of timer periods, from periodMin to periodMax.
    /// </summary>
    public struct TimerCaps
    {
		public int periodMin;
		public int periodMax;
    }
}
