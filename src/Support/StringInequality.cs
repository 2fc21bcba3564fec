namespace Support {
    public static class StringInequality {
        public static bool NotEquals(string left, string right) {
            return left != right;
        }
    }
}
