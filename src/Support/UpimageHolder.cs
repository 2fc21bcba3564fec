namespace Support {
    /// <summary>
    /// The starting value of an image group before the rows are read: a new, empty group.
    /// </summary>
    public static class UpimageHolder {
        public static Model.Belrator_UpimageModel Upimage {
            get {
                return new Model.Belrator_UpimageModel();
            }
        }
    }
}
