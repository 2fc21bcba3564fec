namespace Support {
    public static class StringInequality {
        public static bool NotEquals(string a0, string a1) {
            return a0 != a1;
        }
    }
}
