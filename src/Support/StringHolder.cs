namespace Support {
    /// <summary>
    /// Markers that callers compare by reference; they stand for a missing (null) string.
    /// </summary>
    public static class StringHolder {
        public static readonly string EmptyMarker = null;
        public static readonly string Text = null;
    }
}
