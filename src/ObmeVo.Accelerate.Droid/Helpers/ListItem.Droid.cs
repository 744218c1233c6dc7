namespace ObmeVo.Accelerate.Droid.Helpers
{
    /// <summary>
    /// Holds a display text and its value.
    /// </summary>
    internal class ListItem
    {
        public string Text { get; set; }
        public string Value { get; set; }
    }
}
